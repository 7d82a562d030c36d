// Stands in for Dest.Math's Rand: a seeded random number generator.
using System;
using UnityEngine;

namespace Dest.Math
{
    public class Rand
    {
        static Rand s_instance;
        readonly System.Random m_random;

        public Rand(int seed)
        {
            m_random = new System.Random(seed);
        }

        public static Rand Instance
        {
            get { return s_instance ?? (s_instance = new Rand(Environment.TickCount)); }
        }

        internal int NextInt(int min, int max)
        {
            return m_random.Next(min, max);
        }

        public float NextFloat(float min, float max)
        {
            return min + (float)m_random.NextDouble() * (max - min);
        }

        // A point spread evenly over the disc of the given radius around the origin.
        public Vector2 InCircle(float radius)
        {
            double angle = m_random.NextDouble() * 2 * System.Math.PI;
            float r = radius * (float)System.Math.Sqrt(m_random.NextDouble());
            return new Vector2(r * (float)System.Math.Cos(angle), r * (float)System.Math.Sin(angle));
        }
    }
}
