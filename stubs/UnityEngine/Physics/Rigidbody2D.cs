// Stand-in for UnityEngine.Rigidbody2D: a body moved by Physics2D.Simulate from its velocity, forces and gravity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }
    public enum ForceMode2D { Force = 0, Impulse = 1 }

    public sealed class Rigidbody2D : Component
    {
        internal static readonly List<Rigidbody2D> s_all = new List<Rigidbody2D>();

        RigidbodyType2D m_bodyType;
        bool m_simulated = true;
        float m_mass = 1f;
        float m_gravityScale = 1f;
        float m_drag;
        float m_angularDrag = 0.05f;
        Vector2 m_velocity;
        float m_angularVelocity;
        [NonSerialized] internal Vector2 m_force;
        [NonSerialized] internal float m_torque;

        public Rigidbody2D() { s_all.Add(this); }

        public RigidbodyType2D bodyType
        {
            get { return m_bodyType; }
            set
            {
                m_bodyType = value;
                m_force = Vector2.zero;
                m_torque = 0f;
                if (value == RigidbodyType2D.Static) { m_velocity = Vector2.zero; m_angularVelocity = 0f; }
            }
        }
        public bool isKinematic
        {
            get { return m_bodyType == RigidbodyType2D.Kinematic; }
            set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }
        public bool simulated { get { return m_simulated; } set { m_simulated = value; } }
        public Vector2 velocity { get { return m_velocity; } set { m_velocity = value; } }
        // Degrees per second.
        public float angularVelocity { get { return m_angularVelocity; } set { m_angularVelocity = value; } }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (m_bodyType != RigidbodyType2D.Dynamic) return;
            if (mode == ForceMode2D.Impulse) m_velocity += force / m_mass;
            else m_force += force;
        }

        public void AddRelativeForce(Vector2 relativeForce, ForceMode2D mode = ForceMode2D.Force)
        {
            AddForce(transform.rotation * (Vector3)relativeForce, mode);
        }

        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            if (m_bodyType != RigidbodyType2D.Dynamic) return;
            if (mode == ForceMode2D.Impulse) { float i = Inertia(); if (i > 0f) m_angularVelocity += torque / i * Mathf.Rad2Deg; }
            else m_torque += torque;
        }

        internal bool Live { get { return !m_destroyed && m_gameObject != null && !m_gameObject.m_asset; } }

        // Rotational inertia from the colliders on the body: a disc for a circle, a plate for the other shapes.
        internal float Inertia()
        {
            // Only the first collider found on the body counts, with no term for its distance from
            // the body's centre. A box or edge uses its world bounding box, so a rotated box gets
            // more inertia. Unity combines every shape of the body.
            foreach (var c in GetComponentsInChildren<Collider2D>())
            {
                if (c.attachedRigidbody != this) continue;
                c.Refresh();
                if (c.m_points == null) return 0.5f * m_mass * c.m_radius * c.m_radius;
                Vector2 s = c.m_max - c.m_min;
                return m_mass * s.sqrMagnitude / 12f;
            }
            return 0f;
        }

        // One fixed step: forces and gravity into the velocity, then the move (swept against solids for a dynamic circle).
        internal void Step(float dt)
        {
            if (m_bodyType == RigidbodyType2D.Dynamic)
            {
                m_velocity += (Physics2D.gravity * m_gravityScale + m_force / m_mass) * dt;
                m_velocity *= 1f / (1f + dt * m_drag);
                if (m_torque != 0f) { float i = Inertia(); if (i > 0f) m_angularVelocity += m_torque / i * Mathf.Rad2Deg * dt; }
                m_angularVelocity *= 1f / (1f + dt * m_angularDrag);
            }
            m_force = Vector2.zero;
            m_torque = 0f;
            Vector2 move = m_velocity * dt;
            if (m_bodyType == RigidbodyType2D.Dynamic) move = Physics2D.Sweep(this, move, ref m_velocity, dt);
            var t = transform;
            if (move.sqrMagnitude > 0f) t.position += (Vector3)move;
            if (m_angularVelocity != 0f) t.rotation = Quaternion.AngleAxis(m_angularVelocity * dt, Vector3.forward) * t.rotation;
        }
    }
}
