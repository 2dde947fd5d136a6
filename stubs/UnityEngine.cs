// Stand-in for the Unity engine (namespace UnityEngine), not Unity itself: only the members that the
// game's scripts call, plus the few that the console host in example/ needs to drive them (Engine,
// Input.Hold, Application's settable paths and platform, Application.quitCalled).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public enum KeyCode { Escape }
    public enum RuntimePlatform { OSXPlayer, WindowsPlayer, IPhonePlayer, Android, LinuxPlayer }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1, 1); } }
    }

    public class Object
    {
        public string name;

        // Clones the object with its components and children; fields that referred inside the
        // original point at the copies.
        public static GameObject Instantiate(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            // An active clone runs no Awake or OnEnable here, unlike Unity, which calls them when
            // Instantiate creates an active object.
            GameObject copy = Clone(original, map);
            foreach (Component c in map.Values.OfType<Component>())
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object o && map.TryGetValue(o, out Object mapped))
                            f.SetValue(c, mapped);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, false) { activeSelf = source.activeSelf };
            map[source] = copy;
            foreach (Component c in source.components)
                map[c] = copy.Attach(c.Copy());
            foreach (Transform child in source.transform)
                Clone(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        // Takes the object out of its parent at the end of the frame.
        public static void Destroy(Object obj)
        {
            // Only GameObjects are accepted: destroying a component throws InvalidCastException
            // here, while Unity removes just that component.
            Engine.doomed.Add((GameObject)obj);
        }
    }

    public class Sprite : Object { }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        internal virtual Component Copy() { return (Component)MemberwiseClone(); }
    }

    public class Transform : Component, IEnumerable
    {
        List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            if (parent != null) parent.children.Remove(this);
            parent = p;
            if (p != null) p.children.Add(this);
        }

        public IEnumerator GetEnumerator() { return children.GetEnumerator(); }

        internal override Component Copy()
        {
            var t = (Transform)base.Copy();
            t.children = new List<Transform>();
            t.parent = null;
            return t;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition;
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool destroyed;

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool withTransform)
        {
            this.name = name;
            if (withTransform) AddComponent<RectTransform>();
        }

        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeInHierarchy
        {
            get { return !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type) { return Attach((Component)Activator.CreateInstance(type)); }

        internal Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour b) Engine.behaviours.Add(b);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        // Activation calls Awake (once) and OnEnable on the object and its active children.
        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            // Deactivation calls no OnDisable here, unlike Unity, which calls it when an object
            // leaves the active hierarchy.
            if (!was && activeInHierarchy) Enable();
        }

        void Enable()
        {
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList()) b.Enable();
            foreach (Transform child in transform.Cast<Transform>().ToList())
                if (child.gameObject.activeSelf) child.gameObject.Enable();
        }

        public void SendMessage(string methodName, object value)
        {
            // A method that no component has is passed over silently here, whereas Unity's
            // SendMessage with its default option logs an error when nothing receives it.
            foreach (Component c in components.ToList())
                Engine.Call(c, methodName, value);
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        internal override Component Copy()
        {
            var b = (MonoBehaviour)base.Copy();
            b.awoken = b.started = false;
            return b;
        }

        internal void Enable()
        {
            if (!awoken) { awoken = true; Engine.Call(this, "Awake"); }
            Engine.Call(this, "OnEnable");
        }

        public void StartCoroutine(string methodName)
        {
            StartCoroutine((IEnumerator)GetType().GetMethod(methodName, Engine.Methods).Invoke(this, null));
        }

        // Runs to the first yield now, as Unity does; the rest runs on the engine's clock.
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Resume(new Engine.Routine { owner = this, body = routine });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invokes.Add(new Engine.Repeat { owner = this, method = methodName, at = Engine.time + time, rate = repeatRate });
        }

        public bool IsInvoking(string methodName)
        {
            return Engine.invokes.Any(i => i.owner == this && i.method == methodName);
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Animator : Component
    {
        public List<string> triggers = new List<string>();
        Dictionary<string, int> integers = new Dictionary<string, int>();
        public void SetTrigger(string name) { triggers.Add(name); }
        public void SetInteger(string name, int value) { integers[name] = value; }
        public int GetInteger(string name) { return integers.TryGetValue(name, out int v) ? v : 0; }
    }

    public class AudioSource : Component
    {
        public int playCount;
        public void Play() { playCount++; }
    }

    public static class Resources
    {
        // There is no art: every sprite is a blank placeholder named by its path.
        public static T Load<T>(string path) where T : Object, new()
        {
            // Never gives null here, whereas Unity's Resources.Load gives null when no asset is at
            // the path.
            return new T { name = path };
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine("ERROR: " + message); }
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static int Range(int min, int max) { return random.Next(min, max); }
    }

    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), heldBefore = new HashSet<KeyCode>();
        // True only in the frame in which the key went down.
        public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !heldBefore.Contains(key); }

        // Host: the key is held down for the next frame only.
        public static void Hold(KeyCode key) { held.Add(key); }
        internal static void Release() { heldBefore = held; held = new HashSet<KeyCode>(); }
    }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static string dataPath { get; set; }
        public static string persistentDataPath { get; set; }
        public static bool quitCalled;

        /// <summary>
        /// Only sets the flag: the game keeps running until the host sees it, whereas a Unity
        /// player exits.
        /// </summary>
        public static void Quit() { quitCalled = true; }
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
    }

    // The engine's clock and player loop, driven by the host: a frame runs pending Starts, the Update
    // of active behaviours, then the coroutines and invokes that have come due, then the Destroys.
    public static class Engine
    {
        internal const BindingFlags Methods = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        const double FrameTime = 1.0 / 60;

        internal class Routine { public MonoBehaviour owner; public IEnumerator body; public double at; public int frame; public bool nextFrame; }
        internal class Repeat { public MonoBehaviour owner; public string method; public double at; public float rate; }

        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Routine> routines = new List<Routine>();
        internal static List<Repeat> invokes = new List<Repeat>();
        internal static List<GameObject> doomed = new List<GameObject>();
        public static double time { get; private set; }
        static int frameCount;

        // True while a coroutine waits for the next frame (yield return null).
        public static bool waitingForNextFrame { get { return routines.Any(r => r.nextFrame); } }

        public static void Frame()
        {
            time += FrameTime;
            frameCount++;
            foreach (MonoBehaviour b in Live().Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (MonoBehaviour b in Live().Where(b => b.started))
                Call(b, "Update");
            foreach (Routine r in routines.Where(r => r.frame < frameCount && Due(r.at)).ToList())
            {
                routines.Remove(r);
                if (r.owner.gameObject.activeInHierarchy) Resume(r);
            }
            foreach (Repeat i in invokes.Where(i => Due(i.at)).ToList())
            {
                i.at += i.rate;
                Call(i.owner, i.method);
            }
            foreach (GameObject go in doomed)
            {
                go.destroyed = true;
                go.transform.SetParent(null);
            }
            doomed.Clear();
            Input.Release();
        }

        static bool Due(double at) { return at <= time + 1e-6; }

        static List<MonoBehaviour> Live()
        {
            return behaviours.Where(b => b.awoken && b.gameObject.activeInHierarchy).ToList();
        }

        internal static void Resume(Routine r)
        {
            if (!Run(() => r.body.MoveNext())) return;
            var wait = r.body.Current as WaitForSeconds;
            r.nextFrame = wait == null;
            r.at = time + (wait == null ? 0 : wait.seconds);
            r.frame = frameCount;
            routines.Add(r);
        }

        internal static void Call(object target, string method, params object[] args)
        {
            MethodInfo m = target.GetType().GetMethod(method, Methods, null, args.Select(a => a.GetType()).ToArray(), null);
            if (m != null) Run(() => { m.Invoke(target, args); return true; });
        }

        // As in Unity, an exception in a script is logged and the game goes on.
        public static bool Run(Func<bool> step)
        {
            try { return step(); }
            catch (Exception e)
            {
                Debug.LogError(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
                return false;
            }
        }

        // A scene load destroys every object of the scene before.
        internal static void Unload()
        {
            foreach (MonoBehaviour b in behaviours) b.gameObject.destroyed = true;
            behaviours.Clear();
            routines.Clear();
            invokes.Clear();
            doomed.Clear();
        }
    }
}
