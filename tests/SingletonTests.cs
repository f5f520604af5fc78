/*
 * Checks the singleton lookup for a save controller in a hand-built scene. The instance is the
 * scene's component and survives scene loads. After SetToDestroOnLoad it is destroyed on the next
 * load, and the lookup makes a new one.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SingletonTests : IDisposable
{
    private readonly TextWriter error = Console.Error;

    public SingletonTests()
    {
        // The controller's save on disable finds no cameras here; what it logs is not looked at.
        Console.SetError(TextWriter.Null);
    }

    [Fact]
    public void SaveControllerIsFoundKeptAcrossLoadsAndGoesOnTheLoadAfterSetToDestroOnLoad()
    {
        SaveController inScene = null;
        Engine.LoadScene(() => inScene = new GameObject("SaveController").AddComponent<SaveController>());
        Assert.Same(inScene, SingletonBehaviour<SaveController>.Instance);

        SceneManager.LoadScene("Next");
        Assert.Same(inScene, SingletonBehaviour<SaveController>.Instance);

        inScene.SetToDestroOnLoad();
        SceneManager.LoadScene("Next");
        // Unity's equality reports a destroyed object as null even though the variable still holds
        // it, so this uses Assert.True rather than Assert.Null.
        Assert.True(inScene == null);
        SaveController made = SingletonBehaviour<SaveController>.Instance;
        Assert.True(made != null);
        Assert.NotSame(inScene, made);
    }

    public void Dispose()
    {
        Application.Quit();
        Engine.Frame();
        Console.SetError(error);
    }
}
