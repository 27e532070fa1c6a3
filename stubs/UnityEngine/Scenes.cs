// Stand-in for the Unity engine (UnityEngine.SceneManagement, UnityEngine.SocialPlatforms, UnityEngine.Audio):
// scene loading by name through builders that the start registers (scenes are not written),
// the achievements service, and audio mixer groups.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public bool isLoaded { get { return name != null; } }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        // What each scene holds: a builder that creates its objects, registered by the start.
        public static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();
        static readonly Queue<(string name, AsyncOperation op)> s_Pending = new Queue<(string, AsyncOperation)>();
        static Scene s_Active;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return s_Active; }

        public static AsyncOperation LoadSceneAsync(string name)
        {
            if (!Builders.ContainsKey(name)) { Debug.LogError("Scene '" + name + "' couldn't be loaded: no builder"); return null; }
            var op = new AsyncOperation();
            s_Pending.Enqueue((name, op));
            return op;
        }
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode) { return LoadSceneAsync(name); }
        public static void LoadScene(string name) { LoadSceneAsync(name); }

        internal static void Clear() { s_Pending.Clear(); s_Active = new Scene(); }

        // Loads the scenes asked for: drops what is not kept, builds the new one.
        internal static void Step()
        {
            while (s_Pending.Count > 0)
            {
                var (name, op) = s_Pending.Dequeue();
                PlayerLoop.UnloadScene();
                s_Active = new Scene { name = name };
                Builders[name]();
                op.isDone = true;
                sceneLoaded?.Invoke(s_Active, LoadSceneMode.Single);
                Coroutine.Resume(op);
            }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IAchievement { string id { get; set; } double percentCompleted { get; set; } }
    public interface ILocalUser { bool authenticated { get; } void Authenticate(Action<bool> callback); }
    public interface ISocialPlatform { ILocalUser localUser { get; } void ReportProgress(string id, double progress, Action<bool> callback); }
}

namespace UnityEngine
{
    // The achievements service: a stand-in that records each report and answers through the callback.
    // Nobody is signed in, so a report is recorded but not accepted.
    public static class Social
    {
        public static readonly List<(string id, double progress)> Reported = new List<(string, double)>();
        public static event Action<string, double> ProgressReported;

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Reported.Add((achievementID, progress));
            ProgressReported?.Invoke(achievementID, progress);
            callback?.Invoke(Active != null && Active.localUser.authenticated);
        }

        public static SocialPlatforms.ISocialPlatform Active;
        public static SocialPlatforms.ILocalUser localUser { get { return Active?.localUser; } }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> m_Values = new Dictionary<string, float>();
        public bool SetFloat(string name, float value) { m_Values[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return m_Values.TryGetValue(name, out value); }
    }
    public class AudioMixerGroup : Object { public AudioMixer audioMixer; }
}
