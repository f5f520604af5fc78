/*
 * The tests check the datagram loop. Empty datagrams are dropped and the rest of a frame is
 * handled in order. Delete-all (42) removes the created objects and forgets their indices. Indices
 * above 65535 are not kept.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Packets;

public class ReceiveTests : SceneTest
{
    [Fact]
    public void DatagramsOfOneFrameAreHandledInOrderAndEmptyOnesDropped()
    {
        Send(new byte[0], Create(0, 80), Simple(0, 450, 255, 128, 0));

        GameObject led = Assert.Single(Created());
        Light spot = Part(led, "Spot").GetComponent<Light>();
        Near(new Color(1f, 128 / 255f, 0f), spot.color);
        Near(45f, spot.spotAngle);
    }

    [Fact]
    public void DeleteAllRemovesTaggedObjectsWithTheirChildrenAndForgetsTheirIndices()
    {
        Send(Create(0, 77), Create(1, 85));
        Light spot = Part(Created()[0], "Body/Pan/Head/Prisma1/Spot").GetComponent<Light>();

        Send(new byte[] { 42 });
        Assert.Empty(Created());
        Assert.True(spot == null);
        Assert.Empty(Find<VisualizerGlobals>().fogLights);

        // The destroyed light stays black and nothing is logged, so index 0 no longer reaches it.
        Send(Complex(0, r: 255));
        Near(new Color(0f, 0f, 0f), spot.color);
        Assert.Equal("", log.ToString());
    }

    [Fact]
    public void IndicesAboveTheSixteenBitRangeAreNotKept()
    {
        // Index 70000 does not wrap to 4464, so that Simple datagram colours nothing.
        Send(Create(70000, 80), Create(65535, 84), Simple(70000 - 65536, 300, 255, 0, 0), Simple(65535, 300, 0, 0, 255));

        Near(new Color(0f, 0f, 0f), Part(Created()[0], "Spot").GetComponent<Light>().color);
        Near(new Color(0f, 0f, 1f), Part(Created()[1], "Spot").GetComponent<Light>().color);
    }
}
