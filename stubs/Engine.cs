// A plain stand-in for the Unity engine, which can't run here: the frame loop, input, saved
// settings, scene loading and the rest of the engine's services that the game and the start call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// What the engine does between the start and the scripts: it holds the scene's objects, and each
    /// frame calls Start, FixedUpdate, a physics step and Update, then carries out destroys and a load.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroying = new List<Object>();
        internal static int? loading;

        /// <summary>The scenes the start registered, by build index.</summary>
        public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();

        /// <summary>Set by Application.Quit: the run ends.</summary>
        public static bool quit;

        /// <summary>Every object of the current scene goes, and build makes the next.</summary>
        public static void Open(Action build)
        {
            foreach (var o in objects.ToList()) Gone(o);
            destroying.Clear();
            loading = null;
            Physics.Clear();
            build();
        }

        public static void Frame(IEnumerable<KeyCode> keys, Vector2 mouse)
        {
            Input.Next(keys, mouse);
            var behaviours = objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (var b in behaviours)
            {
                if (!b.started && Live(b))
                {
                    b.started = true;
                    Send(b, "Start", null);
                }
            }
            foreach (var b in behaviours.Where(Live)) Send(b, "FixedUpdate", null);
            Physics.Step();
            foreach (var b in behaviours.Where(Live)) Send(b, "Update", null);

            foreach (var o in destroying)
            {
                o.destroyed = true;
                if (o is GameObject gameObject)
                {
                    gameObject.transform.parent?.children.Remove(gameObject.transform);
                    Gone(gameObject);
                }
            }
            destroying.Clear();
            if (loading is int index) Open(scenes[index]);
        }

        private static bool Live(MonoBehaviour b) => !b.destroyed && b.gameObject.activeInHierarchy;

        private static void Gone(GameObject o)
        {
            o.destroyed = true;
            objects.Remove(o);
            foreach (var c in o.components) c.destroyed = true;
            foreach (var child in o.transform.children) Gone(child.gameObject);
        }

        /// <summary>Calls the method of that name on each script of the object, as the engine finds it.</summary>
        internal static void Send(GameObject o, string method, object argument)
        {
            foreach (var b in o.components.OfType<MonoBehaviour>().ToList()) Send(b, method, argument);
        }

        private static void Send(MonoBehaviour b, string method, object argument)
        {
            var m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null) return;
            try
            {
                m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                // As in the engine, a script's exception is logged and the frame goes on.
                Debug.Log(e.InnerException);
            }
        }
    }

    public static class Time
    {
        public static float fixedDeltaTime => 0.02f;
        public static float deltaTime => 0.02f;
    }

    public enum KeyCode
    {
        W, A, S, D, C, F, R, Space, Tab, Escape, Return, LeftShift, RightShift, LeftControl,
        UpArrow, DownArrow, LeftArrow, RightArrow
    }

    public static class Input
    {
        private static HashSet<KeyCode> held = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
        private static Vector2 mouse;

        internal static void Next(IEnumerable<KeyCode> keys, Vector2 movement)
        {
            before = held;
            held = new HashSet<KeyCode>(keys);
            mouse = movement;
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !before.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && before.Contains(key);

        public static float GetAxisRaw(string axisName) => axisName switch
        {
            "Horizontal" => Axis(KeyCode.D, KeyCode.RightArrow) - Axis(KeyCode.A, KeyCode.LeftArrow),
            "Vertical" => Axis(KeyCode.W, KeyCode.UpArrow) - Axis(KeyCode.S, KeyCode.DownArrow),
            _ => throw new ArgumentException("Input axis " + axisName + " is not set up"),
        };

        public static float GetAxis(string axisName) => axisName switch
        {
            "Mouse X" => mouse.x,
            "Mouse Y" => mouse.y,
            _ => throw new ArgumentException("Input axis " + axisName + " is not set up"),
        };

        private static float Axis(KeyCode key, KeyCode arrow) => GetKey(key) || GetKey(arrow) ? 1f : 0f;
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public static class Application
    {
        public static void Quit() => Engine.quit = true;
    }

    /// <summary>Kept in a plain file of key=value lines, read when first asked and written by Save.</summary>
    public static class PlayerPrefs
    {
        private static string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify), "unity3d", "prefs");
        private static Dictionary<string, string> keys;

        /// <summary>Where the file lies; tests point it at one of their own.</summary>
        public static string path
        {
            get => file;
            set
            {
                file = value;
                keys = null;
            }
        }

        private static Dictionary<string, string> Keys => keys ??= File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static bool HasKey(string key) => Keys.ContainsKey(key);
        public static float GetFloat(string key) => Keys.TryGetValue(key, out var v) ? float.Parse(v, CultureInfo.InvariantCulture) : 0f;
        public static void SetFloat(string key, float value) => Keys[key] = value.ToString(CultureInfo.InvariantCulture);
        public static void SetInt(string key, int value) => Keys[key] = value.ToString(CultureInfo.InvariantCulture);
        public static void DeleteAll() => Keys.Clear();

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
            File.WriteAllLines(file, Keys.Select(p => p.Key + "=" + p.Value));
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class SelectionBaseAttribute : Attribute { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Carried out at the end of the frame, with the scene the start registered under that index.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.loading = sceneBuildIndex;
    }
}
