using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The console's datagrams, laid out as GameManager and the object classes read them.
/// </summary>
public static class Packets
{
    /// <summary>
    /// Create (43), 91 bytes: index, model id, scale, position and rotation as the console sends
    /// them, then colour, distance, intensity and params 1 to 8.
    /// </summary>
    public static byte[] Create(uint index, byte model, int[] position = null, short[] rotation = null, int[] scale = null,
        byte[] color = null, byte distance = 200, byte intensity = 100, params ushort[] parameters)
    {
        List<byte> p = new List<byte> { 43, 0, 0, 0, 0 };
        p.AddRange(BitConverter.GetBytes(index));
        p.Add(model);
        foreach (int v in (scale ?? new[] { 10000, 10000, 10000 }).Concat(position ?? new int[3]))
        {
            p.AddRange(BitConverter.GetBytes(v));
        }
        foreach (short v in rotation ?? new short[3])
        {
            p.AddRange(BitConverter.GetBytes(v));
        }
        p.AddRange(color ?? new byte[] { 255, 255, 255 });
        p.Add(distance);
        p.Add(intensity);
        foreach (ushort v in parameters.Concat(new ushort[8]).Take(8))
        {
            p.AddRange(BitConverter.GetBytes(v));
        }
        p.AddRange(new byte[30]);
        return p.ToArray();
    }

    // Simple (49): index, opening angle in tenths, red, green, blue.
    public static byte[] Simple(ushort index, short opening, byte r, byte g, byte b) =>
        Bytes(49, index, opening, r, g, b);

    // Complex (50): index, opening, colour 1, colour 2, pan, tilt, gobo, gobo rotation, prism faces,
    // prism rotation, wash.
    public static byte[] Complex(ushort index, short opening = 0, byte r = 0, byte g = 0, byte b = 0, short pan = 0, short tilt = 0,
        ushort gobo = 0, short goboRotation = 0, byte prismFaces = 0, short prismRotation = 0, byte wash = 0) =>
        Bytes(50, index, opening, r, g, b, (byte)0, (byte)0, (byte)0, pan, tilt, gobo, goboRotation, prismFaces, prismRotation, wash);

    // Matrix (51): index, pan, tilt, dimmer, opening, line, then RGB of the line's pixels.
    public static byte[] Matrix(ushort index, short line, byte[] pixels, short pan = 0, short tilt = 0, byte dimmer = 255, short opening = 0) =>
        Bytes(51, index, pan, tilt, dimmer, opening, line).Concat(pixels).ToArray();

    public static byte[] Bytes(byte op, params object[] values)
    {
        List<byte> p = new List<byte> { op };
        foreach (object v in values)
        {
            p.AddRange(v is byte b ? new[] { b } : v is short s ? BitConverter.GetBytes(s) : BitConverter.GetBytes((ushort)v));
        }
        return p.ToArray();
    }

    public static byte[] Repeat(int count, params byte[] rgb) => Enumerable.Repeat(rgb, count).SelectMany(x => x).ToArray();
}
