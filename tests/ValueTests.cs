/*
 * Sends Create and value datagrams through the scene and checks how fixtures turn colour, angle,
 * pan, tilt, gobo and prism values into light, beam and transform settings. The theories repeat
 * each check over several model numbers and the child paths where each model keeps its parts.
 */
using System;
using UnityEngine;
using Xunit;
using static Packets;

public class ValueTests : SceneTest
{
    [Theory]
    [InlineData(80, "CylinderColor")]
    [InlineData(84, "CubeColor")]
    public void SimpleFixturesTakeColourAndOpeningAngle(byte model, string face)
    {
        // Opening 300 is in tenths of a degree, giving a 30 degree spot. Colour bytes 0, 255, 51
        // give 0, 1, 0.2.
        Send(Create(0, model), Simple(0, 300, 0, 255, 51));

        Light spot = Part(Created()[0], "Spot").GetComponent<Light>();
        Near(new Color(0f, 1f, 0.2f), spot.color);
        Near(30f, spot.spotAngle);
        Near(spot.color, Part(Created()[0], face).GetComponent<MeshRenderer>().materials[0].color);
    }

    [Fact]
    public void BrutColoursRiseAtOnceAndFallTwentyAFrame()
    {
        Send(Create(0, 66, parameters: new ushort[] { 2, 1 }), Simple(0, 0, 100, 0, 0));
        Light[] lights = UnityEngine.Object.FindObjectsByType<Light>(FindObjectsSortMode.None);
        Assert.Equal(2, lights.Length);
        Near(100 / 255f, lights[1].color.r);

        Send(Simple(0, 0, 30, 0, 0));
        // After the fall to 30 is sent, red reads 80, one step of 20 below 100. It reads 60 after
        // one more frame, then 40 and 30 after two more, stopping at the target.
        Near(80 / 255f, lights[1].color.r);
        Frames(1);
        Near(60 / 255f, lights[0].color.r);
        Frames(2);
        Near(30 / 255f, lights[0].color.r);
    }

    [Theory]
    [InlineData(77, "Body/Pan/Head/")]
    [InlineData(73, "Mirror/DummyMirror/")]
    [InlineData(67, "")]
    [InlineData(75, "")]
    public void ComplexColourIsSplitByWashAndPrismFacesSwitchTheSpots(byte model, string head)
    {
        Send(Create(0, model), Complex(0, r: 255, g: 102, wash: 64));

        GameObject fixture = Created()[0];
        Light spot = Part(fixture, head + "Prisma1/Spot").GetComponent<Light>();
        Light prism = Part(fixture, head + "Prisma4/Spot3").GetComponent<Light>();
        // The wash byte 64 takes its share out of the full colour: the spot gets 255 minus 64,
        // which is 191, and the wash gets 64. Green keeps its ratio of 102/255 = 0.4 in both.
        Near(new Color(191 / 255f, 0.4f * 191 / 255f, 0f), spot.color);
        Near(new Color(64 / 255f, 0.4f * 64 / 255f, 0f), Part(fixture, head + "Wash").GetComponent<Light>().color);
        Assert.True(spot.enabled && spot.GetComponent<VLB.VolumetricLightBeam>().enabled);
        Assert.False(prism.enabled || prism.GetComponent<VLB.VolumetricLightBeam>().enabled);

        // Three prism faces switch from the Prisma1 spot to the Prisma4 Spot3 light and beam,
        // which takes the same colour.
        Send(Complex(0, r: 255, g: 102, wash: 64, prismFaces: 3));
        Assert.False(spot.enabled || spot.GetComponent<VLB.VolumetricLightBeam>().enabled);
        Assert.True(prism.enabled && prism.GetComponent<VLB.VolumetricLightBeam>().enabled);
        Near(spot.color, prism.color);
    }

    [Theory]
    [InlineData(77, "Body/Pan", "Body/Pan/Head")]
    [InlineData(73, "Mirror", "Mirror/DummyMirror")]
    public void PanAndTiltTurnTheirTransformsByTenthsOfADegree(byte model, string panPath, string tiltPath)
    {
        Send(Create(0, model), Complex(0, pan: 900, tilt: 300));
        Transform pan = Part(Created()[0], panPath);
        Transform tilt = Part(Created()[0], tiltPath);
        Quaternion pan1 = pan.localRotation;
        Quaternion tilt1 = tilt.localRotation;

        Send(Complex(0, pan: 1200, tilt: 300));
        // Pan 900 to 1200 is 300 tenths, or 30 degrees. Tilt 300 to 750 later gives 45.
        Assert.Equal(30, Angle(pan1, pan.localRotation));
        Assert.Equal(0, Angle(tilt1, tilt.localRotation));

        Send(Complex(0, pan: 1200, tilt: 750));
        Assert.Equal(45, Angle(tilt1, tilt.localRotation));
    }

    [Theory]
    [InlineData(77, "Body/Pan/Head/", true)]
    [InlineData(73, "Mirror/DummyMirror/", true)]
    [InlineData(67, "", false)]
    [InlineData(75, "", false)]
    public void GoboSetsCookieAndZoomAndGoboAndPrismTurn(byte model, string head, bool movingHead)
    {
        Send(Create(0, model), Complex(0, opening: 300, gobo: 5, goboRotation: 30, prismRotation: 40));

        Transform spot = Part(Created()[0], head + "Prisma1/Spot");
        VLB.VolumetricLightBeam beam = spot.GetComponent<VLB.VolumetricLightBeam>();
        // Gobo 5 loads the cookie named Gobos/6, and gobo 200 loads none.
        Assert.Equal("Gobos/6", spot.GetComponent<Light>().cookie.name);
        Near(30f, spot.GetComponent<Light>().spotAngle);
        Near(40f, Part(Created()[0], head + "Wash").GetComponent<Light>().spotAngle);
        // Gobo rotation 30 shows as 330 about z. Prism rotation 40 shows as 320 about y, but only
        // on moving heads.
        Near(330f, spot.localRotation.eulerAngles.z);
        Near(movingHead ? 320f : 0f, Part(Created()[0], head + "Prisma4").localRotation.eulerAngles.y);
        if (movingHead)
        {
            // With a cookie the beam's cone is 0.4 of the opening; without one it is the full 30.
            Near(30f * 0.4f, beam.spotAngle);
        }

        Send(Complex(0, opening: 300, gobo: 200, goboRotation: 30, prismRotation: 40));
        Assert.Null(spot.GetComponent<Light>().cookie);
        if (movingHead)
        {
            Near(30f, beam.spotAngle);
        }
    }
}
