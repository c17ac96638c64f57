// Stand-in for the Unity engine: plain-state components (UI, animator, camera, renderers),
// 2D physics and pointer events, only as the scripts call them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }
    public enum BatteryStatus { Unknown, Charging, Discharging, NotCharging, Full }
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezePosition = 3, FreezeAll = 7 }

    public class Canvas : Behaviour { public RenderMode renderMode; public Camera worldCamera; }
    public class CanvasGroup : Behaviour { public float alpha = 1; public bool blocksRaycasts = true, interactable = true; }
    public class Camera : Behaviour
    {
        public Color backgroundColor;
        public float orthographicSize = 5;
        /// <summary>
        /// An existing Java static that is not listed returns default here, where Unity reads the
        /// real field.
        /// </summary>
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
        /// <summary>Orthographic: the screen's centre is the camera's position, its height 2 * orthographicSize.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            // Only an orthographic camera looking straight at the scene is modelled, and the input
            // z and the camera's rotation are ignored, whereas Unity applies the camera's full
            // projection. Example: with height 800 and size 5, one pixel is 0.0125 units.
            float unit = 2 * orthographicSize / Screen.height;
            return new Vector3(transform.position.x + (p.x - Screen.width / 2f) * unit, transform.position.y + (p.y - Screen.height / 2f) * unit, 0);
        }
    }

    public class Animator : Behaviour
    {
        public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        public float speed = 1;
        public void SetBool(string n, bool v) => parameters[n] = v;
        public bool GetBool(string n) => parameters.TryGetValue(n, out var v) && v is bool b && b;
        public void SetFloat(string n, float v) => parameters[n] = v;
        public float GetFloat(string n) => parameters.TryGetValue(n, out var v) && v is float f ? f : 0;
        public void SetTrigger(string n) => parameters[n] = "trigger";
        /// <summary>
        /// A trigger stays set until the same name is overwritten, whereas Unity consumes a trigger
        /// when a transition uses it.
        /// </summary>
        public bool IsTriggered(string n) => parameters.TryGetValue(n, out var v) && v is string;
        public void SetLayerWeight(int layer, float w) => layerWeights[layer] = w;
        /// <summary>
        /// Rebind is empty here, whereas Unity resets the animator's state and bindings.
        /// </summary>
        public void Rebind() { }
    }

    public class SpriteRenderer : Behaviour { public Sprite sprite; public Color color = Color.white; }
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public static class Screen
    {
        public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
        public static int sleepTimeout;
        /// <summary>
        /// These fixed fields can be assigned by code, whereas Unity's Screen.width and height are
        /// read-only and report the real display.
        /// </summary>
        public static int width = 1280, height = 800;
    }
    public static class SleepTimeout { public const int SystemSetting = -2; }

    public static class SystemInfo
    {
        static string Env(string k) => Environment.GetEnvironmentVariable(k);
        /// <summary>IXNENO_BATTERY_LEVEL (0..1), default 1.</summary>
        public static float batteryLevel => float.TryParse(Env("IXNENO_BATTERY_LEVEL"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var f) ? f : 1;
        /// <summary>IXNENO_CHARGING=1 reads as Charging, else Discharging.</summary>
        public static BatteryStatus batteryStatus => Env("IXNENO_CHARGING") == "1" ? BatteryStatus.Charging : BatteryStatus.Discharging;
    }

    public static class QualitySettings { public static int masterTextureLimit; }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        public RigidbodyConstraints2D constraints;
        public void AddForce(Vector2 f) { if (constraints != RigidbodyConstraints2D.FreezeAll) velocity += f / 50f; }
        internal void Step()
        {
            // Only FreezeAll stops the body here, and partial flags such as FreezePositionX are
            // ignored, whereas Unity freezes each flagged axis.
            if (constraints == RigidbodyConstraints2D.FreezeAll) { velocity = Vector2.zero; return; }
            velocity += new Vector2(0, -9.81f * gravityScale * Time.deltaTime);
            // The body moves once per simulated frame using Time.deltaTime, whereas Unity steps
            // bodies on the fixed timestep.
            transform.position = transform.position + (Vector3)(velocity * Time.deltaTime);
        }
    }

    /// <summary>A box collider: size in world units around the object's position.</summary>
    public class Collider2D : Behaviour
    {
        public Vector2 size = Vector2.one, offset;
        internal bool Contains(Vector2 p) { var c = (Vector2)transform.position + offset; return Math.Abs(p.x - c.x) <= size.x / 2 && Math.Abs(p.y - c.y) <= size.y / 2; }
        internal bool Overlaps(Collider2D o)
        {
            Vector2 a = (Vector2)transform.position + offset, b = (Vector2)o.transform.position + o.offset;
            // Any two overlapping colliders count as touching and get OnTrigger messages, whereas
            // Unity needs a Rigidbody2D on one of them and isTrigger set.
            return Math.Abs(a.x - b.x) * 2 < size.x + o.size.x && Math.Abs(a.y - b.y) * 2 < size.y + o.size.y;
        }
    }
    public class BoxCollider2D : Collider2D { }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public static implicit operator bool(RaycastHit2D h) => h.collider != null;
    }

    public static class Physics2D
    {
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static IEnumerable<Collider2D> Colliders() => Host.Objects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.enabled);

        /// <summary>
        /// The direction is ignored and only the origin point is tested, whereas Unity casts along
        /// the direction.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) =>
            new RaycastHit2D { collider = Colliders().Reverse().FirstOrDefault(c => c.Contains(origin)) };

        internal static void Step()
        {
            if (Time.timeScale > 0) foreach (var rb in Host.Objects().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Rigidbody2D>()).Where(r => r != null)) rb.Step();
            var cols = Colliders().ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = 0; j < cols.Count; j++)
                    if (i != j && cols[i].gameObject != cols[j].gameObject && cols[i].Overlaps(cols[j])) now.Add((cols[i], cols[j]));
            foreach (var p in now) Send(p.Item1, touching.Contains(p) ? "OnTriggerStay2D" : "OnTriggerEnter2D", p.Item2);
            foreach (var p in touching.Where(p => !now.Contains(p) && p.Item1 && p.Item2)) Send(p.Item1, "OnTriggerExit2D", p.Item2);
            touching = now;
        }
        static void Send(Collider2D c, string m, Collider2D other)
        {
            if (!c || !c.gameObject.activeInHierarchy) return;
            foreach (var b in c.GetComponents<MonoBehaviour>().Where(b => b.isActiveAndEnabled)) b.Send(m, other);
        }
    }

    /// <summary>Mouse presses delivered as the engine does: OnMouseDown/Up to the 2D collider under the mouse,
    /// and pointer handlers to a UI object the host names with Host.Press.</summary>
    public static class Pointer
    {
        static Collider2D pressed;
        internal static GameObject target;
        internal static void Deliver()
        {
            if (Input.GetMouseButtonDown(0))
            {
                var cam = Camera.main;
                Vector2 p = cam ? cam.ScreenToWorldPoint(Input.mousePosition) : (Vector2)Input.mousePosition;
                pressed = Physics2D.Raycast(p, Vector2.zero).collider;
                if (pressed) foreach (var b in pressed.GetComponents<MonoBehaviour>()) b.Send("OnMouseDown");
                // Pointer handlers go only to the object named through Host.Press, whereas Unity
                // raycasts the UI under the pointer; the event data carries no position.
                if (target) foreach (var h in target.GetComponents<IPointerDownHandler>()) h.OnPointerDown(new PointerEventData());
            }
            if (Input.GetMouseButtonUp(0))
            {
                if (pressed) foreach (var b in pressed.GetComponents<MonoBehaviour>()) b.Send("OnMouseUp");
                if (target)
                {
                    foreach (var h in target.GetComponents<IPointerUpHandler>()) h.OnPointerUp(new PointerEventData());
                    foreach (var h in target.GetComponents<IPointerClickHandler>()) h.OnPointerClick(new PointerEventData());
                }
                pressed = null; target = null;
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { public Vector2 position; }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData data); }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData data); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData data); }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        readonly List<Action> listeners = new List<Action>();
        public void AddListener(Action a) => listeners.Add(a);
        public void Invoke() { foreach (var l in listeners.ToList()) l(); }
    }
    public class UnityEvent<T>
    {
        readonly List<Action<T>> listeners = new List<Action<T>>();
        public void AddListener(Action<T> a) => listeners.Add(a);
        public void Invoke(T v) { foreach (var l in listeners.ToList()) l(v); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour { public Color color = Color.white; public RectTransform rectTransform => transform as RectTransform; }
    public class Text : Graphic { public string text = ""; }
    public class Image : Graphic { public Sprite sprite; public float fillAmount = 1; }
    public class RawImage : Graphic { public Texture texture; }
    public class Mask : Behaviour { }
    public class Outline : Behaviour { public Color effectColor; }
    public class AspectRatioFitter : Behaviour { public float aspectRatio; }

    public class Selectable : Behaviour { public bool interactable = true; }
    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
        /// <summary>A click as a user makes it: nothing happens on a non-interactable or inactive button.</summary>
        public void Click() { if (interactable && isActiveAndEnabled) onClick.Invoke(); }
    }
    public class Slider : Selectable
    {
        float _value;
        public float minValue, maxValue = 1;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        public float value { get => _value; set { var v = Math.Clamp(value, minValue, maxValue); if (v == _value) return; _value = v; onValueChanged.Invoke(v); } }
    }
    public class InputField : Selectable
    {
        public enum ContentType { Standard, Password }
        public string text = "";
        public ContentType contentType;
        public void ForceLabelUpdate() { }
    }
    public class Dropdown : Selectable
    {
        public class OptionData { public string text; public OptionData(string t) => text = t; }
        public List<OptionData> options = new List<OptionData>();
        public int value;
        public void ClearOptions() { options.Clear(); value = 0; }
        public void AddOptions(List<string> o) => options.AddRange(o.Select(s => new OptionData(s)));
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Text { }
    public class TextMeshProUGUI : TMP_Text { }
}
