// Stand-in for the Unity engine (UnityEngine): the player loop that runs frames,
// the message calls (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy),
// coroutines and deferred destruction. Not Unity's code: written from the game's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        static readonly List<(Object obj, float time)> s_ToDestroy = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

        // What a message or coroutine throws: the start prints it.
        public static event Action<Exception> ExceptionThrown;

        internal static void Register(GameObject go)
        {
            if (go.m_Registered) return;
            go.m_Registered = true;
            Objects.Add(go);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (s_Methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (found != null) break;
            }
            s_Methods[(type, name)] = found;
            return found;
        }

        // Calls a message on a component, as Unity does: a coroutine-shaped Start runs as a coroutine.
        internal static void Send(Component c, string message)
        {
            MethodInfo m = FindMethod(c.GetType(), message);
            if (m == null) return;
            try
            {
                object result = m.Invoke(c, null);
                // Any message whose method returns an IEnumerator is started as a coroutine here,
                // Awake and Update included, unlike Unity, where Awake and Update cannot run as
                // coroutines.
                if (result is IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        public static void Report(Exception e)
        {
            if (ExceptionThrown != null) ExceptionThrown(e);
            else Debug.LogError(e.ToString());
        }

        internal static void Wake(Component c)
        {
            if (!(c is Behaviour b)) return;
            if (!b.m_Awoken)
            {
                b.m_Awoken = true;
                Send(c, "Awake");
                if (c.m_Destroyed) return;
            }
            if (b.m_Enabled && c.gameObject.activeInHierarchy) Send(c, "OnEnable");
        }

        public static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null)) return;
            s_ToDestroy.Add((obj, Time.time + t));
        }

        public static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.m_Children.ToList()) DestroyNow(child.gameObject);
                bool active = go.activeInHierarchy;
                foreach (Component c in go.m_Components.ToList()) DestroyComponent(c, active);
                go.m_Destroyed = true;
                go.transform.m_Parent?.m_Children.Remove(go.transform);
                Objects.Remove(go);
            }
            else if (obj is Component c) { c.gameObject.m_Components.Remove(c); DestroyComponent(c, c.gameObject.activeInHierarchy); }
            else obj.m_Destroyed = true;
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c is MonoBehaviour mb) mb.StopAllCoroutines();
            if (c is Behaviour b && b.m_Awoken)
            {
                if (active && b.m_Enabled) Send(c, "OnDisable");
                Send(c, "OnDestroy");
            }
            c.m_Destroyed = true;
        }

        static IEnumerable<Behaviour> Running()
        {
            return Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.m_Components).OfType<Behaviour>()
                          .Where(b => b.m_Enabled && b.m_Awoken).ToList();
        }

        // Runs one frame of dt seconds (unscaled).
        public static void Frame(float dt)
        {
            Time.Advance(dt);
            Input.BeginFrame();
            foreach (Behaviour b in Running())
            {
                if (b.m_Started || b.m_Destroyed || !b.isActiveAndEnabled) continue;
                b.m_Started = true;
                Send(b, "Start");
            }
            Mouse.Dispatch();
            foreach (Behaviour b in Running()) if (b.m_Started && !b.m_Destroyed && b.isActiveAndEnabled) Send(b, "Update");
            Coroutine.Step();
            SceneManagement.SceneManager.Step();
            foreach (Behaviour b in Running()) if (b.m_Started && !b.m_Destroyed && b.isActiveAndEnabled) Send(b, "LateUpdate");
            foreach (var d in s_ToDestroy.ToList())
            {
                if (d.time > Time.time) continue;
                s_ToDestroy.Remove(d);
                DestroyNow(d.obj);
            }
            Input.EndFrame();
        }

        // Drops every object that is not kept by DontDestroyOnLoad (a scene change).
        internal static void UnloadScene()
        {
            foreach (GameObject go in Objects.Where(g => g.transform.m_Parent == null && !g.m_KeepOnLoad).ToList()) DestroyNow(go);
        }

        // Ends every object, kept or not, with its coroutines and pending work: a fresh start.
        public static void Reset()
        {
            foreach (GameObject go in Objects.Where(g => g.transform.m_Parent == null).ToList()) DestroyNow(go);
            s_ToDestroy.Clear();
            Coroutine.Clear();
            SceneManagement.SceneManager.Clear();
            Input.Clear();
            Social.Reported.Clear();
            Time.Reset();
            Application.isQuitting = false;
        }

        // All live objects, for the start's screen print.
        public static IEnumerable<GameObject> AllObjects { get { return Objects.ToList(); } }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return !m_Predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        static readonly List<Coroutine> s_All = new List<Coroutine>();

        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal bool m_Done;
        internal object m_Wait;
        float m_WaitUntil;
        int m_Frame = -1;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { m_Owner = owner, m_Routine = routine };
            owner.m_Coroutines.Add(c);
            s_All.Add(c);
            c.Advance();
            return c;
        }

        internal void Stop()
        {
            m_Done = true;
            if (m_Wait is Coroutine nested && nested.m_Owner == null) nested.Stop();
            m_Owner?.m_Coroutines.Remove(this);
            s_All.Remove(this);
        }

        bool Waiting()
        {
            switch (m_Wait)
            {
                case null: return false;
                case WaitForSeconds _: return Time.time < m_WaitUntil;
                case Coroutine c: return !c.m_Done;
                case AsyncOperation op: return !op.isDone;
                case IEnumerator e: return e.MoveNext();
                default: return false;
            }
        }

        // Runs the routine to its next yield.
        void Advance()
        {
            m_Frame = Time.frameCount;
            m_Wait = null;
            bool more;
            try { more = m_Routine.MoveNext(); }
            catch (Exception e) { Stop(); PlayerLoop.Report(e); return; }
            if (m_Done) return;
            if (!more) { Stop(); return; }
            object current = m_Routine.Current;
            switch (current)
            {
                case WaitForSeconds w: m_Wait = w; m_WaitUntil = Time.time + w.m_Seconds; break;
                case CustomYieldInstruction y: m_Wait = y; break;
                case IEnumerator nested:
                    // A nested routine runs as a coroutine of its own, which this one waits for.
                    var inner = new Coroutine { m_Routine = nested };
                    s_All.Add(inner);
                    m_Wait = inner;
                    inner.Advance();
                    break;
                default: m_Wait = current; break;
            }
        }

        internal static void Clear() { foreach (Coroutine c in s_All.ToList()) c.Stop(); s_All.Clear(); }

        // What waited on an operation goes on as soon as it is done: after a scene loads, before the scene's Start.
        internal static void Resume(AsyncOperation op)
        {
            foreach (Coroutine c in s_All.ToList()) if (!c.m_Done && c.m_Wait == op) c.Advance();
        }

        internal static void Step()
        {
            foreach (Coroutine c in s_All.ToList())
            {
                if (c.m_Done || c.m_Owner != null && c.m_Owner.m_Destroyed) { if (!c.m_Done) c.Stop(); continue; }
                if (c.m_Owner == null) continue; // nested routines run through the coroutine that waits for them
                c.StepChain();
            }
        }

        void StepChain()
        {
            if (m_Wait is Coroutine inner && inner.m_Owner == null && !inner.m_Done) inner.StepChain();
            if (m_Done || m_Frame == Time.frameCount) return;
            if (Waiting()) return;
            Advance();
        }
    }
}
