// Stand-in for the Unity engine (UnityEngine): Transform and RectTransform.
// Positions compose by parent position and scale; rotation is kept but does not move children.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal List<Transform> m_Children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        internal void CopyPlacement(Transform t)
        {
            localPosition = t.localPosition;
            localScale = t.localScale;
            localRotation = t.localRotation;
            if (this is RectTransform r && t is RectTransform s)
            {
                r.anchoredPosition = s.anchoredPosition; r.sizeDelta = s.sizeDelta;
                r.pivot = s.pivot; r.offsetMin = s.offsetMin; r.offsetMax = s.offsetMax;
            }
        }

        public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
        public Transform root { get { return m_Parent == null ? this : m_Parent.root; } }
        public int childCount { get { return m_Children.Count; } }
        public Transform GetChild(int index) { return m_Children[index]; }
        public IEnumerator GetEnumerator() { return m_Children.ToList().GetEnumerator(); }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            bool wasActive = gameObject.activeInHierarchy;
            m_Parent?.m_Children.Remove(this);
            m_Parent = p;
            p?.m_Children.Add(this);
            // Only the world position is kept here. In Unity, worldPositionStays also keeps the
            // world rotation and scale.
            if (worldPositionStays) position = world;
            if (!wasActive && gameObject.activeInHierarchy) gameObject.Activated();
            else if (wasActive && !gameObject.activeInHierarchy) gameObject.Deactivated();
        }

        public Vector3 lossyScale { get { return m_Parent == null ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale); } }

        public Vector3 position
        {
            get { return m_Parent == null ? localPosition : m_Parent.position + Vector3.Scale(m_Parent.lossyScale, localPosition); }
            set
            {
                if (m_Parent == null) { localPosition = value; return; }
                Vector3 s = m_Parent.lossyScale;
                Vector3 d = value - m_Parent.position;
                localPosition = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
            }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? localRotation : m_Parent.rotation * localRotation; }
            set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// offsetMin and offsetMax are plain fields here, separate from anchoredPosition and
        /// sizeDelta. In Unity, setting either of them changes those values.
        /// </summary>
        public Vector2 offsetMin;
        public Vector2 offsetMax;
        public Vector3 anchoredPosition3D { get { return new Vector3(anchoredPosition.x, anchoredPosition.y, localPosition.z); } set { anchoredPosition = value; localPosition.z = value.z; } }

        /// <summary>
        /// The size is taken straight from sizeDelta because there are no anchors. In Unity the
        /// size is sizeDelta plus the span the anchors cover in the parent.
        /// </summary>
        public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }
    }
}
