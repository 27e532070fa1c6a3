// Stand-in for the Unity engine (UnityEngine.SceneManagement, UnityEngine.SocialPlatforms, UnityEngine.Audio):
// scene loading by name through builders that the start registers (scenes are not written),
// the achievements service, and the audio mixer (a script imports its namespace; nothing in it is called).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        // What each scene holds: a builder that creates its objects, registered by the start.
        public static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();
        static readonly Queue<(string name, AsyncOperation op)> s_Pending = new Queue<(string, AsyncOperation)>();
        static Scene s_Active;

        public static Scene GetActiveScene() { return s_Active; }

        public static AsyncOperation LoadSceneAsync(string name)
        {
            if (!Builders.ContainsKey(name)) { Debug.LogError("Scene '" + name + "' couldn't be loaded: no builder"); return null; }
            var op = new AsyncOperation();
            s_Pending.Enqueue((name, op));
            return op;
        }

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
                Coroutine.Resume(op);
            }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser { bool authenticated { get; } }
    public interface ISocialPlatform { ILocalUser localUser { get; } }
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
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
    }
}
