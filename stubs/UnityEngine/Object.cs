// Stand-in for the Unity engine (UnityEngine): objects, game objects and components.
// Not Unity's code: a plain replacement written from what the game's scripts call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_Destroyed;
        string m_Name = "";

        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a)) return IsNull(b);
            return !IsNull(b) && ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return o is Object other ? this == other : (o == null && m_Destroyed); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj, float t = 0f) { PlayerLoop.Destroy(obj, t); }
        public static void DestroyImmediate(Object obj) { PlayerLoop.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // The root of the given object's tree is kept, even when a child is passed; Unity
            // accepts only root objects and warns when given a child.
            if (go != null) go.transform.root.gameObject.m_KeepOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original); }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            // Only components are searched, so GameObject or ScriptableObject types give an empty
            // array, while Unity's FindObjectsOfType finds those loaded objects too.
            return PlayerLoop.Objects.SelectMany(g => g.m_Components).OfType<T>().Where(c => ((Component)(Object)c).gameObject.activeInHierarchy).ToArray();
        }

        // Instantiate: a deep copy of a game object's tree, with references inside the tree pointing at the copies.
        static Object Clone(Object original)
        {
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Serialization.CopyValue(so, new Dictionary<object, object>(), true);
                copy.name = so.name + "(Clone)";
                return copy;
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CopyTree(source, map);
            clone.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component c && !(c is Transform))
                    Serialization.CopyFields(c, pair.Value, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Transform t) ((Transform)pair.Value).CopyPlacement(t);
            clone.transform.m_Parent = null;
            PlayerLoop.Register(clone);
            clone.Activated();
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform);
            go.m_ActiveSelf = source.m_ActiveSelf;
            go.layer = source.layer;
            go.tag = source.tag;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.m_Components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = go;
                if (c is Behaviour b) ((Behaviour)copy).m_Enabled = b.m_Enabled;
                go.m_Components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.m_Children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.m_Parent = go.transform;
                go.transform.m_Children.Add(childCopy.transform);
            }
            return go;
        }
    }

    public class ScriptableObject : Object
    {
    }

    public sealed class GameObject : Object
    {
        internal List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_KeepOnLoad;
        internal bool m_Registered;
        Transform m_Transform;

        public int layer;
        /// <summary>
        /// Any string is taken as a tag here, whereas Unity throws when a tag not defined in the
        /// project is assigned.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, components.Contains(typeof(RectTransform)))
        {
            foreach (Type t in components) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }

        internal GameObject(string name, bool rect)
        {
            this.name = name;
            m_Transform = rect ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            PlayerLoop.Register(this);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy { get { return !m_Destroyed && m_ActiveSelf && (transform.m_Parent == null || transform.m_Parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            if (!was && activeInHierarchy) Activated();
            else if (was && !activeInHierarchy) Deactivated();
        }

        // Awake and OnEnable for each component that has just become active in the hierarchy.
        internal void Activated()
        {
            if (!activeInHierarchy) return;
            foreach (Component c in m_Components.ToList()) PlayerLoop.Wake(c);
            foreach (Transform child in transform.m_Children.ToList()) child.gameObject.Activated();
        }

        internal void Deactivated()
        {
            foreach (Transform child in transform.m_Children.ToList()) if (child.gameObject.m_ActiveSelf) child.gameObject.Deactivated();
            foreach (Component c in m_Components.ToList())
            {
                if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                if (c is Behaviour b && b.m_Enabled && b.m_Awoken) PlayerLoop.Send(c, "OnDisable");
            }
        }

        /// <summary>
        /// A tag that is not defined simply compares false here, unlike Unity, which logs an error
        /// for it.
        /// </summary>
        public bool CompareTag(string t) { return tag == t; }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            // The options argument is ignored; with RequireReceiver, Unity reports an error when
            // no method takes the message.
            foreach (Component c in m_Components.ToList()) if (c is MonoBehaviour) PlayerLoop.Send(c, methodName);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (activeInHierarchy) PlayerLoop.Wake(c);
            return c;
        }

        public T GetComponent<T>() { return m_Components.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return m_Components.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            list.AddRange(go.m_Components.OfType<T>());
            foreach (Transform child in go.transform.m_Children) Collect(child.gameObject, includeInactive, list);
        }
        public T GetComponentInParent<T>()
        {
            // Inactive parents and the object itself are searched too, while Unity's default skips
            // components on inactive game objects.
            for (Transform t = transform; t != null; t = t.m_Parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public static GameObject Find(string name)
        {
            // Only the whole name is compared; Unity also resolves a path with '/' through the
            // hierarchy.
            return PlayerLoop.Objects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }
        public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
        public bool CompareTag(string t) { return m_GameObject.CompareTag(t); }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        internal bool m_Awoken;
        internal bool m_Started;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (m_Awoken && gameObject.activeInHierarchy) PlayerLoop.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled { get { return m_Enabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal List<Coroutine> m_Coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(System.Collections.IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutine.Start(this, routine);
        }
        public void StopCoroutine(Coroutine routine) { routine?.Stop(); }
        public void StopCoroutine(System.Collections.IEnumerator routine)
        {
            foreach (Coroutine c in m_Coroutines.ToList()) if (c.m_Routine == routine) c.Stop();
        }
        // Only a coroutine started by its method's name stops by that name, as in Unity; none is.
        public void StopCoroutine(string methodName) { }
        public void StopAllCoroutines() { foreach (Coroutine c in m_Coroutines.ToList()) c.Stop(); }
    }
}
