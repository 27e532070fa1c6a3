// Stand-in for the Unity engine (UnityEngine): time, input, screen, cursor, application, log,
// layers, 2D physics raycasts, the camera and the mouse messages (OnMouseEnter/Exit/Down).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        // Frames run faster than the clock in the start and the tests, so real time is the frames' own.
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount { get; private set; }

        internal static void Reset()
        {
            timeScale = 1f;
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
            frameCount = 0;
        }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            unscaledTime += dt;
            time += deltaTime;
        }
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, UpArrow, DownArrow, RightArrow, LeftArrow,
        Mouse0, Mouse1, Mouse2
    }

    // Input as the start sets it for the coming frame: a press is down for one frame, a hold is down from the
    // coming frame and held until released, an axis keeps its value.
    public static class Input
    {
        static readonly HashSet<string> s_Queued = new HashSet<string>(), s_Down = new HashSet<string>(), s_Held = new HashSet<string>(), s_Kept = new HashSet<string>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();

        public static Vector3 mousePosition;
        public static bool anyKeyDown { get { return s_Down.Count > 0; } }

        public static void Press(string button) { s_Queued.Add(button); }
        public static void Press(KeyCode key) { s_Queued.Add(key.ToString()); }
        public static void SetAxis(string axis, float value) { s_Axes[axis] = value; }
        public static void Hold(string button, bool held)
        {
            if (!held) { s_Kept.Remove(button); s_Held.Remove(button); }
            else if (s_Kept.Add(button)) s_Queued.Add(button);
        }

        internal static void BeginFrame()
        {
            s_Down.Clear();
            s_Down.UnionWith(s_Queued);
            s_Held.UnionWith(s_Queued);
            s_Queued.Clear();
        }
        internal static void EndFrame() { s_Held.ExceptWith(s_Down); s_Held.UnionWith(s_Kept); }
        internal static void Clear() { s_Queued.Clear(); s_Down.Clear(); s_Held.Clear(); s_Kept.Clear(); s_Axes.Clear(); }

        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key.ToString()); }
        public static bool GetKey(KeyCode key) { return s_Held.Contains(key.ToString()); }
        public static bool GetKeyUp(KeyCode key) { return false; }
        public static bool GetButtonDown(string name) { return s_Down.Contains(name); }
        public static bool GetButton(string name) { return s_Held.Contains(name); }
        public static bool GetButtonUp(string name) { return false; }
        public static float GetAxis(string name) { return s_Axes.TryGetValue(name, out float v) ? v : 0f; }
        public static float GetAxisRaw(string name) { return GetAxis(name); }
        public static bool GetMouseButtonDown(int button) { return s_Down.Contains("Mouse" + button); }
        public static bool GetMouseButton(int button) { return s_Held.Contains("Mouse" + button); }
        public static bool GetMouseButtonUp(int button) { return false; }
    }

    // OnMouseEnter / OnMouseOver / OnMouseExit / OnMouseDown for the collider under the mouse, as Unity sends them.
    internal static class Mouse
    {
        static Collider2D s_Over;

        internal static void Dispatch()
        {
            Camera cam = Camera.main;
            Collider2D hit = cam == null ? null : Physics2D.Under(cam.ScreenToWorldPoint(Input.mousePosition), ~0).FirstOrDefault();
            if (hit != s_Over)
            {
                if (s_Over != null) SendAll(s_Over, "OnMouseExit");
                s_Over = hit;
                if (hit != null) SendAll(hit, "OnMouseEnter");
            }
            if (hit != null && Input.GetMouseButtonDown(0)) SendAll(hit, "OnMouseDown");
        }

        static void SendAll(Collider2D c, string message)
        {
            foreach (MonoBehaviour mb in c.gameObject.GetComponents<MonoBehaviour>()) if (mb.isActiveAndEnabled) PlayerLoop.Send(mb, message);
        }
    }

    public struct Resolution
    {
        public int width, height, refreshRate;
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public static class Screen
    {
        public static int width = 1920, height = 1080;
        public static bool fullScreen = true;
        public static Resolution[] resolutions = { new Resolution { width = 1280, height = 720, refreshRate = 60 }, new Resolution { width = 1920, height = 1080, refreshRate = 60 } };
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    public static class SystemInfo
    {
        public static int processorCount { get { return Environment.ProcessorCount; } }
    }

    public static class QualitySettings
    {
        public static string[] names = { "Low", "Medium", "High" };
        static int s_Level = 2;
        public static int GetQualityLevel() { return s_Level; }
        public static void SetQualityLevel(int level, bool applyExpensiveChanges = true) { s_Level = level; }
    }

    public enum CursorMode { Auto, ForceSoftware }

    public static class Cursor
    {
        public static bool visible = true;
        public static Texture2D current;
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode mode) { current = texture; }
    }

    public enum SystemLanguage { English, French, German, Spanish, Unknown }
    public enum RuntimePlatform { LinuxPlayer, WindowsPlayer, Android, IPhonePlayer }

    public static class Application
    {
        // The folder of the save file: WARREN_DATA_PATH, else a folder under the user's home.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("WARREN_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".warren");
                Directory.CreateDirectory(path);
                return path;
            }
        }
        // The system's language: WARREN_LANGUAGE (English, Spanish, French, German), else English.
        public static SystemLanguage systemLanguage
        {
            get { return Enum.TryParse(Environment.GetEnvironmentVariable("WARREN_LANGUAGE"), out SystemLanguage l) ? l : SystemLanguage.English; }
        }
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool isMobilePlatform { get { return false; } }
        public static int targetFrameRate = 60;
        public static bool isQuitting { get; internal set; }
        public static event Action quitting;
        public static void Quit() { isQuitting = true; quitting?.Invoke(); }
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
    }

    public static class Debug
    {
        public static bool enabled = Environment.GetEnvironmentVariable("WARREN_LOG") == "1";
        public static readonly List<string> Errors = new List<string>();
        public static void Log(object message) { if (enabled) Console.Error.WriteLine(message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Log(message); }
        public static void LogError(object message) { Errors.Add(message?.ToString()); Log(message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception e) { LogError(e); }
        public static void Break() { }
        public static void DrawLine(Vector3 a, Vector3 b) { }
    }

    public struct LayerMask
    {
        public static readonly List<string> Names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Customer", "CustomerUI" };
        public int value;
        public static int NameToLayer(string name) { return Names.IndexOf(name); }
        public static string LayerToName(int layer) { return layer >= 0 && layer < Names.Count ? Names[layer] : ""; }
        public static int GetMask(params string[] names) { return names.Aggregate(0, (m, n) => m | 1 << NameToLayer(n)); }
        public static implicit operator int(LayerMask m) { return m.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        public bool isTrigger;
        internal virtual bool Contains(Vector2 point) { return false; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override bool Contains(Vector2 point)
        {
            Vector3 s = transform.lossyScale;
            Vector3 c = transform.position + Vector3.Scale(s, offset);
            return Math.Abs(point.x - c.x) <= Math.Abs(size.x * s.x) / 2 && Math.Abs(point.y - c.y) <= Math.Abs(size.y * s.y) / 2;
        }
    }

    public class Rigidbody2D : Component { public float gravityScale; public bool isKinematic; }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Transform transform { get { return collider?.transform; } }
        public Vector2 point;
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        // The enabled colliders under a point, the nearest to the camera (the smallest z) first.
        internal static IEnumerable<Collider2D> Under(Vector2 point, int layerMask)
        {
            return PlayerLoop.Objects.Where(g => (layerMask & 1 << g.layer) != 0 && g.layer != 2 && g.m_Components.Any(c => c is Collider2D) && g.activeInHierarchy)
                             .SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.enabled && c.Contains(point))
                             .OrderBy(c => c.transform.position.z).ToList();
        }

        // Only the zero-distance casts the game makes: the collider under the origin.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return new RaycastHit2D { collider = Under(origin, layerMask).FirstOrDefault(), point = origin };
        }
    }

    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public Color backgroundColor;
        public int cullingMask = ~0;
        public float depth;

        // The enabled camera tagged MainCamera.
        public static Camera main { get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); } }

        public float aspect { get { return (float)Screen.width / Screen.height; } }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect, c.y + (p.y / Screen.height - 0.5f) * 2 * orthographicSize, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / (2 * orthographicSize * aspect) + 0.5f, (p.y - c.y) / (2 * orthographicSize) + 0.5f, p.z - c.z);
        }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { public SpaceAttribute(float height = 8) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TextAreaAttribute : Attribute { public TextAreaAttribute(int min = 3, int max = 3) { } }
    [AttributeUsage(AttributeTargets.Field)] public class MultilineAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public RequireComponent(Type t) { } }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; public int order; }
    [AttributeUsage(AttributeTargets.Method)] public class ContextMenu : Attribute { public ContextMenu(string name) { } }
}
