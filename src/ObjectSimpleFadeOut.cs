/*
 * Tracks a target colour from the network and a displayed colour that fades toward it. ReadData
 * stores the target in the newColor fields and fires only UpdateOpeningAngle, and only when the
 * angle changed; the colour setters fire no hook. ProcessColors must then be called repeatedly. On
 * each call, a rise in any channel jumps straight to the target, a fall moves down by at most 20,
 * and UpdateColors runs if any channel changed.
 */
using zenvivel;
using UnityEngine;
using VLB;
using UnityEngine.UI;
using System.Net.Sockets;
using TMPro;

public class ObjectSimpleFadeOut : ObjectBase
{

    public int openingAngle;
    /// <summary>
    /// Targets from the latest packet; ProcessColors moves the current fields below toward these
    /// values.
    /// </summary>
    public byte newColor1r;
    public byte newColor1g;
    public byte newColor1b;

    public byte currentColor1r;
    public byte currentColor1g;
    public byte currentColor1b;

    public virtual void UpdateColors()
    {
    }
   
    public virtual void UpdateOpeningAngle()
    {
    }

    public virtual void UpdateDimmer()
    {
    }

    private void SetOpeningAngle(int value)
    {
        if (value != openingAngle)
        {
            openingAngle = value;
            UpdateOpeningAngle();
        }
    }
    /// <summary>
    /// Only stores the target and fires nothing here; the visible change comes from ProcessColors.
    /// </summary>
    private void SetColor1r(byte value)
    {
        if (value != newColor1r)
        {
            newColor1r = value;
        }
    }
    private void SetColor1g(byte value)
    {
        if (value != newColor1g)
        {
            newColor1g = value;
        }
    }
    private void SetColor1b(byte value)
    {
        if (value != newColor1b)
        {
            newColor1b = value;
        }
    }

    public override void ReadData(IxdeviaDataProcessor ixdeviaDataProcessor)
    {
        ixdeviaDataProcessor.ResetTo(3);
        SetOpeningAngle(ixdeviaDataProcessor.ReadSignedSmallInteger());
        SetColor1r(ixdeviaDataProcessor.ReadByte());
        SetColor1g(ixdeviaDataProcessor.ReadByte());
        SetColor1b(ixdeviaDataProcessor.ReadByte());

    }

    public void ProcessColors()
    {
        bool changed = false;

        // Rises are applied first and in full. After a rise, current equals new for that channel,
        // so the matching fall check below is false.
        if (newColor1r > currentColor1r)
        {
            currentColor1r = newColor1r;
            changed = true;
        }
        if (newColor1g > currentColor1g)
        {
            currentColor1g = newColor1g;
            changed = true;
        }
        if (newColor1b > currentColor1b)
        {
            currentColor1b = newColor1b;
            changed = true;
        }

        // Falls move in steps of 20. For example, with current 200 and target 50, seven calls give
        // 180, 160, 140, 120, 100, 80 and 60, and the eighth call sees a gap of 10 and lands on
        // 50. Subtracting 20 only when the gap exceeds 20 keeps the byte from going below the
        // target or wrapping.
        if (newColor1r < currentColor1r)
        {
            if(currentColor1r - newColor1r > 20)
            {
                currentColor1r -= 20;
            }
            else
            {
                currentColor1r = newColor1r;
            }
            
            changed = true;
        }
        if (newColor1g < currentColor1g)
        {
            if (currentColor1g - newColor1g > 20)
            {
                currentColor1g -= 20;
            }
            else
            {
                currentColor1g = newColor1g;
            }
            changed = true;
        }
        if (newColor1b < currentColor1b)
        {
            if (currentColor1b - newColor1b > 20)
            {
                currentColor1b -= 20;
            }
            else
            {
                currentColor1b = newColor1b;
            }
            changed = true;
        }

        // Once all three channels match their targets, further calls stop firing UpdateColors.
        if (changed)
        {
            UpdateColors();
        }
    }
}
