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

    /// <summary>
    /// Create (43), 91 bytes: index, model id, scale, position and rotation as the console sends
    /// them, then colour, distance, intensity and params 1 to 8.
    /// </summary>
    protected static byte[] Create(uint index, byte model, int[] position = null, short[] rotation = null, int[] scale = null,
        byte[] color = null, byte distance = 200, byte intensity = 100, params ushort[] parameters)
    {
        List<byte> p = new List<byte> { 43, 0, 0, 0, 0 };
        p.AddRange(BitConverter.GetBytes(index));
        p.Add(model);
        foreach (int v in (scale ?? new[] { 10000, 10000, 10000 }).Concat(position ?? new int[3]))
        {
            p.AddRange(BitConverter.GetBytes(v));
        }
        foreach (short v in rotation ?? new short[3])
        {
            p.AddRange(BitConverter.GetBytes(v));
        }
        p.AddRange(color ?? new byte[] { 255, 255, 255 });
        p.Add(distance);
        p.Add(intensity);
        foreach (ushort v in parameters.Concat(new ushort[8]).Take(8))
        {
            p.AddRange(BitConverter.GetBytes(v));
        }
        p.AddRange(new byte[30]);
        return p.ToArray();
    }

    // Simple (49): index, opening angle in tenths, red, green, blue.
    protected static byte[] Simple(ushort index, short opening, byte r, byte g, byte b) =>
        Bytes(49, index, opening, r, g, b);

    // Complex (50): index, opening, colour 1, colour 2, pan, tilt, gobo, gobo rotation, prism faces,
    // prism rotation, wash.
    protected static byte[] Complex(ushort index, short opening = 0, byte r = 0, byte g = 0, byte b = 0, short pan = 0, short tilt = 0,
        ushort gobo = 0, short goboRotation = 0, byte prismFaces = 0, short prismRotation = 0, byte wash = 0) =>
        Bytes(50, index, opening, r, g, b, (byte)0, (byte)0, (byte)0, pan, tilt, gobo, goboRotation, prismFaces, prismRotation, wash);

    // Matrix (51): index, pan, tilt, dimmer, opening, line, then RGB of the line's pixels.
    protected static byte[] Matrix(ushort index, short line, byte[] pixels, short pan = 0, short tilt = 0, byte dimmer = 255, short opening = 0) =>
        Bytes(51, index, pan, tilt, dimmer, opening, line).Concat(pixels).ToArray();

    protected static byte[] Bytes(byte op, params object[] values)
    {
        List<byte> p = new List<byte> { op };
        foreach (object v in values)
        {
            p.AddRange(v is byte b ? new[] { b } : v is short s ? BitConverter.GetBytes(s) : BitConverter.GetBytes((ushort)v));
        }
        return p.ToArray();
    }

    protected static byte[] Repeat(int count, params byte[] rgb) => Enumerable.Repeat(rgb, count).SelectMany(x => x).ToArray();

    protected static void Near(float expected, float actual) => Assert.Equal(expected, actual, 3);

    protected static void Near(Vector3 expected, Vector3 actual) => Assert.Equal(expected.ToString(), actual.ToString());

    protected static void Near(Color expected, Color actual) => Assert.Equal(expected.ToString(), actual.ToString());

    protected static Transform Part(GameObject o, string path) => o.transform.Find(path);
}
