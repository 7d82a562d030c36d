// Stand-in for UnityEngine.Collider2D and its circle, box and edge shapes, placed in world space by the transform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        internal static readonly List<Collider2D> s_all = new List<Collider2D>();

        bool m_isTrigger;
        Vector2 m_offset;
        PhysicsMaterial2D m_material;

        // World shape, refreshed by Refresh(): a circle (m_points null) or a polygon/polyline.
        [NonSerialized] internal Vector2 m_center;
        [NonSerialized] internal float m_radius;
        [NonSerialized] internal Vector2[] m_points;
        [NonSerialized] internal bool m_closed;
        [NonSerialized] internal Vector2 m_min, m_max;
        [NonSerialized] internal Rigidbody2D m_body;

        protected Collider2D() { s_all.Add(this); }

        public bool isTrigger { get { return m_isTrigger; } set { m_isTrigger = value; } }
        public Vector2 offset { get { return m_offset; } set { m_offset = value; } }
        public PhysicsMaterial2D sharedMaterial { get { return m_material; } set { m_material = value; } }
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        // In the world: not destroyed, not an asset, enabled and active.
        internal bool Live
        {
            get { return !m_destroyed && m_gameObject != null && !m_gameObject.m_asset && m_enabled && m_gameObject.activeInHierarchy; }
        }

        internal abstract void Refresh();

        internal void SetPoints(Vector2[] local, bool closed)
        {
            var t = transform;
            if (m_points == null || m_points.Length != local.Length) m_points = new Vector2[local.Length];
            m_min = new Vector2(float.MaxValue, float.MaxValue);
            m_max = -m_min;
            for (int i = 0; i < local.Length; i++)
            {
                Vector2 p = t.TransformPoint(local[i] + m_offset);
                m_points[i] = p;
                m_min = Vector2.Min(m_min, p);
                m_max = Vector2.Max(m_max, p);
            }
            m_closed = closed;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        /// <summary>
        /// Unity has a public CircleCollider2D.radius for this value. This stub has no such
        /// property, so every circle keeps 0.5 before the transform's scale is applied.
        /// </summary>
        float m_circleRadius = 0.5f;

        internal override void Refresh()
        {
            var t = transform;
            Vector3 s = t.lossyScale;
            m_points = null;
            m_center = t.TransformPoint(offset);
            m_radius = m_circleRadius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
            m_min = m_center - new Vector2(m_radius, m_radius);
            m_max = m_center + new Vector2(m_radius, m_radius);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        Vector2 m_size = Vector2.one;

        public Vector2 size { get { return m_size; } set { m_size = value; } }

        internal override void Refresh()
        {
            float x = m_size.x * 0.5f, y = m_size.y * 0.5f;
            SetPoints(new[] { new Vector2(-x, -y), new Vector2(x, -y), new Vector2(x, y), new Vector2(-x, y) }, true);
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        Vector2[] m_edgePoints = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };

        public Vector2[] points { get { return (Vector2[])m_edgePoints.Clone(); } set { m_edgePoints = (Vector2[])value.Clone(); } }

        internal override void Refresh() { SetPoints(m_edgePoints, false); }
    }
}
