// Stand-in for UnityEngine.RectTransform: anchors, pivot, size delta and anchored position resolved against the parent rect.
namespace UnityEngine
{
    public enum DrivenTransformProperties
    {
        SizeDeltaX = 4096, SizeDeltaY = 8192
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal = 0, Vertical = 1 }
        public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }

        Vector2 m_anchorMin = new Vector2(0.5f, 0.5f);
        Vector2 m_anchorMax = new Vector2(0.5f, 0.5f);
        Vector2 m_anchoredPosition;
        Vector2 m_sizeDelta = new Vector2(100f, 100f);
        Vector2 m_pivot = new Vector2(0.5f, 0.5f);

        internal RectTransform() { }

        internal override void CopyTo(Transform t)
        {
            base.CopyTo(t);
            if (t is RectTransform rt)
            {
                rt.m_anchorMin = m_anchorMin; rt.m_anchorMax = m_anchorMax; rt.m_anchoredPosition = m_anchoredPosition;
                rt.m_sizeDelta = m_sizeDelta; rt.m_pivot = m_pivot;
            }
        }

        Vector2 ParentSize { get { return m_parent is RectTransform p ? p.rect.size : Vector2.zero; } }

        // The point of the parent rect the anchored position is measured from.
        Vector2 AnchorReference
        {
            get
            {
                if (!(m_parent is RectTransform p)) return Vector2.zero;
                Rect pr = p.rect;
                return new Vector2(pr.x + pr.width * Mathf.LerpUnclamped(m_anchorMin.x, m_anchorMax.x, m_pivot.x),
                    pr.y + pr.height * Mathf.LerpUnclamped(m_anchorMin.y, m_anchorMax.y, m_pivot.y));
            }
        }

        internal override Vector3 GetLocalPosition()
        {
            Vector2 p = AnchorReference + m_anchoredPosition;
            return new Vector3(p.x, p.y, m_localPosition.z);
        }

        internal override void SetLocalPosition(Vector3 v)
        {
            m_localPosition.z = v.z;
            m_anchoredPosition = (Vector2)v - AnchorReference;
        }

        public Rect rect
        {
            get
            {
                Vector2 size = m_sizeDelta + Vector2.Scale(ParentSize, m_anchorMax - m_anchorMin);
                return new Rect(-m_pivot.x * size.x, -m_pivot.y * size.y, size.x, size.y);
            }
        }

        public Vector2 anchorMin { get { return m_anchorMin; } set { if (m_anchorMin != value) { m_anchorMin = value; Changed(); } } }
        public Vector2 anchorMax { get { return m_anchorMax; } set { if (m_anchorMax != value) { m_anchorMax = value; Changed(); } } }
        public Vector2 sizeDelta { get { return m_sizeDelta; } set { if (m_sizeDelta != value) { m_sizeDelta = value; Changed(); } } }
        public Vector2 pivot { get { return m_pivot; } set { if (m_pivot != value) { m_pivot = value; Changed(); } } }
        public Vector2 anchoredPosition { get { return m_anchoredPosition; } set { m_anchoredPosition = value; } }
        public Vector3 anchoredPosition3D
        {
            get { return new Vector3(m_anchoredPosition.x, m_anchoredPosition.y, m_localPosition.z); }
            set { m_anchoredPosition = value; m_localPosition.z = value.z; }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int i = (int)axis;
            Vector2 sd = m_sizeDelta;
            sd[i] = size - ParentSize[i] * (m_anchorMax[i] - m_anchorMin[i]);
            sizeDelta = sd;
        }

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            int i = edge == Edge.Top || edge == Edge.Bottom ? 1 : 0;
            bool end = edge == Edge.Top || edge == Edge.Right;
            Vector2 amin = m_anchorMin, amax = m_anchorMax, sd = m_sizeDelta, ap = m_anchoredPosition;
            amin[i] = amax[i] = end ? 1f : 0f;
            sd[i] = size;
            ap[i] = end ? -inset - size * (1f - m_pivot[i]) : inset + size * m_pivot[i];
            m_anchorMin = amin; m_anchorMax = amax; m_anchoredPosition = ap;
            m_sizeDelta = sd;
            Changed();
        }

        public void GetLocalCorners(Vector3[] corners)
        {
            Rect r = rect;
            corners[0] = new Vector3(r.xMin, r.yMin, 0f);
            corners[1] = new Vector3(r.xMin, r.yMax, 0f);
            corners[2] = new Vector3(r.xMax, r.yMax, 0f);
            corners[3] = new Vector3(r.xMax, r.yMin, 0f);
        }

        // The engine tells the components of a resized rect, and of the children stretched with it.
        void Changed()
        {
            if (m_gameObject == null) return;
            Engine.Notify(m_gameObject, "OnRectTransformDimensionsChange");
            foreach (var c in m_children.ToArray())
            {
                if (c is RectTransform rt && (rt.m_anchorMin.x != rt.m_anchorMax.x || rt.m_anchorMin.y != rt.m_anchorMax.y)) rt.Changed();
            }
        }
    }
}
