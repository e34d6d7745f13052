// A plain stand-in of the Unity engine, not Unity's code: frames, time, held keys, scene loads, resources and
// the log, written from the game's scripts. Members marked (host) are for Play/ and the tests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>(host) The engine's loop: objects, coroutines and frames. It has no physics and no renderer.</summary>
    public static class Engine
    {
        public const float DeltaTime = 0.02f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool loading;
        private static long frames;

        /// <summary>(host) Keeps a built object out of the running scene, to be instantiated.</summary>
        public static GameObject Prefab(GameObject gameObject)
        {
            gameObject.prefab = true;
            return gameObject;
        }

        /// <summary>(host) One frame, also one physics step, with these keys held: bodies move, then Start,
        /// FixedUpdate, Update and the coroutines that ran before it.</summary>
        public static void Step(params KeyCode[] held)
        {
            Input.was = Input.held;
            Input.held = new HashSet<KeyCode>(held);
            Time.time = ++frames * DeltaTime;
            var running = coroutines.ToArray();
            foreach (var body in objects.Where(o => o.InScene).SelectMany(o => o.components.OfType<Rigidbody>()).Where(b => !b.isKinematic))
            {
                body.transform.position += body.velocity * DeltaTime;
            }
            var behaviours = objects.Where(o => o.InScene && o.activeInHierarchy)
                .SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
            foreach (var behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            // FixedUpdate runs exactly once per Step, unlike Unity, which may run it zero or
            // several times in one frame.
            foreach (var message in new[] { "FixedUpdate", "Update" })
            {
                foreach (var behaviour in behaviours.Where(b => !b.destroyed && b.gameObject.activeInHierarchy))
                {
                    Call(behaviour, message);
                }
            }
            foreach (var coroutine in running.Where(coroutines.Contains))
            {
                Resume(coroutine);
            }
        }

        internal static void Resume(Coroutine coroutine)
        {
            if (coroutine.owner.destroyed || !coroutine.routine.MoveNext())
            {
                coroutines.Remove(coroutine);
            }
        }

        /// <summary>Calls a script's method by name, private too, with the value when it takes one.</summary>
        internal static void Call(Component component, string methodName, object value = null)
        {
            var method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(component, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { value }, null);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }

        public static float deltaTime => Engine.DeltaTime;
    }

    public enum KeyCode
    {
        A,
        D,
        E,
        S,
        W,
        Space
    }

    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), was = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => held.Contains(key);

        public static bool GetKeyUp(KeyCode key) => was.Contains(key) && !held.Contains(key);

        /// <summary>-1, 0 or 1: "Horizontal" from A/D, "Vertical" from S/W.</summary>
        public static float GetAxis(string axisName)
        {
            // This gives the full -1 or 1 at once, unlike Unity, whose GetAxis eases toward the
            // value over frames.
            var horizontal = axisName == "Horizontal";
            return (GetKey(horizontal ? KeyCode.D : KeyCode.W) ? 1 : 0) - (GetKey(horizontal ? KeyCode.A : KeyCode.S) ? 1 : 0);
        }
    }

    public static class Resources
    {
        /// <summary>An asset named after the file when Resources/PATH.* ships beside the program, else null.</summary>
        public static T Load<T>(string path) where T : Object, new()
        {
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            var name = Path.GetFileName(path);
            return Directory.Exists(folder) && Directory.GetFiles(folder, name + ".*").Length > 0 ? new T { name = name } : null;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogError(object message) => Console.Error.WriteLine(message);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();

        /// <summary>(host) The code that builds the scene of that build index.</summary>
        public static void Register(int buildIndex, Action build) => builders[buildIndex] = build;

        /// <summary>Destroys all but what DontDestroyOnLoad keeps, builds the scene, then Awakes what it built.</summary>
        public static void LoadScene(int buildIndex)
        {
            // The scene loads within this call, unlike Unity, where LoadScene finishes on the next
            // frame.
            foreach (var gameObject in Engine.objects.Where(o => o.transform.parent == null && !o.kept).ToArray())
            {
                Object.Destroy(gameObject);
            }
            var first = Engine.objects.Count;
            Engine.loading = true;
            builders[buildIndex]();
            Engine.loading = false;
            foreach (var behaviour in Engine.objects.Skip(first).Where(o => o.InScene).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray())
            {
                Engine.Call(behaviour, "Awake");
            }
        }
    }
}
