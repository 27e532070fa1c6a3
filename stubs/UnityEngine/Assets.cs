// Stand-in for the Unity engine (UnityEngine): assets and what shows or plays them: Resources,
// Texture2D, Sprite, Material, SpriteRenderer, AudioClip, AudioSource, Animator.
// Art and sound are blank placeholders: a file's name is all they hold.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        // The game's Resources folder, copied beside the program by the build.
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly Dictionary<string, Object[]> s_Cache = new Dictionary<string, Object[]>();
        static readonly string[] Images = { ".png", ".jpg", ".psd" }, Sounds = { ".wav", ".ogg", ".mp3" };

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            string file = Files(path).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path));
            return file == null ? null : Assets(file).FirstOrDefault(type.IsInstanceOfType);
        }

        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
        public static Object[] LoadAll(string path, Type type)
        {
            string dir = Path.Combine(Root, path);
            IEnumerable<string> files = Directory.Exists(dir)
                ? Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                : Files(path).Where(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path));
            return files.SelectMany(Assets).Where(type.IsInstanceOfType).ToArray();
        }

        /// <summary>
        /// Finishes at once and frees nothing in this stub, where Unity unloads the assets no
        /// longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }

        static IEnumerable<string> Files(string path)
        {
            string dir = Path.GetDirectoryName(Path.Combine(Root, path));
            return Directory.Exists(dir) ? Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal) : Enumerable.Empty<string>();
        }

        // The assets one file holds: a ScriptableObject (JSON naming its m_Script), a texture and its sprites
        // (the sprite names of a sheet, one a line), or an audio clip. The same file gives the same objects.
        static Object[] Assets(string file)
        {
            if (s_Cache.TryGetValue(file, out Object[] found)) return found;
            string name = Path.GetFileNameWithoutExtension(file), ext = Path.GetExtension(file).ToLowerInvariant();
            Object[] assets;
            if (ext == ".json" || ext == ".asset")
            {
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
                {
                    string script = doc.RootElement.GetProperty("m_Script").GetString();
                    Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(script)).FirstOrDefault(t => t != null)
                                ?? throw new FormatException(file + ": no class " + script);
                    var so = (ScriptableObject)Activator.CreateInstance(type, true);
                    so.name = name;
                    Serialization.Fill(so, doc.RootElement);
                    assets = new Object[] { so };
                }
            }
            else if (Images.Contains(ext))
            {
                // Every image loads as a 64 by 64 texture whatever the file's real size, unlike
                // Unity, which uses the image's own dimensions.
                var tex = new Texture2D(64, 64) { name = name };
                string[] sprites = File.ReadAllLines(file).Select(l => l.Trim()).Where(l => l.Length > 0).ToArray();
                if (sprites.Length == 0) sprites = new[] { name };
                assets = new Object[] { tex }.Concat(sprites.Select(s => new Sprite { name = s, texture = tex })).ToArray();
            }
            else if (Sounds.Contains(ext)) assets = new Object[] { new AudioClip { name = name } };
            else assets = new Object[0];
            return s_Cache[file] = assets;
        }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public Vector2 pivot;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture == null ? "" : texture.name };
        }
    }

    /// <summary>
    /// Always gives a shader with the asked name, even for one that does not exist, where Unity
    /// returns null.
    /// </summary>
    public class Shader : Object { public static Shader Find(string name) { return new Shader { name = name }; } }

    public class Material : Object
    {
        public Shader shader;
        public Material(Shader shader) { this.shader = shader; }
    }

    public class Renderer : Behaviour
    {
        public Material material;
        public string sortingLayerName = "Default";
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class AudioClip : Object
    {
        // A blank clip: one second of silence.
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        bool m_Playing, m_Paused;
        float m_Start;

        public float time
        {
            get { return m_Playing ? Time.time - m_Start : 0f; }
            set { m_Start = Time.time - value; }
        }
        public bool isPlaying { get { return m_Playing && !m_Paused && clip != null && (loop || Time.time - m_Start < clip.length); } }

        public void Play() { m_Playing = clip != null; m_Paused = false; m_Start = Time.time; }
        public void Stop() { m_Playing = false; m_Paused = false; }
        public void Pause() { m_Paused = true; }
        public void UnPause() { m_Paused = false; }
    }

    // An animator controller: its states, how long each plays and where it then goes, and the
    // transitions that parameters make. The scenes' builders give each Animator its own.
    public class RuntimeAnimatorController : Object
    {
        public string m_Entry = "None";
        public List<AnimatorState> m_States = new List<AnimatorState>();
        public List<AnimatorTransition> m_Transitions = new List<AnimatorTransition>();
    }

    [Serializable]
    public class AnimatorState
    {
        public string m_Name;
        public float m_Length;      // 0: the state stays until a transition leaves it
        public string m_Next;       // where it goes when it has played
        public string m_Message;    // a method on the animated object, called when it has played
    }

    [Serializable]
    public class AnimatorTransition
    {
        public string m_From;       // null: from any state
        public string m_To;
        public string m_Parameter;  // a trigger, or a bool or int parameter
        public int m_Value = 1;     // the value the bool (1 = true) or int must have
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name;
        public int shortNameHash { get { return Animator.StringToHash(m_Name); } }
        public int fullPathHash { get { return Animator.StringToHash("Base Layer." + m_Name); } }
        public bool IsName(string name) { return name == m_Name || name == "Base Layer." + m_Name; }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        readonly Dictionary<int, int> m_Parameters = new Dictionary<int, int>();
        readonly HashSet<int> m_Triggers = new HashSet<int>();
        string m_State;
        float m_StateTime;

        public bool isInitialized { get { return isActiveAndEnabled; } }

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name) h = (h ^ c) * 16777619;
                return h;
            }
        }

        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { m_Parameters[id] = value ? 1 : 0; Evaluate(); }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { return m_Parameters.TryGetValue(id, out int v) && v != 0; }
        public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
        public void SetInteger(int id, int value) { m_Parameters[id] = value; Evaluate(); }
        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id) { m_Triggers.Add(id); Evaluate(); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            return new AnimatorStateInfo { m_Name = State };
        }

        string State { get { return m_State ?? (m_State = runtimeAnimatorController?.m_Entry ?? "None"); } }
        AnimatorState Current { get { return runtimeAnimatorController?.m_States.FirstOrDefault(s => s.m_Name == State); } }

        void Enter(string state)
        {
            m_State = state;
            m_StateTime = 0f;
        }

        // Takes the first transition out of the current state whose parameter holds its value.
        void Evaluate()
        {
            if (runtimeAnimatorController == null || !isActiveAndEnabled) return;
            foreach (AnimatorTransition t in runtimeAnimatorController.m_Transitions)
            {
                if (t.m_From != null && t.m_From != State || t.m_To == State) continue;
                int id = StringToHash(t.m_Parameter);
                if (m_Triggers.Remove(id) || m_Parameters.GetValueOrDefault(id) == t.m_Value)
                {
                    Enter(t.m_To);
                    return;
                }
            }
        }

        void Update()
        {
            Evaluate();
            AnimatorState s = Current;
            m_StateTime += Time.deltaTime * speed;
            if (s == null || s.m_Length <= 0 || m_StateTime < s.m_Length) return;
            if (s.m_Message != null) gameObject.SendMessage(s.m_Message, SendMessageOptions.DontRequireReceiver);
            if (s.m_Next != null) Enter(s.m_Next); else m_StateTime = s.m_Length;
        }

        void OnEnable() { Evaluate(); }
    }

    public enum SendMessageOptions { DontRequireReceiver }
}
