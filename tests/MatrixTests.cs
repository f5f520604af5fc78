using System.Linq;
using UnityEngine;
using Xunit;
using static Packets;

public class MatrixTests : SceneTest
{
    /// <summary>
    /// Colours are matched by their text form rather than by value, so two colours count as equal
    /// when they print the same. Renderers without materials are skipped.
    /// </summary>
    private static MeshRenderer[] Painted(Color color) =>
        Object.FindObjectsByType<MeshRenderer>(FindObjectsSortMode.None)
            .Where(r => r.materials.Length > 0 && r.materials[0].color.ToString() == color.ToString()).ToArray();

    [Theory]
    [InlineData(78, false)]
    [InlineData(74, false)]
    [InlineData(76, false)]
    [InlineData(72, true)]
    [InlineData(71, true)]
    [InlineData(82, true)]
    public void PixelsTakeTheirColoursWithTheDimmerWhereTheFixtureAppliesIt(byte model, bool dims)
    {
        Send(Create(0, model, parameters: new ushort[] { 2, 1, 0, 0, 250, 200, 100, 1 }),
            Matrix(0, 0, new byte[] { 255, 0, 0, 0, 255, 0 }, dimmer: 51));

        // Dimmer 51 is 51/255 = 0.2 of full, so a dimming fixture shows red as (0.2, 0, 0) while
        // the others keep (1, 0, 0). Single also proves that each colour reaches exactly one
        // renderer.
        Assert.Single(Painted(dims ? new Color(0.2f, 0f, 0f) : new Color(1f, 0f, 0f)));
        Assert.Single(Painted(dims ? new Color(0f, 0.2f, 0f) : new Color(0f, 1f, 0f)));
    }

    [Fact]
    public void LineOneReachesThePixelsFrom300On()
    {
        Send(Create(0, 78, parameters: new ushort[] { 20, 20 }),
            Matrix(0, 0, Repeat(300, 255, 0, 0)), Matrix(0, 1, Repeat(300, 0, 0, 255)));

        Assert.Equal(300, Painted(new Color(1f, 0f, 0f)).Length);
        Assert.Equal(100, Painted(new Color(0f, 0f, 1f)).Length);
    }

    [Fact]
    public void SharedLightsShowTheAverageColour()
    {
        Send(Create(0, 72, parameters: new ushort[] { 2, 1, 0, 0, 250, 200, 100, 1 }), Create(1, 76, parameters: new ushort[] { 2, 1, 0, 0, 250, 200, 100 }),
            Matrix(0, 0, new byte[] { 255, 0, 0, 0, 0, 0 }), Matrix(1, 0, new byte[] { 255, 0, 0, 0, 0, 0 }));

        Light[] lights = Object.FindObjectsByType<Light>(FindObjectsSortMode.None);
        // The moving panel averages its shown pixels, a black one never shown; the MultiLED all.
        Near(new Color(1f, 0f, 0f), lights[0].color);
        Near(new Color(0.5f, 0f, 0f), lights[1].color);
        Assert.True(lights[0].enabled && lights[1].enabled);

        // Once pixel 1 has shown blue it counts too: ((1, 0, 0) + (0, 0, 1)) / 2 = (0.5, 0, 0.5).
        Send(Matrix(0, 0, new byte[] { 255, 0, 0, 0, 0, 255 }));
        Near(new Color(0.5f, 0f, 0.5f), lights[0].color);
    }

    [Theory]
    [InlineData(72, "Body/Pan", "Body/Pan/Head/Tilt")]
    [InlineData(71, "Body/Pan", "Body/Pan/Head/Tilt")]
    public void PanTiltAndOpeningReachTheMovingPanelsWithASharedLight(byte model, string panPath, string tiltPath)
    {
        Send(Create(0, model, parameters: new ushort[] { 2, 1, 0, 0, 250, 200, 100, 1 }), Matrix(0, 0, new byte[6], pan: 900, tilt: 300));
        Transform pan = Part(Created()[0], panPath);
        Transform tilt = Part(Created()[0], tiltPath);
        Quaternion pan1 = pan.localRotation;
        Quaternion tilt1 = tilt.localRotation;

        // A header-only packet (negative line) moves the head too.
        Send(Matrix(0, -1, new byte[0], pan: 1200, tilt: 750, opening: 400));
        // Pan moves from 900 to 1200 tenths, which is 30 degrees, and tilt from 300 to 750, which
        // is 45. An opening of 400 tenths gives a 40-degree spot.
        Assert.Equal(30, Angle(pan1, pan.localRotation));
        Assert.Equal(45, Angle(tilt1, tilt.localRotation));
        Near(40f, Created()[0].GetComponentInChildren<Light>().spotAngle);
    }

    [Theory]
    [InlineData(0, 3)]
    [InlineData(1, 15)]
    public void RingPixelsFillTheirSlicesClockwiseOrCounterClockwise(ushort counterClockwise, int firstVertex)
    {
        // Index 1 still reaches the ring even though it hangs under the moving head. Three red
        // bytes plus 21 zeros cover all 8 pixels.
        Send(Create(0, 77), Create(1, 81, parameters: new ushort[] { 8, 0, counterClockwise }),
            Matrix(1, 0, new byte[] { 255, 0, 0 }.Concat(new byte[21]).ToArray()));

        Color32[] colors = Part(Created()[0], "Body/Pan/Head/CylinderColor/Ring(Clone)").GetComponent<MeshFilter>().mesh.colors32;
        // Eight pixels of two slices each: pixel 0 lies one slice from the start.
        Assert.Equal(new[] { firstVertex, firstVertex + 1 }, Enumerable.Range(0, colors.Length).Where(i => colors[i].r == 255));
    }

    [Theory]
    [InlineData(86)]
    [InlineData(87)]
    public void MappedPixelsAddCellsToCustomPanelsThatMatrixValuesColour(byte model)
    {
        Send(Create(0, model, parameters: new ushort[] { 4, 4, 0, 0, 100 }));
        // A custom panel shows no renderer until a mapping datagram gives it cells.
        Assert.Empty(Object.FindObjectsByType<MeshRenderer>(FindObjectsSortMode.None));

        Send(Bytes(33, (ushort)0, (ushort)0, (ushort)0, (ushort)0, (ushort)0, (ushort)3, (ushort)1, (ushort)9999, (ushort)9999),
            Matrix(0, 0, new byte[] { 255, 0, 0, 0, 255, 0 }));
        MeshRenderer red = Assert.Single(Painted(new Color(1f, 0f, 0f)));
        MeshRenderer green = Assert.Single(Painted(new Color(0f, 1f, 0f)));
        // The two coloured cells must sit at different places, compared by the text of their
        // positions.
        Assert.NotEqual(red.transform.position.ToString(), green.transform.position.ToString());
    }
}
