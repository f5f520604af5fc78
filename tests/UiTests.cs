/*
 * Drives the options, fog, window and camera commands through stage.Command and checks their
 * effect on beams, saved settings, the window style and the recording camera. Each test starts
 * from a newly loaded scene with an empty save folder. Fixtures are made by sending Create
 * datagrams.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using UnityEngine;
using Xunit;
using static Packets;

public class UiTests : SceneTest
{
    /// <summary>
    /// Reads a window's style word from user32. The test masks the extended style with the topmost
    /// flag.
    /// </summary>
    [DllImport("user32.dll")]
    private static extern int GetWindowLongA(IntPtr hWnd, int nIndex);

    private static VLB.VolumetricLightBeam Beam(GameObject fixture, string spot) =>
        Part(fixture, "Body/Pan/Head/" + spot).GetComponent<VLB.VolumetricLightBeam>();

    [Fact]
    public void FogSliderSetsEveryBeamAndShowsItsPercent()
    {
        Send(Create(0, 77));
        stage.Command("fog 1.6");
        // One fixture is created before the fog change and one after, so both existing and newly
        // created beams must take the level.
        Send(Create(1, 77));

        // The label shows the level as a share of 2: 1.6 reads 80%, 1.2 reads 60% and the default
        // 0.2 reads 10%.
        Assert.Equal("80%", Find<TMPro.TextMeshProUGUI>().text);
        foreach (GameObject head in Created())
        {
            // Main spot beams get 10/8 of the level, and the Prisma4 Spot2 beam gets a quarter of
            // that.
            Near(10f / 8 * 1.6f, Beam(head, "Prisma1/Spot").intensityGlobal);
            Near(10f / 8 * 1.6f / 4, Beam(head, "Prisma4/Spot2").intensityGlobal);
        }

        // A level above 2 is held at 2.
        stage.Command("fog 3");
        Near(10f / 8 * 2, Beam(Created()[0], "Prisma1/Spot").intensityGlobal);
        // The visualizer UI's change reaches the beams through GameManager.
        Find<VisualizerUIController>().OnFogChange(0.8f);
        Near(10f / 8 * 0.8f, Beam(Created()[1], "Prisma1/Spot").intensityGlobal);
    }

    [Fact]
    public void SettingsAreSavedOnQuitAndTheFogLevelRestoredAtStart()
    {
        Assert.Equal("10%", Find<TMPro.TextMeshProUGUI>().text);
        stage.Command("fog 1.2");
        Find<CameraBehaviour>().transform.position = new Vector3(1f, 2f, 3f);
        // Quitting writes the Save file, and its first camera carries the position set above.
        Quit();

        dynamic save = Newtonsoft.Json.JsonConvert.DeserializeObject(File.ReadAllText(Path.Combine(dataPath, "Save")));
        Assert.Equal(1.2f, (float)save.FogLevel);
        Assert.Equal(10f, (float)save.LoopTime);
        Assert.Equal(3, save.Cameras.Count);
        Assert.Equal(3f, (float)save.Cameras[0].PositionZ);
        Assert.Equal(330f, (float)save.Cameras[2].RotationY);

        // Loading again reads the saved level back into the slider, the label and a new fixture's
        // beams.
        Load();
        Send(Create(0, 77));
        Near(1.2f, stage.FogSlider.value);
        Assert.Equal("60%", Find<TMPro.TextMeshProUGUI>().text);
        Near(10f / 8 * 1.2f, Beam(Created()[0], "Prisma1/Spot").intensityGlobal);

        SaveManager.Delete("Save");
        Assert.False(SaveManager.FileExist("Save"));
    }

    [Fact]
    public void OptionsShowsAndHidesThePanel()
    {
        GameObject options = stage.FogSlider.transform.parent.gameObject;
        stage.Command("options");
        Assert.False(options.activeSelf);
        stage.Command("options");
        Assert.True(options.activeSelf);
    }

    [Fact]
    public void OnTopLetsTheWindowGoThenKeepsItOnTop()
    {
        const int GWL_EXSTYLE = -20, WS_EX_TOPMOST = 8;
        stage.Command("ontop");
        // The window starts topmost. The first command clears the flag and the second sets it
        // again.
        Assert.Equal(0, GetWindowLongA(Stage.Window, GWL_EXSTYLE) & WS_EX_TOPMOST);
        stage.Command("ontop");
        Assert.Equal(WS_EX_TOPMOST, GetWindowLongA(Stage.Window, GWL_EXSTYLE) & WS_EX_TOPMOST);
    }

    [Fact]
    public void ExitQuitsAfterTheFrameSavesAndFreesThePort()
    {
        stage.Command("exit");
        // Exit takes effect only when the next frame ends, and by then the save has been written.
        Assert.False(Engine.HasQuit);
        Engine.Frame();
        Assert.True(Engine.HasQuit);
        Assert.True(File.Exists(Path.Combine(dataPath, "Save")));

        Load();
        Send(Create(0, 85));
        Assert.Single(Created());
    }

    [Fact]
    public void ChoosingANavigationCameraMakesTheRecordingCameraFollowIt()
    {
        CameraBehaviour chosen = null;
        stage.Cameras.OnCameraChangeNavigation += camera => chosen = camera;
        stage.Command("camera 2");

        Assert.Equal("Camera 2", chosen.gameObject.name);
        Assert.Same(chosen, stage.Cameras.GetCurrentSelected);
        // The recording camera copies its target during a frame, so one frame runs before
        // comparing.
        Engine.Frame();
        Transform recording = Find<TranformCopyPath>().transform;
        Near(chosen.transform.position, recording.position);
        Near(chosen.transform.rotation.eulerAngles, recording.rotation.eulerAngles);
    }

    [Fact]
    public void AbRunMovesItsCameraThatTheRecordingCameraFollowsUntilStopped()
    {
        CameraABController ab = Find<CameraABController>();
        Transform camera = ab.GetCurrentCamera.transform;
        Transform recording = Find<TranformCopyPath>().transform;
        ab.Speed = 2f;
        stage.Command("ab");
        // Choosing a navigation camera during the run leaves the recording camera on the A/B one.
        stage.Command("camera 1");
        for (int i = 0; i < 5; i++)
        {
            Thread.Sleep(20);
            Frames(1);
        }

        // A tenth of the loop or so: on the way from A to B.
        Assert.InRange(camera.position.x, -9.5f, 9.5f);
        // Only x changes along the run, while height 3 and depth -10 stay fixed.
        Near(new Vector3(camera.position.x, 3f, -10f), camera.position);
        Near(camera.position, recording.position);
        Near(camera.rotation.eulerAngles, recording.rotation.eulerAngles);

        stage.Command("ab");
        Frames(1);
        // Stopping the run hands the recording camera back to the selected navigation camera.
        Near(stage.Cameras.GetCurrentSelected.transform.position, recording.position);
    }
}
