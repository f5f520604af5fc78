/*
 * Each test sends Create datagrams through the SceneTest helpers and then inspects the top-level
 * objects that Created returns: their names, transforms, colours and child paths. The packets and
 * the expected values show the scene's conversions. Positions and scales are in ten-thousandths,
 * and x changes sign; angles are in tenths of a degree. Models 68 and 69 open and close groups.
 * The ring (81), and a second 76 whose eighth parameter is 2, hang under the fixture sent before
 * them, and model 88 picks its object by its first parameter.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Packets;

public class CreateTests : SceneTest
{
    [Fact]
    public void EveryModelMakesItsObjectWithoutAnErrorLogged()
    {
        // Models 66 to 89 go out as indices 0 to 23, each at x = 10000 × model. Model 88 gets
        // parameter 1, model 81 gets 8, and every other model gets 4 and 2 as its first two
        // parameters, followed by the rest of the list.
        byte[][] packets = Enumerable.Range(66, 24).Select(model => Create((uint)(model - 66), (byte)model, new[] { 10000 * model, 0, 0 },
            parameters: model == 88 ? new ushort[] { 1 } : model == 81 ? new ushort[] { 8 } : new ushort[] { 4, 2, 0, 0, 250, 200, 100, 1 })).ToArray();
        Send(packets);

        // The log must stay empty, so no model may write a warning or an exception while it is
        // being built.
        Assert.Equal("", log.ToString());
        // 68 and 69 make one group and the ring (81) hangs on the moving head (77).
        Assert.Equal(22, Created().Length);
        // The empty New Game Object is the group opened by 68, and "1" is model 88 named after its
        // first parameter.
        Assert.Equal(new[] { "Brut", "LEDRoundExt", "New Game Object", "Pyramid", "MovingPanelRound", "MovingPanel", "Scan", "PanelZ", "LEDRectExt", "Panel", "Moving",
            "Panel", "Cone", "LEDRound", "Ribalta", "Sphere", "LEDRect", "Cube", "PanelZ", "PanelZ", "1", "Cylinder" },
            Created().Select(o => o.name.Replace("(Clone)", "")));
        // Model 67 was sent at x 670000, which comes out as −670000 / 10000 = −67.
        Assert.Equal(-67f, Created()[1].transform.position.x);
    }

    [Fact]
    public void ObjectsArePlacedTurnedAndScaledAsThePacketSays()
    {
        Send(Create(0, 85, new[] { 10000, 20000, -30000 }, new short[] { 300, 900, 450 }, new[] { 20000, 10000, 5000 }, new byte[] { 255, 128, 0 }),
            Create(1, 89, scale: new[] { 10000, 40000, 10000 }),
            Create(2, 73));

        Transform cube = Created()[0].transform;
        // Position 10000, 20000, −30000 becomes (−1, 2, −3): each value is divided by 10000 and x
        // changes sign. Scale 20000, 10000, 5000 becomes (2, 1, 0.5) the same way, but without the
        // sign change.
        Near(new Vector3(-1f, 2f, -3f), cube.position);
        // Angles 300, 900 and 450 are tenths of a degree and come out negated, as −30, −90 and
        // −45.
        Near(Quaternion.Euler(-30f, -90f, -45f).eulerAngles, cube.rotation.eulerAngles);
        Near(new Vector3(2f, 1f, 0.5f), cube.localScale);
        // Colour bytes 255, 128, 0 are each divided by 255.
        Near(new Color(1f, 128 / 255f, 0f), cube.GetComponent<MeshRenderer>().materials[0].color);
        // The cylinder is halved in height, and the scan turned half round.
        Near(new Vector3(1f, 2f, 1f), Created()[1].transform.localScale);
        Near(new Vector3(0f, 180f, 0f), Created()[2].transform.rotation.eulerAngles);
    }

    [Fact]
    public void GroupMembersHangUnderTheEmptyParentThatTheCloseMovesIntoPlace()
    {
        // The first 68 carries a position of 5, 5, 5, but the check on the group below shows that
        // its close replaces it.
        Send(Create(0, 68, new[] { 50000, 50000, 50000 }), Create(1, 68), Create(2, 85, new[] { 10000, 0, 0 }));
        // The inner group hangs under the outer one from its opening.
        GameObject group = Assert.Single(Created());

        Send(Create(3, 69), Create(4, 69, new[] { 0, 20000, 0 }), Create(5, 83));
        Transform cube = Part(group, "New Game Object/Cube(Clone)");
        // The outer group ends at the second close's position: y 20000 becomes 2, not the 5, 5, 5
        // its opening carried. The inner group was closed at 0, 0, 0 and stays on it, so the
        // cube's x 10000 (shown as −1) lands at (−1, 2, 0).
        Near(new Vector3(0f, 2f, 0f), group.transform.position);
        Near(new Vector3(-1f, 2f, 0f), cube.position);
        // The sphere, sent after both closes, stands alone as the second top-level object.
        Assert.Equal("Sphere(Clone)", Created()[1].name);
    }

    [Fact]
    public void AccessoriesAttachToTheLastMultiLedAndMovingHead()
    {
        Send(Create(0, 76, parameters: new ushort[] { 2, 1 }), Create(1, 76, parameters: new ushort[] { 2, 1, 0, 0, 0, 0, 0, 2 }),
            Create(2, 77), Create(3, 81, parameters: new ushort[] { 8 }));

        // The second 76 and the 81 ring make no top-level object of their own; each ends up under
        // the MultiLED or moving head sent before it.
        Assert.Equal(2, Created().Length);
        Assert.NotNull(Part(Created()[0], "Cube/Panel(Clone)"));
        Transform ring = Part(Created()[1], "Body/Pan/Head/CylinderColor/Ring(Clone)");
        // Eight pixels, given as the ring's first parameter, yield a mesh of 17 vertices.
        Assert.Equal(17, ring.GetComponent<MeshFilter>().mesh.vertices.Length);

        // Inside a group the ring stays on its moving head.
        Send(Create(4, 68), Create(5, 77), Create(6, 81, parameters: new ushort[] { 8 }), Create(7, 69));
        // Created()[2] is the group itself, so the path runs through the moving head's clone.
        Assert.NotNull(Part(Created()[2], "Moving(Clone)/Body/Pan/Head/CylinderColor/Ring(Clone)"));
    }

    [Fact]
    public void InversionFlagsMirrorTheRoundPanelAndTheBar()
    {
        Send(Create(0, 71, parameters: new ushort[] { 3, 1 }), Create(1, 71, parameters: new ushort[] { 3, 1, 1, 1 }),
            Create(2, 82, parameters: new ushort[] { 3, 1 }), Create(3, 82, parameters: new ushort[] { 3, 1, 1 }));

        Transform[] first = Created().Select(o => o.GetComponentInChildren<MeshRenderer>().transform).ToArray();
        // The round panel's first pixel mirrors about the grid's centre, x 0 and y 0.13; the bar's
        // first LED goes to the other end.
        Near(new Vector3(-first[0].localPosition.x, 0.26f - first[0].localPosition.y, 0.01f), first[1].localPosition);
        // The bars stand at the origin, so each first LED's world x is its own offset: −0.15
        // normally, and 0.15 when the third parameter inverts it.
        Near(-0.15f, first[2].position.x);
        Near(0.15f, first[3].position.x);
    }

    [Fact]
    public void HdModelsArePlacedByTheirNumber()
    {
        Send(Create(0, 88, parameters: new ushort[] { 3 }), Create(1, 88), Create(2, 88, parameters: new ushort[] { 33 }));

        // Parameter 3 picks the object named 3, while 0 and 33 give no object at all.
        Assert.Equal("3(Clone)", Assert.Single(Created()).name);
    }
}
