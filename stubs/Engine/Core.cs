// Stand-in for the Unity engine, which is not rebuilt: only the members that the scripts call,
// plus a small host API (Host) that builds scenes, registers prefabs and steps simulated frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class SerializeField : Attribute { }

    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }
        public static implicit operator bool(Object o) => o is not null && !o.destroyed;
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (a is null && b is not null && b.destroyed) || (b is null && a is not null && a.destroyed);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        public static void Destroy(Object o, float t = 0)
        {
            if (o is null) return;
            if (t <= 0) Host.Later(0, () => DestroyNow(o));
            else Host.Later(t, () => DestroyNow(o));
        }
        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g) g.Kill();
            else if (o is Component c && !(c is Transform)) { c.gameObject.components.Remove(c); c.Kill(); }
        }
        public static void DontDestroyOnLoad(Object o)
        {
            var g = o as GameObject ?? (o as Component)?.gameObject;
            // A child object moves its whole root here, whereas Unity only accepts root objects
            // and warns for a child.
            g.transform.root.gameObject.SetScene("DontDestroyOnLoad");
        }
        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays = true) where T : Object
        {
            var g = original as GameObject ?? (original as Component).gameObject;
            var copy = g.Clone(parent);
            if (original is GameObject) return copy as T;
            return copy.GetComponent(original.GetType()) as T;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal string sceneName;
        internal bool isPrefab;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject(string name = "New Game Object", params Type[] types)
        {
            this.name = name;
            sceneName = Host.Loading ?? SceneManager.active;
            transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.Attach(this);
            components.Add(transform);
            Host.all.Add(this);
            foreach (var t in types) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }

        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type t)
        {
            var c = (Component)Activator.CreateInstance(t);
            c.Attach(this);
            components.Add(c);
            // While Host.Loading is set, Awake is not run here, whereas Unity runs Awake inside
            // AddComponent on an active object.
            if (Host.Loading == null && activeInHierarchy && !isPrefab && c is MonoBehaviour mb) mb.Wake();
            return c;
        }
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type t) => components.FirstOrDefault(c => t.IsInstanceOfType(c));
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            if (!includeInactive && !activeInHierarchy && !isPrefab) return list.ToArray();
            list.AddRange(components.OfType<T>());
            foreach (var child in transform.children) list.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
            return list.ToArray();
        }
        public T GetComponentInParent<T>() => GetComponent<T>() ?? (transform.parent == null ? default : transform.parent.gameObject.GetComponentInParent<T>());

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            var before = Behaviours(this).Where(b => b.isActiveAndEnabled).ToList();
            activeSelf = value;
            if (value)
                foreach (var b in Behaviours(this)) { if (!b.awoken) b.Wake(); else if (b.isActiveAndEnabled) b.Send("OnEnable"); }
            else
                foreach (var b in before) { b.Send("OnDisable"); b.StopAllCoroutines(); }
        }
        static IEnumerable<MonoBehaviour> Behaviours(GameObject g) => g.GetComponentsInChildren<MonoBehaviour>(true).ToList();

        internal void SetScene(string s) { sceneName = s; foreach (var c in transform.children) c.gameObject.SetScene(s); }

        internal void Kill()
        {
            foreach (var child in transform.children.ToList()) child.gameObject.Kill();
            foreach (var c in components.ToList())
            {
                if (c is MonoBehaviour b && b.awoken) { if (b.isActiveAndEnabled) b.Send("OnDisable"); b.Send("OnDestroy"); }
                c.Kill();
            }
            destroyed = true;
            transform.SetParent(null);
            Host.all.Remove(this);
        }

        internal GameObject Clone(Transform parent)
        {
            var map = new Dictionary<object, object>();
            var copy = CloneTree(parent, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component src && !(src is Transform)) CopyFields(src, (Component)pair.Value, map);
            if (!copy.isPrefab && copy.activeInHierarchy)
                foreach (var b in copy.GetComponentsInChildren<MonoBehaviour>()) b.Wake();
            return copy;
        }
        GameObject CloneTree(Transform parent, Dictionary<object, object> map)
        {
            var g = new GameObject(name + (map.Count == 0 ? "(Clone)" : ""), transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            map[this] = g; map[transform] = g.transform;
            g.tag = tag; g.activeSelf = activeSelf;
            transform.CopyTo(g.transform);
            g.transform.SetParent(parent, false);
            if (parent == null) g.sceneName = SceneManager.active;
            foreach (var c in components.Where(c => !(c is Transform)))
            {
                var n = (Component)Activator.CreateInstance(c.GetType());
                n.Attach(g); g.components.Add(n); map[c] = n;
            }
            foreach (var child in transform.children) child.gameObject.CloneTree(g.transform, map);
            return g;
        }
        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            for (var t = src.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Every instance field is copied, private and non-serialized ones included,
                    // whereas Unity's Instantiate copies only serialized fields and leaves the
                    // rest at their defaults.
                    if (f.Name.StartsWith("<gameObject") || f.Name == "routines" || f.Name == "awoken" || f.Name == "started") continue;
                    var v = f.GetValue(src);
                    if (v != null && map.TryGetValue(v, out var mapped)) v = mapped;
                    else if (v is ICloneable cl && !(v is string)) v = cl.Clone();
                    f.SetValue(dst, v);
                }
        }

        public static GameObject Find(string path)
        {
            var parts = path.Trim('/').Split('/');
            foreach (var g in Host.Objects().Where(g => g.activeInHierarchy && g.name == parts[^1]))
            {
                var t = g.transform; var ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--) { t = t.parent; ok = t != null && t.name == parts[i]; }
                if (ok && (!path.StartsWith("/") || t.parent == null)) return g;
            }
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag) => Host.Objects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; private set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        internal void Attach(GameObject g) => gameObject = g;
        internal virtual void Kill() => destroyed = true;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type t) => gameObject.GetComponent(t);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour b && b.awoken && gameObject.activeInHierarchy) b.Send(value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled => _enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal List<Coroutine> routines = new List<Coroutine>();

        internal void Wake()
        {
            if (awoken) return;
            awoken = true;
            Send("Awake");
            if (isActiveAndEnabled) Send("OnEnable");
        }
        internal object Send(string message, params object[] args)
        {
            var m = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                args.Select(a => a.GetType()).ToArray(), null);
            if (m == null) return null;
            try { return m.Invoke(this, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }
        internal override void Kill() { base.Kill(); StopAllCoroutines(); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine(routine, this);
            routines.Add(c);
            c.Step();
            return c;
        }
        public void StopCoroutine(Coroutine c) { if (c != null) { c.done = true; routines.Remove(c); } }
        public void StopCoroutine(IEnumerator e) => StopCoroutine(routines.FirstOrDefault(c => c.Root == e));
        public void StopAllCoroutines() { foreach (var c in routines.ToList()) StopCoroutine(c); }
    }

    public class YieldInstruction { }
    public class CustomYieldInstruction : YieldInstruction { public virtual bool keepWaiting => false; }
    public class WaitForEndOfFrame : YieldInstruction { }
    public class WaitForFixedUpdate : YieldInstruction { }
    public class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float s) => seconds = s; }
    public class WaitForSecondsRealtime : YieldInstruction { internal float seconds; public WaitForSecondsRealtime(float s) => seconds = s; }

    public class Coroutine : YieldInstruction
    {
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        readonly MonoBehaviour owner;
        internal bool done;
        Func<bool> waiting;
        internal IEnumerator Root { get; }
        internal Coroutine(IEnumerator e, MonoBehaviour owner) { Root = e; stack.Push(e); this.owner = owner; }

        internal void Step()
        {
            while (!done)
            {
                if (waiting != null) { if (waiting()) return; waiting = null; }
                if (owner.destroyed) { Finish(); return; }
                var e = stack.Peek();
                bool moved;
                try { moved = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); Finish(); return; }
                if (done) return;
                if (!moved) { stack.Pop(); if (stack.Count == 0) { Finish(); return; } continue; }
                var y = e.Current;
                switch (y)
                {
                    // End-of-frame and fixed-update waits resume on the next frame here, whereas
                    // Unity resumes them later in the same frame or at the next physics step.
                    case null: case WaitForEndOfFrame: case WaitForFixedUpdate:
                        { var f = Host.frame; waiting = () => Host.frame == f; return; }
                    // The small epsilon lets a wait end on the frame where the time reaches its
                    // end, despite float rounding; for example, 0.1 seconds at 0.05 per frame ends
                    // after two frames.
                    case WaitForSeconds w: { var end = Time.time + w.seconds; waiting = () => Time.time < end - 1e-6f; return; }
                    case WaitForSecondsRealtime w: { var end = Time.unscaledTime + w.seconds; waiting = () => Time.unscaledTime < end - 1e-6f; return; }
                    case Coroutine c: waiting = () => !c.done; continue;
                    case IEnumerator inner: stack.Push(inner); continue;
                    case AsyncOperation op: waiting = () => !op.isDone; continue;
                    case CustomYieldInstruction cy: waiting = () => cy.keepWaiting; continue;
                    default: { var f = Host.frame; waiting = () => Host.frame == f; return; }
                }
            }
        }
        void Finish() { done = true; owner.routines.Remove(this); }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed;
        internal void Complete() { isDone = true; progress = 1; completed?.Invoke(this); }
    }

    public static class Debug
    {
        public static void Log(object o) => Console.WriteLine(o);
        public static void LogWarning(object o) => Console.WriteLine("Warning: " + o);
        public static void LogError(object o) => Console.WriteLine("Error: " + o);
        public static void LogException(Exception e) => Console.WriteLine("Exception: " + e);
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
    }

    public static class Input
    {
        internal static bool down, wasDown;
        public static Vector3 mousePosition { get; internal set; }
        /// <summary>
        /// Only button 0 is modelled here, so every other button reads as never pressed.
        /// </summary>
        public static bool GetMouseButton(int b) => b == 0 && down;
        public static bool GetMouseButtonDown(int b) => b == 0 && down && !wasDown;
        public static bool GetMouseButtonUp(int b) => b == 0 && !down && wasDown;
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(GameObject));
        static Object Load(string path, Type t)
        {
            if (Host.prefabs.TryGetValue(path, out var g)) return g;
            // Any Sprite or Texture path without a registered prefab yields a new 1×1 texture
            // here, whereas Unity returns null for a missing asset.
            if (t == typeof(Sprite)) return new Sprite { name = path, texture = new Texture2D(1, 1) { name = path } };
            if (t == typeof(Texture2D) || t == typeof(Texture)) return new Texture2D(1, 1) { name = path };
            return null;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> data;
        /// <summary>
        /// Prefs go to a text file of escaped key=value lines, and each set rewrites it at once;
        /// Unity uses the platform's own store and writes it on Save or quit. No Save method exists
        /// here.
        /// </summary>
        static string file => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
        static Dictionary<string, string> Data()
        {
            if (data != null) return data;
            data = new Dictionary<string, string>();
            if (File.Exists(file))
                foreach (var line in File.ReadAllLines(file)) { var i = line.IndexOf('='); if (i > 0) data[Uri.UnescapeDataString(line[..i])] = Uri.UnescapeDataString(line[(i + 1)..]); }
            return data;
        }
        internal static void Reload() => data = null;
        static void Set(string k, string v)
        {
            Data()[k] = v;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(file, data.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
        }
        public static void SetInt(string k, int v) => Set(k, v.ToString());
        public static void SetString(string k, string v) => Set(k, v ?? "");
        public static int GetInt(string k, int d = 0) => Data().TryGetValue(k, out var v) && int.TryParse(v, out var i) ? i : d;
        public static string GetString(string k, string d = "") => Data().TryGetValue(k, out var v) ? v : d;
    }

    public enum RuntimePlatform { WindowsEditor = 7, Android = 11, LinuxPlayer = 13 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        static string Env(string k) => Environment.GetEnvironmentVariable(k);
        public static string persistentDataPath => Env("IXNENO_DATA_PATH") ?? Path.Combine(Path.GetTempPath(), "Ixneno");
        public static string dataPath => Env("IXNENO_APP_DATA") ?? AppContext.BaseDirectory;
        public static string productName => "Ixneno";
        /// <summary>
        /// With IXNENO_PLATFORM unset or not a listed name, the platform reads as Android.
        /// </summary>
        public static RuntimePlatform platform => Enum.TryParse<RuntimePlatform>(Env("IXNENO_PLATFORM"), out var p) ? p : RuntimePlatform.Android;
        public static NetworkReachability internetReachability => Env("IXNENO_OFFLINE") == "1" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>
        /// Quit only sets the host's flag, so the process keeps running until the host checks it,
        /// whereas Unity ends the player.
        /// </summary>
        public static void Quit() { Debug.Log("Application.Quit"); Host.quit = true; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }
    public enum UnloadSceneOptions { None, UnloadAllEmbeddedSceneObjects }

    public static class SceneManager
    {
        internal static string active = "";
        internal static List<string> loaded = new List<string>();
        public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(name, mode);
        public static void LoadScene(int index, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(index, mode);
        public static AsyncOperation LoadSceneAsync(int index, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(Host.buildList[index], mode);
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation();
            Host.Later(0, () => Host.Advance(op, name, mode));
            return op;
        }
        public static AsyncOperation UnloadSceneAsync(string name, UnloadSceneOptions options = UnloadSceneOptions.None)
        {
            var op = new AsyncOperation();
            Host.Later(0, () =>
            {
                // Only root objects whose sceneName matches are removed, so objects moved by
                // DontDestroyOnLoad stay.
                foreach (var g in Host.Objects().Where(g => g.sceneName == name && g.transform.parent == null).ToList()) g.Kill();
                loaded.Remove(name);
                // When the active scene is unloaded, the last scene still loaded becomes active,
                // or an empty name if none remain.
                if (active == name) active = loaded.LastOrDefault() ?? "";
                Debug.Log("Scene unloaded: " + name);
                op.Complete();
            });
            return op;
        }
    }
}
