// Stand-in for the Unity engine: application, log, time, resources and attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum FindObjectsSortMode
    {
        None
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public static class Application
    {
        public static bool runInBackground;

        /// <summary>
        /// The folder that UNITY_PERSISTENT_DATA_PATH names, else ~/.config/unity3d/visualizer.
        /// </summary>
        public static string persistentDataPath =>
            Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") ??
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "unity3d", "visualizer");

        // Quits after the current frame.
        public static void Quit() => Engine.quitRequested = true;
    }

    public static class Debug
    {
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);

        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
    }

    public static class Time
    {
        // Seconds since the previous frame.
        public static float deltaTime { get; internal set; }
    }

    /// <summary>
    /// Reads the placeholders in the Resources folder beside the program: a prefab is a text file
    /// NAME.prefab whose lines each give a child's path ('.' for the object itself) and the names
    /// of its components; a material is NAME.mat and a texture NAME.png. A missing one is null.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<Type, string> extensions = new Dictionary<Type, string>
        {
            { typeof(GameObject), ".prefab" }, { typeof(Material), ".mat" }, { typeof(Texture), ".png" },
        };

        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", path) + extensions[systemTypeInstance];
            if (!File.Exists(file))
            {
                return null;
            }
            string name = Path.GetFileName(path);
            if (systemTypeInstance == typeof(Material))
            {
                return new Material { name = name };
            }
            if (systemTypeInstance == typeof(Texture))
            {
                return new Texture { name = path };
            }
            GameObject prefab = new GameObject(name, false);
            foreach (string[] words in File.ReadAllLines(file).Select(l => l.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)).Where(w => w.Length > 0))
            {
                GameObject o = words[0] == "." ? prefab : Child(prefab.transform, words[0]);
                foreach (string component in words.Skip(1))
                {
                    Type type = typeof(Resources).Assembly.GetTypes().First(t => t.Name == component && typeof(Component).IsAssignableFrom(t));
                    Component c = (Component)Activator.CreateInstance(type, true);
                    c.gameObject = o;
                    o.components.Add(c);
                }
            }
            return prefab;
        }

        private static GameObject Child(Transform root, string path)
        {
            Transform t = root;
            foreach (string part in path.Split('/'))
            {
                t = t.Find(part) ?? new GameObject(part, false) { transform = { parent = t } }.transform;
            }
            return t.gameObject;
        }
    }
}
