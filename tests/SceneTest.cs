using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;
using static Packets;

/// <summary>
/// Loads the scene as the player builds it, with its save folder in a new temporary folder, and
/// quits it at the end. Datagrams go to the program through UDP on 127.0.0.1.
/// </summary>
public abstract class SceneTest : IDisposable
{
    private static readonly FieldInfo socketField = typeof(UDPReceive).GetField("udp", BindingFlags.Static | BindingFlags.NonPublic);

    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "visualizer-test-" + Guid.NewGuid());
    protected readonly StringWriter log = new StringWriter();
    private readonly TextWriter error = Console.Error;
    protected Stage stage;

    protected SceneTest()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);
        Console.SetError(log);
        Load();
    }

    /// <summary>
    /// Loads the scene and runs its first frame, then waits until the receiving thread holds port
    /// 38998.
    /// </summary>
    protected void Load()
    {
        object previous = socketField.GetValue(null);
        stage = Stage.Load();
        Engine.Frame();
        WaitFor(() => socketField.GetValue(null) != null && socketField.GetValue(null) != previous);
    }

    protected void Quit()
    {
        Application.Quit();
        Engine.Frame();
    }

    public void Dispose()
    {
        if (!Engine.HasQuit)
        {
            Quit();
        }
        Console.SetError(error);
        if (Directory.Exists(dataPath))
        {
            Directory.Delete(dataPath, true);
        }
    }

    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindFirstObjectByType<T>();

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Frame();
        }
    }

    /// <summary>
    /// Sends the datagrams, waits until the receiving thread holds them, then runs the two frames
    /// after which GameManager has handled them.
    /// </summary>
    protected static void Send(params byte[][] datagrams)
    {
        UDPReceive receive = Find<UDPReceive>();
        List<List<byte>> incoming = receive.flipFlop ? receive.arrayFlip : receive.arrayFlop;
        int expected = incoming.Count + datagrams.Count(d => d.Length > 0);
        using (UdpClient client = new UdpClient())
        {
            foreach (byte[] datagram in datagrams)
            {
                client.Send(datagram, datagram.Length, "127.0.0.1", 38998);
            }
        }
        WaitFor(() => incoming.Count >= expected);
        Assert.Equal(expected, incoming.Count);
        Frames(2);
    }

    private static void WaitFor(Func<bool> condition)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!condition())
        {
            Assert.True(watch.ElapsedMilliseconds < 5000, "timed out");
            Thread.Sleep(5);
        }
    }

    protected static GameObject[] Created() =>
        UnityEngine.Object.FindObjectsByType<GameObject>(FindObjectsSortMode.None).Where(o => o.tag == "Ixdevia" && o.transform.parent == null).ToArray();

    protected static void Near(float expected, float actual) => Assert.Equal(expected, actual, 3);

    protected static void Near(Vector3 expected, Vector3 actual) => Assert.Equal(expected.ToString(), actual.ToString());

    // Unity's lights ignore alpha, so colours compare by red, green and blue.
    protected static void Near(Color expected, Color actual) =>
        Assert.Equal(new Color(expected.r, expected.g, expected.b).ToString(), new Color(actual.r, actual.g, actual.b).ToString());

    // Degrees between two rotations, to a tenth.
    protected static double Angle(Quaternion a, Quaternion b) =>
        Math.Round(2 * Math.Acos(Math.Min(1.0, Math.Abs(a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w))) * 180 / Math.PI, 1);

    protected static Transform Part(GameObject o, string path) => o.transform.Find(path);
}
