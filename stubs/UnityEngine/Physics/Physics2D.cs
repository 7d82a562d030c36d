// Stand-in for UnityEngine.Physics2D: the fixed-step simulation, contact messages and the shape queries.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;
        const float k_contactSlop = 0.01f;

        static readonly int[] s_ignoreMasks = new int[32];
        static readonly List<Collider2D> s_live = new List<Collider2D>();
        // Pairs touching at the last step, true for a trigger pair.
        static Dictionary<(Collider2D, Collider2D), bool> s_contacts = new Dictionary<(Collider2D, Collider2D), bool>();
        static readonly HashSet<(Collider2D, Collider2D)> s_touched = new HashSet<(Collider2D, Collider2D)>();

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);
        public static bool autoSimulation { get; set; } = true;
        public static bool queriesHitTriggers { get; set; } = true;

        // A clean world for tests (Engine.Reset): default settings, no contacts.
        internal static void Reset()
        {
            gravity = new Vector2(0f, -9.81f);
            autoSimulation = queriesHitTriggers = true;
            Array.Clear(s_ignoreMasks, 0, s_ignoreMasks.Length);
            s_contacts.Clear();
            s_touched.Clear();
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) { s_ignoreMasks[layer1] |= 1 << layer2; s_ignoreMasks[layer2] |= 1 << layer1; }
            else { s_ignoreMasks[layer1] &= ~(1 << layer2); s_ignoreMasks[layer2] &= ~(1 << layer1); }
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return (s_ignoreMasks[layer1] & (1 << layer2)) != 0; }

        static bool Ignored(Collider2D a, Collider2D b) { return GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer); }

        public static bool Simulate(float step)
        {
            Gather();
            Rigidbody2D.s_all.RemoveAll(b => b.m_destroyed);
            foreach (var body in Rigidbody2D.s_all.ToArray())
            {
                if (!body.Live) continue;
                if (!body.gameObject.activeInHierarchy) { body.velocity = Vector2.zero; body.angularVelocity = 0f; continue; }
                if (!body.simulated || body.bodyType == RigidbodyType2D.Static) continue;
                body.Step(step);
                foreach (var c in s_live) if (c.m_body == body) c.Refresh();
            }
            UpdateContacts();
            return true;
        }

        // The colliders in the world this step, with their world shapes and bodies; those of unsimulated bodies are left out.
        static void Gather()
        {
            Collider2D.s_all.RemoveAll(c => c.m_destroyed);
            s_live.Clear();
            foreach (var c in Collider2D.s_all)
            {
                if (!c.Live) continue;
                c.m_body = c.attachedRigidbody;
                if (c.m_body != null && !c.m_body.simulated) continue;
                c.Refresh();
                s_live.Add(c);
            }
        }

        static bool Dynamic(Rigidbody2D b) { return b != null && b.bodyType == RigidbodyType2D.Dynamic; }

        // Moves a dynamic body's circle along `move`, stopping at solid colliders and bouncing off them; returns the move made.
        internal static Vector2 Sweep(Rigidbody2D body, Vector2 move, ref Vector2 velocity, float dt)
        {
            Collider2D circle = null;
            // Only a non-trigger circle on the body is swept. A dynamic body with only box or edge
            // colliders moves straight through everything in this stub, though UpdateContacts
            // still sends its collision messages. Unity resolves collisions for every shape.
            foreach (var c in s_live) if (c.m_body == body && !c.isTrigger && c.m_points == null) { circle = c; break; }
            if (circle == null) return move;
            Vector2 start = circle.m_center, p = start;
            float r = circle.m_radius, rest = dt;
            for (int iter = 0; iter < 4 && move.sqrMagnitude > 0f; iter++)
            {
                float len = move.magnitude;
                Vector2 d = move / len, point = default, normal = default;
                Collider2D hit = null;
                float best = len;
                Vector2 lo = Vector2.Min(p, p + move) - new Vector2(r, r), hi = Vector2.Max(p, p + move) + new Vector2(r, r);
                foreach (var s in s_live)
                {
                    // Colliders on other dynamic bodies are skipped, so two dynamic bodies pass
                    // through each other here. Unity pushes them apart.
                    if (s.m_body == body || s.isTrigger || Dynamic(s.m_body) || Ignored(circle, s)) continue;
                    if (s.m_min.x > hi.x || s.m_max.x < lo.x || s.m_min.y > hi.y || s.m_max.y < lo.y) continue;
                    if (Cast(s, p, r, d, best, true, out float t, out Vector2 q, out Vector2 n) && (hit == null || t < best))
                    {
                        hit = s; best = t; point = q; normal = n;
                    }
                }
                if (hit == null) { p += move; break; }
                s_touched.Add(Key(circle, hit));
                if (best > 0f) p += d * best;
                else p += normal * Mathf.Max(0f, r - Vector2.Dot(p - point, normal));
                float vn = Vector2.Dot(velocity, normal);
                if (vn < 0f)
                {
                    PhysicsMaterial2D ma = circle.sharedMaterial, mb = hit.sharedMaterial;
                    float e = Mathf.Max(ma != null ? ma.bounciness : 0f, mb != null ? mb.bounciness : 0f);
                    float f = Mathf.Sqrt((ma != null ? ma.friction : 0.4f) * (mb != null ? mb.friction : 0.4f));
                    Vector2 vt = velocity - normal * vn;
                    float vtLen = vt.magnitude;
                    // Friction here only shortens the tangential velocity and never changes
                    // angularVelocity. A circle sliding on a slope does not start to roll, as it
                    // would in Unity.
                    if (vtLen > 0f) vt *= Mathf.Max(0f, vtLen + f * (1f + e) * vn) / vtLen;
                    velocity = vt - normal * (vn * e);
                }
                rest *= (len - best) / len;
                move = velocity * rest;
                float into = Vector2.Dot(move, normal);
                if (into < 0f) move -= normal * into;
            }
            return p - start;
        }

        static (Collider2D, Collider2D) Key(Collider2D a, Collider2D b)
        {
            return a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
        }

        // Trigger and collision pairs of this step against the last one: Enter, Stay and Exit messages to both sides.
        static void UpdateContacts()
        {
            var now = new Dictionary<(Collider2D, Collider2D), bool>();
            for (int i = 0; i < s_live.Count; i++)
            {
                var a = s_live[i];
                for (int j = i + 1; j < s_live.Count; j++)
                {
                    var b = s_live[j];
                    if ((a.m_body == null && b.m_body == null) || a.m_body == b.m_body || Ignored(a, b)) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && !Dynamic(a.m_body) && !Dynamic(b.m_body)) continue;
                    float m = trigger ? 0f : k_contactSlop;
                    if (a.m_min.x > b.m_max.x + m || b.m_min.x > a.m_max.x + m || a.m_min.y > b.m_max.y + m || b.m_min.y > a.m_max.y + m) continue;
                    if (Overlap(a, b, m)) now[Key(a, b)] = trigger;
                }
            }
            foreach (var pair in s_touched) now[pair] = false;
            s_touched.Clear();
            foreach (var pair in now)
            {
                bool stay = s_contacts.ContainsKey(pair.Key);
                Notify(pair.Key, pair.Value, stay ? "Stay2D" : "Enter2D");
            }
            foreach (var pair in s_contacts) if (!now.ContainsKey(pair.Key)) Notify(pair.Key, pair.Value, "Exit2D");
            s_contacts = now;
        }

        static void Notify((Collider2D, Collider2D) pair, bool trigger, string phase)
        {
            var (a, b) = pair;
            // A collider switched off by an earlier message of this step gets no more Enter or Stay.
            if (phase != "Exit2D" && (!a.Live || !b.Live)) return;
            if (trigger)
            {
                Send(a, "OnTrigger" + phase, b);
                Send(b, "OnTrigger" + phase, a);
                return;
            }
            Vector2 va = a.m_body != null ? a.m_body.velocity : Vector2.zero, vb = b.m_body != null ? b.m_body.velocity : Vector2.zero;
            Send(a, "OnCollision" + phase, new Collision2D { collider = b, otherCollider = a, relativeVelocity = vb - va });
            Send(b, "OnCollision" + phase, new Collision2D { collider = a, otherCollider = b, relativeVelocity = va - vb });
        }

        // To the behaviours on the collider's object and on its body's object, enabled or not, as the engine does.
        static void Send(Collider2D self, string message, object arg)
        {
            if (self.m_destroyed || self.gameObject.m_destroyed) return;
            Deliver(self.gameObject, message, arg);
            if (self.m_body != null && !self.m_body.m_destroyed && self.m_body.gameObject != self.gameObject) Deliver(self.m_body.gameObject, message, arg);
        }

        static void Deliver(GameObject go, string message, object arg)
        {
            foreach (var c in go.m_components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.m_destroyed && mb.m_awoken) Engine.SendMessage(mb, message, arg);
            }
        }

        // Queries: every live collider on the mask, triggers only when queriesHitTriggers.
        static IEnumerable<Collider2D> Candidates(int layerMask)
        {
            Gather();
            foreach (var c in s_live.ToArray())
            {
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && (queriesHitTriggers || !c.isTrigger)) yield return c;
            }
        }

        public static int CircleCastNonAlloc(Vector2 origin, float radius, Vector2 direction, RaycastHit2D[] results,
            float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit2D>();
            Vector2 d = direction.normalized;
            foreach (var c in Candidates(layerMask))
            {
                if (!Cast(c, origin, radius, d, distance, false, out float t, out Vector2 q, out Vector2 n)) continue;
                hits.Add(new RaycastHit2D
                {
                    point = q, normal = n, centroid = origin + d * t, distance = t, collider = c,
                    fraction = float.IsInfinity(distance) || distance <= 0f ? 0f : t / distance,
                });
            }
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            int count = Math.Min(hits.Count, results.Length);
            for (int i = 0; i < count; i++) results[i] = hits[i];
            return count;
        }

        // ---- geometry on the world shapes ----

        static Vector2 OnSegment(Vector2 p, Vector2 a, Vector2 b)
        {
            Vector2 e = b - a;
            float l2 = e.sqrMagnitude;
            return l2 <= 0f ? a : a + e * Mathf.Clamp01(Vector2.Dot(p - a, e) / l2);
        }

        static int SegmentCount(Collider2D c) { return c.m_closed ? c.m_points.Length : c.m_points.Length - 1; }

        // Closest point of the shape's outline to p; inside when p lies within a circle or a closed polygon.
        internal static Vector2 Closest(Collider2D c, Vector2 p, out bool inside)
        {
            if (c.m_points == null)
            {
                Vector2 off = p - c.m_center;
                inside = off.sqrMagnitude < c.m_radius * c.m_radius;
                return c.m_center + off.normalized * c.m_radius;
            }
            var pts = c.m_points;
            Vector2 best = pts[0];
            float bestD = float.MaxValue;
            inside = false;
            for (int i = 0; i < SegmentCount(c); i++)
            {
                Vector2 a = pts[i], b = pts[(i + 1) % pts.Length], q = OnSegment(p, a, b);
                float dd = (p - q).sqrMagnitude;
                if (dd < bestD) { bestD = dd; best = q; }
                if (c.m_closed && (a.y > p.y) != (b.y > p.y) && p.x < a.x + (p.y - a.y) * (b.x - a.x) / (b.y - a.y)) inside = !inside;
            }
            return best;
        }

        static float Cross(Vector2 a, Vector2 b) { return a.x * b.y - a.y * b.x; }

        static bool SegmentsCross(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
        {
            float d1 = Cross(b - a, c - a), d2 = Cross(b - a, d - a), d3 = Cross(d - c, a - c), d4 = Cross(d - c, b - c);
            return d1 * d2 <= 0f && d3 * d4 <= 0f;
        }

        static bool Overlap(Collider2D a, Collider2D b, float margin)
        {
            if (a.m_points == null && b.m_points == null) return (a.m_center - b.m_center).magnitude <= a.m_radius + b.m_radius + margin;
            if (b.m_points == null) { var t = a; a = b; b = t; }
            if (a.m_points == null)
            {
                Vector2 q = Closest(b, a.m_center, out bool inside);
                return inside || (a.m_center - q).magnitude <= a.m_radius + margin;
            }
            for (int i = 0; i < SegmentCount(a); i++)
            {
                for (int j = 0; j < SegmentCount(b); j++)
                {
                    if (SegmentsCross(a.m_points[i], a.m_points[(i + 1) % a.m_points.Length], b.m_points[j], b.m_points[(j + 1) % b.m_points.Length])) return true;
                }
            }
            Closest(a, b.m_points[0], out bool bInA);
            Closest(b, a.m_points[0], out bool aInB);
            return bInA || aInB;
        }

        // A circle of radius r (0 for a ray) from p along unit d up to max: first contact with the shape. One already
        // touching at p gives t = 0 with the separating normal; `solid` skips those it is moving away from.
        static bool Cast(Collider2D c, Vector2 p, float r, Vector2 d, float max, bool solid, out float t, out Vector2 point, out Vector2 normal)
        {
            point = Closest(c, p, out bool inside);
            float dist = (p - point).magnitude;
            t = 0f;
            if (inside || dist <= r)
            {
                normal = inside ? point - p : p - point;
                normal = normal.sqrMagnitude > 1e-12f ? normal.normalized : -d;
                return !(solid && Vector2.Dot(d, normal) > -1e-4f);
            }
            t = float.MaxValue;
            normal = default;
            if (c.m_points == null)
            {
                if (SweepPoint(p, d, c.m_center, c.m_radius + r, ref t)) { normal = (p + d * t - c.m_center).normalized; point = c.m_center + normal * c.m_radius; }
                return t < float.MaxValue && t <= max;
            }
            var pts = c.m_points;
            for (int i = 0; i < SegmentCount(c); i++)
            {
                Vector2 a = pts[i], b = pts[(i + 1) % pts.Length], e = b - a;
                if (e.sqrMagnitude > 0f)
                {
                    Vector2 n = new Vector2(-e.y, e.x).normalized;
                    float side = Vector2.Dot(p - a, n);
                    if (side < 0f) { n = -n; side = -side; }
                    float dn = Vector2.Dot(d, n);
                    if (dn < 0f)
                    {
                        float s = (side - r) / -dn;
                        Vector2 h = p + d * s;
                        float u = Vector2.Dot(h - a, e) / e.sqrMagnitude;
                        if (s >= 0f && s < t && u >= 0f && u <= 1f) { t = s; normal = n; point = a + e * u; }
                    }
                }
                foreach (var corner in new[] { a, b })
                {
                    float before = t;
                    if (SweepPoint(p, d, corner, r, ref t) && t < before) { normal = (p + d * t - corner).normalized; point = corner; }
                }
            }
            return t < float.MaxValue && t <= max;
        }

        // Ray p + d t against the circle (centre, radius), p outside it: the smaller root when it beats t.
        static bool SweepPoint(Vector2 p, Vector2 d, Vector2 centre, float radius, ref float t)
        {
            Vector2 m = p - centre;
            float b = Vector2.Dot(m, d), disc = b * b - (m.sqrMagnitude - radius * radius);
            if (b > 0f || disc < 0f) return false;
            float s = -b - Mathf.Sqrt(disc);
            if (s < 0f || s >= t) return false;
            t = s;
            return true;
        }
    }
}
