// Stand-in for the Unity engine, written from this game's calls: the transform hierarchy.
// World = parent world + parent scale times local; rotation is not modelled.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        Transform m_parent;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            if (m_parent != null) m_parent.children.Remove(this);
            else Engine.roots.Remove(gameObject);
            m_parent = p;
            if (p != null) p.children.Add(this);
            else Engine.AddRoot(gameObject);
            // Only the position is kept and localScale stays as it was, so the world scale changes
            // under a scaled parent; Unity also adjusts localScale to keep it.
            if (worldPositionStays) position = world;
        }

        public Vector3 lossyScale
        {
            get { return m_parent == null ? localScale : Vector3.Scale(m_parent.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get { return m_parent == null ? localPosition : m_parent.position + Vector3.Scale(m_parent.lossyScale, localPosition); }
            set
            {
                if (m_parent == null) { localPosition = value; return; }
                Vector3 d = value - m_parent.position, s = m_parent.lossyScale;
                localPosition = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
            }
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }

        /// <summary>'/'-separated child names, inactive children included.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children)
                    if (c.gameObject.name == part && !c.destroyed) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
        public Transform FindChild(string path) { return Find(path); }

        /// <summary>Gives the object a RectTransform in place of this one, keeping parent, children and position.</summary>
        internal void ReplaceWith(Transform other)
        {
            other.gameObject = gameObject;
            other.localPosition = localPosition;
            other.localScale = localScale;
            other.m_parent = m_parent;
            if (m_parent != null) m_parent.children[m_parent.children.IndexOf(this)] = other;
            other.children = children;
            foreach (Transform c in children) c.m_parent = other;
            gameObject.components[0] = other;
            gameObject.m_transform = other;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }
}
