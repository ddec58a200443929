// Stand-in for the Unity engine: the frame loop that plays Unity's part, and the lifecycle callbacks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    // stand-in only
    public static class EngineLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, double due)> destroys = new List<(Object, double)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static float StepSeconds { get; set; } = 0.02f; // stand-in only
        public static List<Exception> Exceptions { get; } = new List<Exception>(); // stand-in only

        // stand-in only
        public static void Frame()
        {
            Time.frame++;
            // Each frame advances by the fixed StepSeconds scaled by timeScale, unlike Unity,
            // where deltaTime is the real time the last frame took.
            Time.delta = StepSeconds * Time.timeScale;
            Input.BeginFrame();
            DestroyDue(); // what a click destroyed before asking for a load is gone before the load, as in Unity
            SceneManager.ProcessLoads();
            var live = new List<Behaviour>();
            foreach (var g in objects.ToArray())
                if (g.ActiveInHierarchy)
                    foreach (var c in g.comps.ToArray())
                        if (c is Behaviour b && b.enabled) live.Add(b);
            foreach (var b in live)
                if (!b.started && Running(b)) { b.started = true; Call(b, "Start"); }
            // Only Start and Update are called in the frame loop; no LateUpdate or FixedUpdate is
            // ever called here, unlike Unity, which calls both.
            foreach (var b in live)
                if (b.started && Running(b)) { Call(b, "Update"); Guard(b.Tick); }
            foreach (var co in coroutines.ToArray())
                if (!co.done && co.Ready(false)) co.Step();
            foreach (var co in coroutines.ToArray())
                if (!co.done && co.Ready(true)) co.Step();
            DestroyDue();
            Time.now += Time.delta;
            Time.unscaled += StepSeconds;
            Input.EndFrame();
        }

        static void DestroyDue()
        {
            foreach (var d in destroys.ToArray())
                if (d.due <= Time.now + 1e-6) { destroys.Remove(d); DestroyNow(d.obj); }
        }

        // stand-in only
        public static void Run(float seconds)
        {
            double end = Time.unscaled + seconds - 1e-6;
            while (Time.unscaled < end) Frame();
        }

        // stand-in only: the application quits (every object is destroyed, OnDestroy runs) and starts again
        public static void Reset()
        {
            foreach (var g in objects.ToArray()) if (g.transform.p == null) DestroyNow(g);
            objects.Clear();
            coroutines.Clear();
            destroys.Clear();
            Exceptions.Clear();
            Input.Clear();
            Time.now = Time.unscaled = 0;
            Time.frame = 0;
            Time.timeScale = 1;
            Time.delta = StepSeconds;
            // A restart empties the saved preferences here, unlike Unity, where PlayerPrefs are
            // kept on disk and outlive a quit.
            PlayerPrefs.store.Clear();
            SceneManager.Clear();
            // The random generator is reseeded with the same fixed seed on every restart, so runs
            // repeat, unlike Unity, which seeds it differently each launch.
            Random.rng = new System.Random(0);
        }

        static bool Running(Behaviour b) => !b.dead && b.enabled && b.go != null && b.go.ActiveInHierarchy;

        internal static void Report(Exception e)
        {
            Console.WriteLine(e);
            Exceptions.Add(e);
        }

        internal static void Guard(Action a)
        {
            try { a(); } catch (Exception e) { Report(e); }
        }

        // Engine callbacks are found by name at any access level, walking base types, as Unity does.
        internal static void Call(Component c, string name)
        {
            if (!(c is MonoBehaviour)) return;
            var key = (c.GetType(), name);
            if (!methods.TryGetValue(key, out var m))
            {
                for (var t = c.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[key] = m;
            }
            if (m == null) return;
            try
            {
                var r = m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null);
                if (r is IEnumerator e) ((MonoBehaviour)c).StartCoroutine(e);
            }
            catch (Exception e) { Report(e); }
        }

        internal static void Wake(Component c)
        {
            if (c.dead || c.go == null) return;
            if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
            if (c is Behaviour b && b.enabled && !b.enabledCalled && !b.dead && b.go.ActiveInHierarchy) { b.enabledCalled = true; Call(b, "OnEnable"); }
        }

        internal static void Sleep(Component c)
        {
            if (c.enabledCalled) { c.enabledCalled = false; Call(c, "OnDisable"); }
        }

        internal static void Activate(GameObject g)
        {
            foreach (var c in g.comps.ToArray()) if (g.ActiveInHierarchy) Wake(c);
            foreach (var k in g.transform.kids.ToArray()) if (k.go.self && k.go.ActiveInHierarchy) Activate(k.go);
        }

        internal static void Deactivate(GameObject g)
        {
            foreach (var c in g.comps.ToArray()) { Sleep(c); StopCoroutines(c); }
            foreach (var k in g.transform.kids.ToArray()) Deactivate(k.go);
        }

        internal static void StopCoroutines(Component owner)
        {
            foreach (var co in coroutines.ToArray()) if (co.owner == (object)owner) co.Stop();
        }

        internal static void DestroyNow(Object o)
        {
            if (o.dead) return;
            if (o is GameObject g)
            {
                if (g.ActiveInHierarchy) Deactivate(g);
                g.transform.p?.kids.Remove(g.transform);
                Kill(g);
            }
            else if (o is Component c && !(o is Transform) && c.go != null)
            {
                Sleep(c);
                StopCoroutines(c);
                if (c.awoken) Call(c, "OnDestroy");
                c.go.comps.Remove(c);
                c.dead = true;
            }
            else o.dead = true;
        }

        static void Kill(GameObject g)
        {
            // as in Unity, the object's other components are still there in each OnDestroy
            foreach (var c in g.comps.ToArray())
            {
                StopCoroutines(c);
                if (c.awoken) Call(c, "OnDestroy");
            }
            foreach (var c in g.comps) c.dead = true;
            foreach (var k in g.transform.kids.ToArray()) Kill(k.go);
            g.dead = true;
            objects.Remove(g);
        }

        internal static void Unload()
        {
            foreach (var g in objects.ToArray())
                if (!g.dead && g.transform.p == null && !g.keep) DestroyNow(g);
        }
    }

    public static class Time
    {
        internal static double now, unscaled;
        internal static float delta = 0.02f;
        internal static int frame;
        internal static float time => (float)now;
        public static float deltaTime => delta;
        public static float timeScale { get; set; } = 1f;
    }

    /// <summary>
    /// Only two key codes exist here, unlike Unity's full set of keys and buttons.
    /// </summary>
    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), nextKeys = new HashSet<KeyCode>();
        static readonly HashSet<int> down = new HashSet<int>(), up = new HashSet<int>(), nextDown = new HashSet<int>(), nextUp = new HashSet<int>();

        public static Vector3 mousePosition { get; private set; }
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static bool GetMouseButtonDown(int button) => down.Contains(button);
        public static bool GetMouseButtonUp(int button) => up.Contains(button);

        public static void PressKey(KeyCode key) => nextKeys.Add(key); // stand-in only
        public static void PressMouse(int button) => nextDown.Add(button); // stand-in only
        public static void ReleaseMouse(int button) => nextUp.Add(button); // stand-in only
        public static void MoveMouse(Vector3 position) => mousePosition = position; // stand-in only

        internal static void BeginFrame()
        {
            keys.UnionWith(nextKeys); down.UnionWith(nextDown); up.UnionWith(nextUp);
            nextKeys.Clear(); nextDown.Clear(); nextUp.Clear();
        }
        internal static void EndFrame() { keys.Clear(); down.Clear(); up.Clear(); }
        internal static void Clear() { EndFrame(); nextKeys.Clear(); nextDown.Clear(); nextUp.Clear(); mousePosition = new Vector3(); }
    }

    public static class Screen
    {
        public static int width => 1920; // stand-in only: fixed size
        public static int height => 1080; // stand-in only: fixed size
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message == null ? "Null" : message.ToString());
    }

    public static class Application
    {
        /// <summary>
        /// A fixed string here, unlike Unity, which returns the version set in the project's player
        /// settings.
        /// </summary>
        public static string version => "1.0";
    }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> store = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) => store.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => store[key] = value;
        public static string GetString(string key, string defaultValue = "") => store.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) => store[key] = value;
        public static bool HasKey(string key) => store.ContainsKey(key);
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    /// <summary>
    /// The tooltip text and the range bounds are dropped here, unlike Unity, whose attributes keep
    /// them in public fields for the inspector.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class MultilineAttribute : Attribute { public MultilineAttribute() { } }
}
