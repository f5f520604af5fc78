/*
 * Keeps an opening angle and one RGB colour for a single-colour fixture. ReadData rewinds the
 * processor to 3 and reads the angle, then r, g and b. Each setter stores its value and calls the
 * virtual hook only when the value changed.
 */
using zenvivel;
using UnityEngine;
using VLB;
using UnityEngine.UI;
using System.Net.Sockets;
using TMPro;

public class ObjectSimple : ObjectBase
{

    public int openingAngle;
    public byte color1r;
    public byte color1g;
    public byte color1b;

    public virtual void UpdateColor1b()
    {
    }
    public virtual void UpdateColor1g()
    {
    }
    public virtual void UpdateColor1r()
    {
    }
    public virtual void UpdateOpeningAngle()
    {
    }

    public virtual void UpdateDimmer()
    {
    }

    /// <summary>
    /// Fields start at zero, so the first packet fires hooks only for nonzero values.
    /// </summary>
    private void SetOpeningAngle(int value)
    {
        if (value != openingAngle)
        {
            openingAngle = value;
            UpdateOpeningAngle();
        }
    }
    private void SetColor1r(byte value)
    {
        if (value != color1r)
        {
            color1r = value;
            UpdateColor1r();
        }
    }
    private void SetColor1g(byte value)
    {
        if (value != color1g)
        {
            color1g = value;
            UpdateColor1g();
        }
    }
    private void SetColor1b(byte value)
    {
        if (value != color1b)
        {
            color1b = value;
            UpdateColor1b();
        }
    }

    /// <summary>
    /// The read order is the packet layout, so reordering these lines shifts every later value.
    /// </summary>
    public override void ReadData(IxdeviaDataProcessor ixdeviaDataProcessor)
    {
        ixdeviaDataProcessor.ResetTo(3);
        SetOpeningAngle(ixdeviaDataProcessor.ReadSignedSmallInteger());
        SetColor1r(ixdeviaDataProcessor.ReadByte());
        SetColor1g(ixdeviaDataProcessor.ReadByte());
        SetColor1b(ixdeviaDataProcessor.ReadByte());

    }
}
