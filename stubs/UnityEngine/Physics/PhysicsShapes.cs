// Stand-in physics internals (no Unity type): world-space collider shapes, contact, overlap and sweep maths, contact pairs.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    // A 2D shape: a core (one point, a segment, a polyline, or a closed polygon) grown by a radius.
    internal sealed class Shape2D
    {
        public readonly Collider2D col;
        public readonly Rigidbody2D rb;
        public readonly Vector2[] pts;
        public readonly bool closed;
        public readonly float radius;
        public Vector2 min, max;

        public Shape2D(Collider2D col, Rigidbody2D rb, Vector2[] pts, bool closed, float radius)
        {
            this.col = col; this.rb = rb; this.pts = pts; this.closed = closed && pts.Length >= 3; this.radius = radius;
            min = max = pts[0];
            foreach (Vector2 p in pts)
            {
                min = new Vector2(MathF.Min(min.x, p.x), MathF.Min(min.y, p.y));
                max = new Vector2(MathF.Max(max.x, p.x), MathF.Max(max.y, p.y));
            }
            min = new Vector2(min.x - radius, min.y - radius);
            max = new Vector2(max.x + radius, max.y + radius);
        }

        // a core point or segment (circle, capsule) is what a dynamic body pushes out of other shapes
        public bool Pushable => pts.Length <= 2 && !closed;
        public int EdgeCount => pts.Length == 1 ? 1 : closed ? pts.Length : pts.Length - 1;
        public Vector2 A(int i) => pts[i];
        public Vector2 B(int i) => pts[(i + 1) % pts.Length];

        public void Move(Vector2 d)
        {
            for (int i = 0; i < pts.Length; i++) pts[i] += d;
            min += d; max += d;
        }

        public bool Near(Vector2 lo, Vector2 hi, float skin) =>
            lo.x <= max.x + skin && hi.x >= min.x - skin && lo.y <= max.y + skin && hi.y >= min.y - skin;

        public bool Inside(Vector2 p)
        {
            if (!closed) return false;
            bool inside = false;
            for (int i = 0, j = pts.Length - 1; i < pts.Length; j = i++)
            {
                Vector2 a = pts[i], b = pts[j];
                if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x) inside = !inside;
            }
            return inside;
        }

        // distance from p to the core (its outline for a polygon), and the nearest core point
        public float Closest(Vector2 p, out Vector2 cp)
        {
            float best = float.MaxValue; cp = pts[0];
            for (int i = 0; i < EdgeCount; i++)
            {
                float d = Geo.SegSeg(p, p, A(i), B(i), out _, out Vector3 c);
                if (d < best) { best = d; cp = c; }
            }
            return MathF.Sqrt(best);
        }

        // signed distance from p to the surface (negative inside); n is the outward surface normal
        public float Signed(Vector2 p, out Vector2 surface, out Vector2 n)
        {
            float d = Closest(p, out Vector2 cp);
            bool inside = Inside(p);
            n = d > 1e-6f ? (inside ? cp - p : p - cp) * (1f / d) : new Vector2(0f, 1f);
            surface = cp + n * radius;
            return (inside ? -d : d) - radius;
        }

        public static bool Overlap(Shape2D s, Shape2D o, float skin)
        {
            if (!s.Near(o.min, o.max, skin)) return false;
            float rr = s.radius + o.radius + skin;
            rr *= rr;
            for (int i = 0; i < s.EdgeCount; i++)
                for (int j = 0; j < o.EdgeCount; j++)
                    if (Geo.SegSeg(s.A(i), s.B(i), o.A(j), o.B(j), out _, out _) <= rr) return true;
            return o.Inside(s.pts[0]) || s.Inside(o.pts[0]);
        }

        // how far (pen) and which way (n) the pushable shape b must move to leave o
        public static bool Contact(Shape2D b, Shape2D o, out Vector2 n, out float pen)
        {
            Vector2 a0 = b.pts[0], a1 = b.pts[b.pts.Length - 1], mid = (a0 + a1) * 0.5f;
            float rr = b.radius + o.radius;
            n = default; pen = 0f;
            if (!b.Near(o.min, o.max, 0f)) return false;
            if (o.closed)
            {
                float deepest = -1f;
                foreach (Vector2 p in new[] { a0, a1, mid })
                {
                    if (!o.Inside(p)) continue;
                    float d = o.Closest(p, out Vector2 cp);
                    if (d > deepest) { deepest = d; n = d > 1e-6f ? (cp - p) * (1f / d) : new Vector2(0f, 1f); }
                }
                if (deepest >= 0f) { pen = deepest + rr; return true; }
            }
            float best = float.MaxValue; int edge = 0; Vector2 pb = a0, po = a0;
            for (int i = 0; i < o.EdgeCount; i++)
            {
                float d = Geo.SegSeg(a0, a1, o.A(i), o.B(i), out Vector3 c1, out Vector3 c2);
                if (d < best) { best = d; edge = i; pb = c1; po = c2; }
            }
            best = MathF.Sqrt(best);
            if (best >= rr) return false;
            if (best > 1e-6f) { n = (pb - po) * (1f / best); pen = rr - best; return true; }
            // the core touches or crosses an edge: push off that edge's line, to the side of the middle
            Vector2 e = o.B(edge) - o.A(edge);
            n = e.sqrMagnitude > 1e-12f ? new Vector2(-e.y, e.x).normalized : new Vector2(0f, 1f);
            if (Vector2.Dot(mid - o.A(edge), n) < 0f) n = n * -1f;
            pen = rr + MathF.Max(0f, MathF.Max(-Vector2.Dot(a0 - o.A(edge), n), -Vector2.Dot(a1 - o.A(edge), n)));
            return true;
        }

        // a circle swept from origin along dir (unit): the travel at first touch, by conservative advancement
        public bool Cast(Vector2 origin, float r, Vector2 dir, float distance, out float t, out Vector2 point, out Vector2 n)
        {
            t = 0f;
            for (int i = 0; i < 100; i++)
            {
                float gap = Signed(origin + dir * t, out point, out n) - r;
                if (gap <= 1e-4f) return true;
                t += gap;
                if (t > distance) break;
            }
            point = n = default;
            return false;
        }
    }

    // A 3D convex shape: a core (point, segment or solid box) grown by a radius.
    internal sealed class Shape3D
    {
        public readonly Collider col;
        public readonly Rigidbody rb;
        public Vector3 c, a, b;          // centre; segment ends for a capsule
        public readonly Vector3[] axes;  // box half-extent vectors, or null
        public readonly bool segment;
        public readonly float radius;

        public Shape3D(Collider col, Rigidbody rb, Vector3 c, float radius, Vector3[] axes = null, bool segment = false, Vector3 a = default, Vector3 b = default)
        {
            this.col = col; this.rb = rb; this.c = c; this.radius = radius; this.axes = axes; this.segment = segment; this.a = a; this.b = b;
        }

        public bool Pushable => axes == null && !segment;

        public void Move(Vector3 d) { c += d; a += d; b += d; }

        // nearest point of the core to p (p itself inside a box)
        public Vector3 Project(Vector3 p)
        {
            if (segment) { Geo.SegSeg(p, p, a, b, out _, out Vector3 q); return q; }
            if (axes == null) return c;
            Vector3 d = p - c, r = c;
            foreach (Vector3 ax in axes)
            {
                float h = ax.magnitude;
                if (h < 1e-9f) continue;
                Vector3 e = ax / h;
                r += e * Math.Clamp(Vector3.Dot(d, e), -h, h);
            }
            return r;
        }

        public static float Distance(Shape3D s, Shape3D o)
        {
            Vector3 x = s.c, y = x;
            for (int i = 0; i < 32; i++) { y = o.Project(x); x = s.Project(y); }
            return (x - o.Project(x)).magnitude - s.radius - o.radius;
        }

        // how far (pen) and which way (n) the sphere b must move to leave o
        public static bool Contact(Shape3D b, Shape3D o, out Vector3 n, out float pen)
        {
            Vector3 p = b.c, cp = o.Project(p);
            float d = (p - cp).magnitude, rr = b.radius + o.radius;
            n = Vector3.up; pen = 0f;
            if (d > 1e-6f) { n = (p - cp) / d; pen = rr - d; return pen > 0f; }
            if (o.axes != null)
            {
                float least = float.MaxValue;
                foreach (Vector3 ax in o.axes)
                {
                    float h = ax.magnitude;
                    if (h < 1e-9f) continue;
                    Vector3 e = ax / h;
                    float along = Vector3.Dot(p - o.c, e), depth = h - MathF.Abs(along);
                    if (depth < least) { least = depth; n = along < 0f ? -e : e; }
                }
                pen = least + rr;
            }
            else pen = rr;
            return true;
        }
    }

    internal static class Geo
    {
        // closest points of segments p1-q1 and p2-q2 (Ericson); returns the squared distance
        public static float SegSeg(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2, out Vector3 c1, out Vector3 c2)
        {
            Vector3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
            float a = Vector3.Dot(d1, d1), e = Vector3.Dot(d2, d2), f = Vector3.Dot(d2, r), s, t;
            if (a <= 1e-12f && e <= 1e-12f) { s = t = 0f; }
            else if (a <= 1e-12f) { s = 0f; t = Math.Clamp(f / e, 0f, 1f); }
            else
            {
                float c = Vector3.Dot(d1, r);
                if (e <= 1e-12f) { t = 0f; s = Math.Clamp(-c / a, 0f, 1f); }
                else
                {
                    float bb = Vector3.Dot(d1, d2), denom = a * e - bb * bb;
                    s = denom > 1e-12f ? Math.Clamp((bb * f - c * e) / denom, 0f, 1f) : 0f;
                    t = (bb * s + f) / e;
                    if (t < 0f) { t = 0f; s = Math.Clamp(-c / a, 0f, 1f); }
                    else if (t > 1f) { t = 1f; s = Math.Clamp((bb - c) / a, 0f, 1f); }
                }
            }
            c1 = p1 + d1 * s; c2 = p2 + d2 * t;
            return (c1 - c2).sqrMagnitude;
        }

        public static float Scale(Transform t, Vector3 axis) => t.TransformVector(axis).magnitude;

        public static bool InMask(Component c, int mask) => (mask & (1 << c.gameObject.layer)) != 0;

        // the components of type T on active scene objects
        public static List<T> SceneComponents<T>() where T : Component
        {
            var list = new List<T>();
            foreach (GameObject go in EngineHost.SceneObjects)
                if (go.transform.parent == null && go.activeInHierarchy) list.AddRange(go.GetComponentsInChildren<T>(false));
            return list;
        }

        // a physics message goes to the collider's object and, if another, to its rigidbody's object
        public static void Send(Component col, Component rb, string message, object arg)
        {
            if (col == null) return;
            GameObject go = col.gameObject;
            if (go.activeInHierarchy) go.SendMessage(message, arg);
            if (rb != null && !ReferenceEquals(rb.gameObject, go) && rb.gameObject.activeInHierarchy) rb.gameObject.SendMessage(message, arg);
        }
    }

    // Contact pairs kept between steps, so Enter and Exit are raised once per change.
    internal sealed class ContactPairs
    {
        internal readonly struct Pair : IEquatable<Pair>
        {
            public readonly Component a, b;
            public Pair(Component a, Component b) { this.a = a; this.b = b; }
            public bool Equals(Pair o) => (ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b)) || (ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a));
            public override bool Equals(object o) => o is Pair p && Equals(p);
            public override int GetHashCode() => RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b);
        }

        Dictionary<Pair, bool> previous = new Dictionary<Pair, bool>(), current = new Dictionary<Pair, bool>();

        public void Touch(Component a, Component b, bool trigger) => current[new Pair(a, b)] = trigger;

        // raises enter(a, b, trigger) for new pairs and exit(a, b, trigger) for ended ones
        public void Flush(Action<Component, Component, bool> enter, Action<Component, Component, bool> exit)
        {
            var now = current; var before = previous;
            previous = now; current = new Dictionary<Pair, bool>();
            foreach (var kv in now) if (!before.ContainsKey(kv.Key)) enter(kv.Key.a, kv.Key.b, kv.Value);
            foreach (var kv in before) if (!now.ContainsKey(kv.Key)) exit(kv.Key.a, kv.Key.b, kv.Value);
        }

        public void Clear() { previous.Clear(); current.Clear(); }
    }
}
