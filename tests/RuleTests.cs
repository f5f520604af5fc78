/*
 * Unit checks, without the scene, of the byte reader and two fixture objects: little-endian
 * integers, strings and repositioning, a matrix object's header and per-line pixel fill, and a
 * fade object's colour steps. Each test wraps hand-made bytes, mostly from the Packets helpers, in
 * a reader and passes it to ReadData.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Packets;

public class RuleTests
{
    /// <summary>
    /// Each reader wraps a new byte list and starts at its first byte, as the first assertion
    /// shows.
    /// </summary>
    private static IxdeviaDataProcessor Reader(params byte[] data) => new IxdeviaDataProcessor { array = new List<byte>(data) };

    [Fact]
    public void ProcessorReadsLittleEndianSignedAndUnsignedValues()
    {
        IxdeviaDataProcessor reader = Reader(0xff, 0xff, 0xff, 0xff, 0, 0, 0, 0x80, 0x10, 0x27, 0, 0,
            0xfe, 0xff, 0, 0x80, 0xff, 0x7f, 0xfe, 0xff, 0, 0, 1, 0, (byte)'a', (byte)'b', 0, (byte)'c');

        Assert.Equal(-1, reader.ReadSignedInteger());
        Assert.Equal(int.MinValue, reader.ReadSignedInteger());
        Assert.Equal(10000, reader.ReadSignedInteger());
        Assert.Equal(-2, reader.ReadSignedSmallInteger());
        Assert.Equal(-32768, reader.ReadSignedSmallInteger());
        Assert.Equal(32767, reader.ReadSignedSmallInteger());
        Assert.Equal(65534, reader.ReadUnsignedSmallInteger());
        Assert.Equal(65536, reader.ReadUnsignedInteger());
        // The four bytes a, b, 0, c read as "ab", so the text ends at the first zero byte.
        Assert.Equal("ab", reader.ReadString(4));
        // ResetTo takes an absolute offset: byte 8 is where the bytes 0x10, 0x27, 0, 0 of the
        // 10000 value start.
        reader.ResetTo(8);
        Assert.Equal(10000, reader.ReadUnsignedInteger());
    }

    [Fact]
    public void MatrixHeaderComesWithLineZeroOrAloneAndEachLineFillsItsOwnPixels()
    {
        ObjectMatrix matrix = new ObjectMatrix { data = new byte[301 * 3] };

        matrix.ReadData(Reader(Matrix(0, 0, Repeat(300, 1, 2, 3), pan: -100, tilt: 200, dimmer: 7, opening: 30)));
        Assert.Equal(new[] { -100, 200, 7, 30 }, new[] { matrix.panAngle, matrix.tiltAngle, matrix.dimmerValue, matrix.openingAngleValue });
        Assert.Equal(new byte[] { 1, 2, 3 }, new[] { matrix.data[897], matrix.data[898], matrix.data[899] });

        // Line 1 starts at pixel 300, leaves the header alone and drops what the data can't hold.
        matrix.ReadData(Reader(Matrix(0, 1, Repeat(2, 4, 5, 6), pan: 500)));
        Assert.Equal(-100, matrix.panAngle);
        Assert.Equal(new byte[] { 4, 5, 6 }, new[] { matrix.data[900], matrix.data[901], matrix.data[902] });

        // A negative line carries the header only.
        matrix.ReadData(Reader(Matrix(0, -1, Repeat(300, 9, 9, 9), pan: 700)));
        Assert.Equal(700, matrix.panAngle);
        Assert.Equal(1, matrix.data[0]);
    }

    [Fact]
    public void FadeRisesAtOnceAndFallsTwentyAStepPerChannel()
    {
        ObjectSimpleFadeOut fade = new ObjectSimpleFadeOut();
        fade.ReadData(Reader(Simple(0, 0, 200, 10, 45)));
        fade.ProcessColors();
        Assert.Equal(new byte[] { 200, 10, 45 }, new[] { fade.currentColor1r, fade.currentColor1g, fade.currentColor1b });

        fade.ReadData(Reader(Simple(0, 0, 150, 30, 25)));
        fade.ProcessColors();
        // Red falls from 200 toward 150 by one step of 20 to 180. Green rises from 10 to 30 at
        // once, and blue falls exactly 20 to 25.
        Assert.Equal(new byte[] { 180, 30, 25 }, new[] { fade.currentColor1r, fade.currentColor1g, fade.currentColor1b });
        fade.ProcessColors();
        fade.ProcessColors();
        // Two more steps take red to 160 and then to 150, stopping at the target rather than 140.
        Assert.Equal(150, fade.currentColor1r);
    }
}
