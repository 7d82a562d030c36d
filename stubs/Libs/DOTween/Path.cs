// Stands in for DOTween's Path: the curve a DOPath tween follows, walked at constant speed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Plugins.Core.PathCore
{
    public class Path
    {
        readonly List<Vector3> m_samples = new List<Vector3>();
        readonly List<float> m_distances = new List<float>();

        public float length;

        // The path runs from the start position through the waypoints, sampled resolution times per segment.
        internal Path(PathType type, Vector3 start, Vector3[] waypoints, int resolution)
        {
            var points = new List<Vector3> { start };
            points.AddRange(waypoints);
            int steps = type == PathType.CatmullRom ? Math.Max(1, resolution) : 1;
            m_samples.Add(start);
            m_distances.Add(0f);
            for (int i = 0; i < points.Count - 1; i++)
            {
                Vector3 a = points[Math.Max(i - 1, 0)];
                Vector3 b = points[i];
                Vector3 c = points[i + 1];
                Vector3 d = points[Math.Min(i + 2, points.Count - 1)];
                for (int s = 1; s <= steps; s++)
                {
                    float t = (float)s / steps;
                    Vector3 p = type == PathType.CatmullRom ? CatmullRom(a, b, c, d, t) : c;
                    length += (p - m_samples[m_samples.Count - 1]).magnitude;
                    m_samples.Add(p);
                    m_distances.Add(length);
                }
            }
        }

        static Vector3 CatmullRom(Vector3 a, Vector3 b, Vector3 c, Vector3 d, float t)
        {
            float t2 = t * t, t3 = t2 * t;
            return 0.5f * (2f * b + (c - a) * t + (2f * a - 5f * b + 4f * c - d) * t2 + (3f * b - a - 3f * c + d) * t3);
        }

        // Point at a fraction of the path's length.
        internal Vector3 GetPoint(float percentage)
        {
            float distance = Math.Min(Math.Max(percentage, 0f), 1f) * length;
            for (int i = 1; i < m_samples.Count; i++)
            {
                if (m_distances[i] >= distance)
                {
                    float span = m_distances[i] - m_distances[i - 1];
                    float t = span > 0f ? (distance - m_distances[i - 1]) / span : 1f;
                    return m_samples[i - 1] + (m_samples[i] - m_samples[i - 1]) * t;
                }
            }
            return m_samples[m_samples.Count - 1];
        }
    }
}
