/*
 * Keeps the decoded state of a fixture with an opening angle, two RGB colours, pan, tilt, gobo,
 * prism and wash, and refreshes it from one packet at a time. ReadData rewinds the processor to 3,
 * reads each field in a fixed order and hands each value to a private setter. A setter stores the
 * value and calls the matching virtual Update hook only when the value differs from what is
 * already stored, so an override runs only on real changes. The hooks do nothing in this class.
 */
using zenvivel;
using Newtonsoft.Json;
using UnityEngine;
using VLB;
using UnityEngine.UI;
using System.Net.Sockets;
using TMPro;

public class ObjectComplex : ObjectBase
{

    /// <summary>
    /// The fields below start at zero, so the first packet fires a hook for each nonzero value and
    /// none for zeros.
    /// </summary>
    public int openingAngle;
    public byte color1r;
    public byte color1g;
    public byte color1b;
    public byte color2r;
    public byte color2b;
    public byte color2g;
    public int panAngle;
    public int tiltAngle;
    public int goboId;
    public int goboRotateAngle;
    public byte prismaFaceCount;
    public int prismaRotateAngle;
    public byte wash;


    /// <summary>
    /// Protected table of 128 factors in 16 rows of 8, the same count as the gobo textures
    /// VisualizerGlobals.LoadObjects loads.
    /// </summary>
    protected float []goboFactor = { 0.9f,0.8f,0.7f,0.6f,0.5f,0.4f,0.3f,0.15f,
    0.6f,0.8f,0.7f,0.6f,0.8f,0.9f,0.7f,0.6f,
    0.8f,0.7f,0.8f,0.7f,0.8f,0.6f,0.7f,0.8f,
    0.7f,0.7f,0.6f,0.8f,0.8f,0.7f,0.6f,0.7f,
    0.4f,0.7f,0.6f,0.8f,0.8f,0.7f,0.6f,0.7f,
    0.5f,0.5f,0.5f,0.5f,0.5f,0.5f,0.5f,0.5f,
    0.7f,0.7f,0.7f,0.7f,0.7f,0.7f,0.7f,0.7f,
    0.6f,0.6f,0.6f,0.6f,0.6f,0.6f,0.6f,0.6f,
    0.7f,0.6f,0.5f,0.4f,0.6f,0.5f,0.4f,0.3f,
    0.6f,0.8f,0.7f,0.6f,0.8f,0.9f,0.7f,0.6f,
    0.8f,0.7f,0.8f,0.7f,0.8f,0.6f,0.7f,0.8f,
    0.7f,0.7f,0.6f,0.8f,0.8f,0.7f,0.6f,0.7f,
    0.4f,0.7f,0.6f,0.8f,0.8f,0.7f,0.6f,0.7f,
    0.5f,0.5f,0.5f,0.5f,0.5f,0.5f,0.5f,0.5f,
    0.7f,0.7f,0.7f,0.7f,0.7f,0.7f,0.7f,0.7f,
    0.6f,0.6f,0.6f,0.6f,0.6f,0.6f,0.6f,0.6f };

    /// <summary>
    /// Change hooks, called by the setters below after the field has been updated, so an override
    /// can read the new value straight from the field.
    /// </summary>
    public virtual void UpdateWash() { }
    public virtual void UpdatePrismaRotateAngle() { }
    public virtual void UpdatePrismaFaceCount() { }
    public virtual void UpdateGoboRotateAngle() { }
    public virtual void UpdateGoboId() { }
    public virtual void UpdateTiltAngle() { }
    public virtual void UpdatePanAngle() { }
    public virtual void UpdateColor2g() { }
    public virtual void UpdateColor2b() { }
    public virtual void UpdateColor2r() { }
    public virtual void UpdateColor1b() { }
    public virtual void UpdateColor1g() { }
    public virtual void UpdateColor1r() { }
    public virtual void UpdateOpeningAngle() { }

    /// <summary>
    /// Every setter compares, stores, then notifies, and storing before the hook is what lets the
    /// hook see the new value. A repeated value, such as 45 followed by 45, fires the hook once.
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
    private void SetColor2r(byte value)
    {
        if (value != color2r)
        {
            color2r = value;
            UpdateColor2r();
        }
    }
    private void SetColor2b(byte value)
    {
        if (value != color2b)
        {
            color2b = value;
            UpdateColor2b();
        }
    }
    private void SetColor2g(byte value)
    {
        if (value != color2g)
        {
            color2g = value;
            UpdateColor2g();
        }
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
    /// <summary>
    /// goboId comes from an unsigned small-integer read, while the angle fields use signed reads.
    /// </summary>
    private void SetGoboId(int value)
    {
        if (value != goboId)
        {
            goboId = value;
            UpdateGoboId();
        }
    }
    private void SetGoboRotateAngle(int value)
    {
        if (value != goboRotateAngle)
        {
            goboRotateAngle = value;
            UpdateGoboRotateAngle();
        }
    }
    private void SetPrismaFaceCount(byte value)
    {
        if (value != prismaFaceCount)
        {
            prismaFaceCount = value;
            UpdatePrismaFaceCount();
        }
    }
    private void SetPrismaRotateAngle(int value)
    {
        if (value != prismaRotateAngle)
        {
            prismaRotateAngle = value;
            UpdatePrismaRotateAngle();
        }
    }
    private void SetWash(byte value)
    {
        if (value != wash)
        {
            wash = value;
            UpdateWash();
        }
    }

    /// <summary>
    /// The reads below define the packet layout. Each call consumes the next value, so moving a
    /// line or changing a read width shifts every later field. Hooks fire in read order within one
    /// packet, so UpdatePanAngle runs before UpdateTiltAngle.
    /// </summary>
    public override void ReadData(IxdeviaDataProcessor ixdeviaDataProcessor)
    {
        ixdeviaDataProcessor.ResetTo(3);
        SetOpeningAngle(ixdeviaDataProcessor.ReadSignedSmallInteger());
        SetColor1r(ixdeviaDataProcessor.ReadByte());
        SetColor1g(ixdeviaDataProcessor.ReadByte());
        SetColor1b(ixdeviaDataProcessor.ReadByte());
        // The stream carries the second colour as r, g, b, although the fields are declared r, b,
        // g. Setters are matched by name, so the declaration order has no effect.
        SetColor2r(ixdeviaDataProcessor.ReadByte());
        SetColor2g(ixdeviaDataProcessor.ReadByte());
        SetColor2b(ixdeviaDataProcessor.ReadByte());
        SetPanAngle(ixdeviaDataProcessor.ReadSignedSmallInteger());
        SetTiltAngle(ixdeviaDataProcessor.ReadSignedSmallInteger());
        SetGoboId(ixdeviaDataProcessor.ReadUnsignedSmallInteger());
        SetGoboRotateAngle(ixdeviaDataProcessor.ReadSignedSmallInteger());
        SetPrismaFaceCount(ixdeviaDataProcessor.ReadByte());
        SetPrismaRotateAngle(ixdeviaDataProcessor.ReadSignedSmallInteger());
        SetWash(ixdeviaDataProcessor.ReadByte());

    }

}
