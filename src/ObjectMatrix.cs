/*
 * Holds a matrix fixture's pan, tilt, dimmer and opening angle, plus a flat RGB byte buffer that
 * arrives in blocks of 300 pixels. ReadData reads a header and then a signed line index. An index
 * of zero or less applies the header through change-only setters, and a negative index stops
 * there. An index of zero or more copies one block into data and calls UpdateData. data starts
 * empty, so no pixel bytes are stored until a larger array is assigned.
 */
using zenvivel;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;
using VLB;
using UnityEngine.UI;
using System.Net.Sockets;
using TMPro;


public class ObjectMatrix : ObjectBase
{

    public int panAngle;
    public int tiltAngle;
    /// <summary>
    /// Starts at 255, so a first packet carrying dimmer 255 does not fire UpdateDimmer.
    /// </summary>
    public byte dimmerValue = 255;
    public int openingAngleValue;

    public const int PIXEL_DATA_SIZE = 300;


    /// <summary>
    /// Three bytes per pixel, so block n covers bytes n*900 up to but not including (n+1)*900.
    /// </summary>
    public byte[] data = new byte[0];

    public virtual void UpdateData(int line)
    {

    }
    public virtual void UpdatePanAngle()
    {

    }
    public virtual void UpdateTiltAngle()
    {

    }

    public virtual void UpdateDimmer()
    {

    }
    public virtual void UpdateOpeningAngle()
    {

    }

    public virtual void AddMappedPixels(List<XY> xyList)
    {

    }

    private void SetPanAngle(int value)
    {
        if (value != panAngle)
        {
            panAngle = value;
            UpdatePanAngle();
        }
    }
    private void SetTiltAngle(int value)
    {
        if (value != tiltAngle)
        {
            tiltAngle = value;
            UpdateTiltAngle();
        }
    }
    private void SetDimmer(byte value)
    {
        if (value != dimmerValue)
        {
            dimmerValue = value;
            UpdateDimmer();
        }
    }

    private void SetOpeningAngle(int value)
    {
        if (value != openingAngleValue)
        {
            openingAngleValue = value;
            UpdateOpeningAngle();
        }
    }

    public override void ReadData(IxdeviaDataProcessor ixdeviaDataProcessor)
    {
        ixdeviaDataProcessor.ResetTo(3);

        int pan = ixdeviaDataProcessor.ReadSignedSmallInteger();
        int tilt = ixdeviaDataProcessor.ReadSignedSmallInteger();
        byte dimmer = ixdeviaDataProcessor.ReadByte();
        int openingAngle = ixdeviaDataProcessor.ReadSignedSmallInteger();
        int line = ixdeviaDataProcessor.ReadSignedSmallInteger();

        if (line <= 0)
        {
            SetPanAngle(pan);
            SetTiltAngle(tilt);
            SetDimmer(dimmer);
            SetOpeningAngle(openingAngle);
        }

        if (line < 0)
        {
            return;
        }

        line *= PIXEL_DATA_SIZE;
        for (int i = line * 3; i < (line + PIXEL_DATA_SIZE) * 3; i++)
        {
            // Bytes that fall outside data are not read at all, so the processor is not advanced
            // past them.
            if (i >= 0 && i < data.Length)
            {
                data[i] = ixdeviaDataProcessor.ReadByte();
            }
        }

        UpdateData(line);
    }

}
