// Stand-in for the Unity engine: the host's part. It registers scene builders, the build list and
// prefabs, and steps the player loop in frames of simulated time (it never sleeps).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameLength = 1f / 60;
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static string[] buildList = new string[0];
        internal static int frame;
        internal static bool quit;
        internal static string Loading;
        static readonly List<(float at, Action act)> timers = new List<(float, Action)>();

        public static bool Quit => quit;
        public static string ActiveScene => SceneManager.active;
        public static IReadOnlyList<string> LoadedScenes => SceneManager.loaded;

        /// <summary>Forgets every object, scene, prefab and timer, and rereads PlayerPrefs.</summary>
        public static void Reset()
        {
            foreach (var g in all.ToList()) g.destroyed = true;
            all.Clear(); scenes.Clear(); prefabs.Clear(); timers.Clear();
            SceneManager.loaded.Clear(); SceneManager.active = "";
            buildList = new string[0]; frame = 0; quit = false; Loading = null;
            Time.timeScale = 1; Time.time = Time.unscaledTime = 0;
            Input.down = Input.wasDown = false;
            PlayerPrefs.Reload();
        }

        public static void RegisterScene(string name, Action builder) => scenes[name] = builder;
        public static void SetBuildList(params string[] names) => buildList = names;

        /// <summary>Builds a prefab (kept out of every scene, with a RectTransform as UI prefabs have) for Resources.Load and Instantiate.</summary>
        public static GameObject RegisterPrefab(string path, Action<GameObject> build)
        {
            var g = new GameObject(path.Split('/').Last(), typeof(RectTransform)) { isPrefab = true };
            all.Remove(g);
            var old = Loading; Loading = "prefab";
            build(g);
            Loading = old;
            Mark(g);
            prefabs[path] = g;
            return g;
        }
        static void Mark(GameObject g) { g.isPrefab = true; all.Remove(g); foreach (var c in g.transform.children) Mark(c.gameObject); }

        /// <summary>Loads a scene at once, as the player does with scene 0.</summary>
        public static void Start(string scene) { var op = new AsyncOperation(); Advance(op, scene, LoadSceneMode.Single); }

        public static void SetMouse(Vector2 position, bool pressed) { Input.mousePosition = position; Input.down = pressed; }
        /// <summary>Presses or releases the mouse on a UI object: its pointer handlers get the down, up and click.</summary>
        public static void Press(GameObject target, bool pressed) { if (pressed) Pointer.target = target; Input.down = pressed; }

        public static void Frames(int n) { for (int i = 0; i < n && !quit; i++) Step(); }
        public static void Seconds(float s) => Frames((int)Math.Ceiling(s / FrameLength - 1e-4));

        internal static IEnumerable<GameObject> Objects() => all.ToList().Where(g => !g.destroyed);

        internal static void Later(float seconds, Action act) => timers.Add((Time.unscaledTime + seconds, act));

        internal static void Advance(AsyncOperation op, string name, LoadSceneMode mode)
        {
            op.progress = 0.9f;
            if (!op.allowSceneActivation) { Later(0, () => Advance(op, name, mode)); return; }
            if (mode == LoadSceneMode.Single)
            {
                foreach (var g in Objects().Where(g => g.sceneName != "DontDestroyOnLoad" && g.transform.parent == null).ToList()) g.Kill();
                SceneManager.loaded.Clear();
            }
            SceneManager.loaded.Add(name);
            SceneManager.active = mode == LoadSceneMode.Single ? name : SceneManager.active == "" ? name : SceneManager.active;
            Debug.Log("Scene loaded: " + name + (scenes.ContainsKey(name) ? "" : " (empty: no builder)"));
            var before = new HashSet<GameObject>(all);
            Loading = name;
            try { if (scenes.TryGetValue(name, out var build)) build(); }
            finally { Loading = null; }
            foreach (var g in all.Where(g => !before.Contains(g) && g.activeInHierarchy && !g.isPrefab).ToList())
                foreach (var b in g.GetComponents<MonoBehaviour>()) b.Wake();
            // The whole load, builder and Awake included, finishes inside this call, while Unity's
            // LoadSceneAsync completes a load over later frames.
            op.Complete();
        }

        static void Step()
        {
            frame++;
            Time.unscaledDeltaTime = FrameLength;
            // Every frame lasts exactly FrameLength of simulated time, so deltaTime is 1/60 times
            // timeScale, while in Unity it follows the real frame time.
            Time.deltaTime = FrameLength * Time.timeScale;
            Time.unscaledTime += FrameLength;
            Time.time += Time.deltaTime;
            var live = Behaviours();
            foreach (var b in live.Where(b => !b.started && b.isActiveAndEnabled)) { b.started = true; b.Send("Start"); }
            live = Behaviours();
            // FixedUpdate runs once per frame here and not at all while timeScale is 0, while
            // Unity runs it on its own fixed timestep, zero or more times per frame.
            if (Time.timeScale > 0) foreach (var b in live) if (b.isActiveAndEnabled) b.Send("FixedUpdate");
            Physics2D.Step();
            Pointer.Deliver();
            foreach (var b in live) if (b.isActiveAndEnabled && b.started) b.Send("Update");
            foreach (var b in Behaviours()) foreach (var c in b.routines.ToList()) if (b.isActiveAndEnabled) c.Step();
            var due = timers.Where(t => t.at <= Time.unscaledTime + 1e-6f).ToList();
            foreach (var t in due) { timers.Remove(t); t.act(); }
            Input.wasDown = Input.down;
        }
        static List<MonoBehaviour> Behaviours() =>
            Objects().SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.awoken && !b.destroyed).ToList();

        /// <summary>Sends a message (e.g. OnApplicationPause) to every live behaviour.</summary>
        public static void Broadcast(string message, params object[] args) { foreach (var b in Behaviours()) b.Send(message, args); }
    }
}
