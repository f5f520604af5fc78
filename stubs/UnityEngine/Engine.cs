// Stand-in for the Unity player: the scene's objects, the player loop that calls the scripts'
// messages, the quit sequence, and a text picture of the scene in place of the renderer.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    public static class Engine
    {
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
        private static readonly Stopwatch clock = new Stopwatch();
        private static bool loading;
        internal static bool quitRequested;

        public static bool HasQuit { get; private set; }

        /// <summary>
        /// Replaces the scene's objects, but those kept by DontDestroyOnLoad, with the ones that
        /// build makes. They all become active before the first Awake runs, as in a loaded scene.
        /// </summary>
        public static void LoadScene(Action build)
        {
            foreach (GameObject root in Roots().Where(o => !o.keptOnLoad).ToList())
            {
                Destroy(root);
            }
            quitRequested = false;
            HasQuit = false;
            int first = behaviours.Count;
            loading = true;
            try
            {
                build?.Invoke();
            }
            finally
            {
                loading = false;
            }
            foreach (MonoBehaviour b in behaviours.Skip(first).ToList())
            {
                if (b.gameObject.activeInHierarchy)
                {
                    Wake(b);
                }
            }
        }

        /// <summary>
        /// One frame: Start for the scripts that have not started, then Update and LateUpdate.
        /// After a frame in which Application.Quit was called, the application quits.
        /// </summary>
        public static void Frame()
        {
            Time.deltaTime = clock.IsRunning ? (float)clock.Elapsed.TotalSeconds : 0f;
            clock.Restart();
            foreach (MonoBehaviour b in Live())
            {
                if (!b.started)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            foreach (MonoBehaviour b in Live().Where(b => b.started))
            {
                Send(b, "Update");
            }
            foreach (MonoBehaviour b in Live().Where(b => b.started))
            {
                Send(b, "LateUpdate");
            }
            if (quitRequested)
            {
                foreach (MonoBehaviour b in Live())
                {
                    Send(b, "OnApplicationQuit");
                }
                foreach (GameObject root in Roots().ToList())
                {
                    Destroy(root);
                }
                HasQuit = true;
            }
        }

        /// <summary>
        /// Runs frames, about 60 a second, until the application quits.
        /// </summary>
        public static void Run(Action beforeFrame)
        {
            while (!HasQuit)
            {
                beforeFrame();
                Frame();
                Thread.Sleep(16);
            }
        }

        /// <summary>
        /// The scene as a tree: each object's name, tag, active state, world position and rotation
        /// and local scale, then the state of its lights, renderers, beams, sliders and texts.
        /// </summary>
        public static string Describe()
        {
            StringBuilder text = new StringBuilder();
            foreach (GameObject root in Roots())
            {
                Describe(root, "", text);
            }
            return text.ToString();
        }

        private static void Describe(GameObject o, string indent, StringBuilder text)
        {
            Transform t = o.transform;
            text.AppendLine($"{indent}{o.name} [{o.tag}] {(o.activeSelf ? "active" : "inactive")} position {t.position} rotation {t.rotation.eulerAngles} scale {t.localScale}");
            foreach (string line in o.components.Select(c => c.Describe()).Where(d => d != null))
            {
                text.AppendLine($"{indent}  - {line}");
            }
            foreach (Transform child in t.children)
            {
                Describe(child.gameObject, indent + "  ", text);
            }
        }

        private static IEnumerable<GameObject> Roots() => objects.Where(o => o.transform.parent == null);

        private static IEnumerable<MonoBehaviour> Live() =>
            behaviours.ToList().Where(b => !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy);

        private static IEnumerable<GameObject> Hierarchy(GameObject o) =>
            new[] { o }.Concat(o.transform.children.SelectMany(c => Hierarchy(c.gameObject)));

        internal static IEnumerable<Object> Find(Type type)
        {
            foreach (GameObject o in objects.Where(o => o.activeInHierarchy).ToList())
            {
                if (type.IsInstanceOfType(o))
                {
                    yield return o;
                }
                foreach (Component c in o.components.Where(type.IsInstanceOfType))
                {
                    yield return c;
                }
            }
        }

        internal static void Add(GameObject root)
        {
            foreach (GameObject o in Hierarchy(root))
            {
                o.inScene = true;
                objects.Add(o);
                foreach (Component c in o.components)
                {
                    Added(c);
                }
            }
        }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour b)
            {
                behaviours.Add(b);
                if (!loading && b.gameObject.activeInHierarchy)
                {
                    Wake(b);
                }
            }
        }

        internal static void SetActive(GameObject o, bool active)
        {
            if (loading)
            {
                return;
            }
            // The objects that change state are those active beneath o, o included.
            foreach (MonoBehaviour b in o.SelfAndChildren().SelectMany(x => x.components).OfType<MonoBehaviour>().ToList())
            {
                if (active)
                {
                    Wake(b);
                }
                else if (b.awoken && b.enabled)
                {
                    Send(b, "OnDisable");
                }
            }
        }

        internal static void Destroy(GameObject root)
        {
            if (root.destroyed)
            {
                return;
            }
            List<GameObject> all = Hierarchy(root).ToList();
            foreach (GameObject o in all)
            {
                foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().Where(b => b.awoken))
                {
                    if (b.enabled && o.activeInHierarchy)
                    {
                        Send(b, "OnDisable");
                    }
                    Send(b, "OnDestroy");
                }
            }
            root.transform.parent?.children.Remove(root.transform);
            foreach (GameObject o in all)
            {
                o.destroyed = true;
                o.components.ForEach(c => c.destroyed = true);
                objects.Remove(o);
                behaviours.RemoveAll(b => b.gameObject == o);
            }
        }

        private static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled)
            {
                Send(b, "OnEnable");
            }
        }

        // Calls the message the script declares, private or inherited; an exception is logged and
        // the frames go on, as in Unity.
        private static void Send(MonoBehaviour b, string message)
        {
            string key = b.GetType().FullName + "." + message;
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = b.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                messages[key] = method;
            }
            try
            {
                method?.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }
}
