/*
 * Checks that the save controller reads its save once, giving null before any file exists, and
 * that loading a missing name gives default values.
 */
using Xunit;

public class SettingsTests : SceneTest
{
    [Fact]
    public void SaveIsReadOnceAndMissingFilesGiveDefaults()
    {
        SaveController controller = SingletonBehaviour<SaveController>.Instance;
        Assert.Null(controller.LoadValues());
        Assert.Equal(0.2f, SaveManager.Load<IxdeviaSave>("Missing").FogLevel);

        SaveManager.Save(new IxdeviaSave() { FogLevel = 1.5f }, "Save");
        Assert.Equal(1.5f, controller.LoadValues().FogLevel);
        SaveManager.Save(new IxdeviaSave() { FogLevel = 0.7f }, "Save");
        Assert.Equal(1.5f, controller.LoadValues().FogLevel);
    }
}
