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
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        // Frames run faster than the clock in the start and the tests, so real time is the frames' own.
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static int frameCount { get; private set; }

        internal static void Reset()
        {
            timeScale = 1f;
            deltaTime = time = unscaledTime = 0f;
            frameCount = 0;
        }

        internal static void Advance(float dt)
        {
            frameCount++;
            deltaTime = dt * timeScale;
            unscaledTime += dt;
            time += deltaTime;
        }
    }

    public enum KeyCode
    {
        Escape, A, D, F, G, P, R, S, V
    }

    // Input as the start sets it for the coming frame: a press is down for one frame, a hold is down from the
    // coming frame and held until released, an axis keeps its value.
    public static class Input
    {
        static readonly HashSet<string> s_Queued = new HashSet<string>(), s_Down = new HashSet<string>(), s_Held = new HashSet<string>(), s_Kept = new HashSet<string>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();

        public static Vector3 mousePosition;

        public static void Press(string button) { s_Queued.Add(button); }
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
        public static bool GetButtonDown(string name) { return s_Down.Contains(name); }
        public static bool GetButton(string name) { return s_Held.Contains(name); }
        /// <summary>
        /// An axis that was never set gives 0 here, unlike Unity, which throws an ArgumentException
        /// for an axis not set up in the input settings.
        /// </summary>
        public static float GetAxis(string name) { return s_Axes.TryGetValue(name, out float v) ? v : 0f; }
        public static bool GetMouseButtonDown(int button) { return s_Down.Contains("Mouse" + button); }
        public static bool GetMouseButton(int button) { return s_Held.Contains("Mouse" + button); }
    }

    // OnMouseEnter / OnMouseOver / OnMouseExit / OnMouseDown for the collider under the mouse, as Unity sends them.
    internal static class Mouse
    {
        static Collider2D s_Over;

        internal static void Dispatch()
        {
            Camera cam = Camera.main;
            Collider2D hit = cam == null ? null : Physics2D.Under(cam.ScreenToWorldPoint(Input.mousePosition), cam.cullingMask).FirstOrDefault();
            if (hit != s_Over)
            {
                if (s_Over != null) SendAll(s_Over, "OnMouseExit");
                s_Over = hit;
                if (hit != null) SendAll(hit, "OnMouseEnter");
            }
            // Only a left-button OnMouseDown is sent on a press; Unity also sends OnMouseUp,
            // OnMouseDrag and OnMouseUpAsButton, which never arrive here.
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
    }

    public static class Screen
    {
        public static int width = 1920, height = 1080;
        public static Resolution[] resolutions = { new Resolution { width = 1280, height = 720, refreshRate = 60 }, new Resolution { width = 1920, height = 1080, refreshRate = 60 } };
    }

    public static class SystemInfo
    {
        public static int processorCount { get { return Environment.ProcessorCount; } }
    }

    public static class QualitySettings
    {
        public static string[] names = { "Low", "Medium", "High" };
    }

    public enum CursorMode { ForceSoftware }

    public static class Cursor
    {
        public static bool visible = true;
        /// <summary>
        /// An empty body: the cursor image never changes here, whereas Unity replaces it with the
        /// given texture.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode mode) { }
    }

    public enum SystemLanguage { English, French, German, Spanish }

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
        public static bool isQuitting { get; internal set; }
        public static void Quit() { isQuitting = true; }
    }

    public static class Debug
    {
        public static bool enabled = Environment.GetEnvironmentVariable("WARREN_LOG") == "1";
        /// <summary>
        /// Output goes to standard error only when WARREN_LOG is 1, and all three levels print
        /// alike, unlike Unity, which always logs each message with its level.
        /// </summary>
        public static void Log(object message) { if (enabled) Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Log(message); }
        public static void LogError(object message) { Log(message); }
    }

    public struct LayerMask
    {
        public static readonly List<string> Names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Customer", "CustomerUI" };
        public static int NameToLayer(string name) { return Names.IndexOf(name); }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        internal virtual bool Contains(Vector2 point) { return false; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        /// <summary>
        /// Rotation is ignored, so a rotated box tests as its upright scaled rectangle, unlike a
        /// Unity BoxCollider2D, which turns with its transform.
        /// </summary>
        internal override bool Contains(Vector2 point)
        {
            Vector3 s = transform.lossyScale;
            Vector3 c = transform.position + Vector3.Scale(s, offset);
            return Math.Abs(point.x - c.x) <= Math.Abs(size.x * s.x) / 2 && Math.Abs(point.y - c.y) <= Math.Abs(size.y * s.y) / 2;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Transform transform { get { return collider?.transform; } }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        // The enabled colliders under a point, the nearest to the camera (the smallest z) first.
        internal static IEnumerable<Collider2D> Under(Vector2 point, int layerMask)
        {
            // Layer 2 is skipped even when the mask includes it, whereas Unity's Physics2D.Raycast
            // hits Ignore Raycast objects when the mask names that layer.
            return PlayerLoop.Objects.Where(g => (layerMask & 1 << g.layer) != 0 && g.layer != 2 && g.m_Components.Any(c => c is Collider2D) && g.activeInHierarchy)
                             .SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.enabled && c.Contains(point))
                             .OrderBy(c => c.transform.position.z).ToList();
        }

        // Only the zero-distance casts the game makes: the collider under the origin.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return new RaycastHit2D { collider = Under(origin, layerMask).FirstOrDefault() };
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float depth;
        public int cullingMask = -1;

        // The enabled camera tagged MainCamera.
        public static Camera main { get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); } }

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>
        /// Only an unrotated orthographic view is modelled here: camera rotation and perspective
        /// are ignored, while Unity maps through the camera's full transform and projection.
        /// </summary>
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
}
