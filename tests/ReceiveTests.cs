using UnityEngine;
using Xunit;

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
}
