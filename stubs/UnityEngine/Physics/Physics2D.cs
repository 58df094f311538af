// Stand-in for UnityEngine's Physics2D: gravity, OverlapCircle, CircleCastNonAlloc, and the fixed step that moves 2D bodies, resolves contacts and raises trigger/collision messages.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Physics2D
    {
        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

        // below this closing speed a contact does not bounce (Unity's bounceThreshold)
        const float BounceThreshold = 1f;
        // solid shapes this close still count as touching, so a resting contact stays entered
        const float ContactSkin = 0.01f;
        static readonly ContactPairs contacts = new ContactPairs();

#pragma warning disable CA2255 // the contract registers engine parts from a module initializer
        [ModuleInitializer]
        internal static void Register()
        {
            EngineHost.FixedStep += Step2D;
            EngineHost.FixedStep += Physics.Step3D;
            EngineHost.ResetAll += () =>
            {
                gravity = new Vector2(0f, -9.81f);
                Physics.gravity = new Vector3(0f, -9.81f, 0f);
                contacts.Clear();
                Physics.contacts.Clear();
            };
        }
#pragma warning restore CA2255

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            var probe = new Shape2D(null, null, new[] { point }, false, radius);
            foreach (Shape2D s in Shapes())
                if (Geo.InMask(s.col, layerMask) && Shape2D.Overlap(probe, s, 0f)) return s.col;
            return null;
        }

        public static int CircleCastNonAlloc(Vector2 origin, float radius, Vector2 direction, RaycastHit2D[] results, float distance, int layerMask)
        {
            var hits = new List<RaycastHit2D>();
            Vector2 dir = direction.normalized, end = origin + dir * distance;
            Vector2 lo = new Vector2(MathF.Min(origin.x, end.x) - radius, MathF.Min(origin.y, end.y) - radius);
            Vector2 hi = new Vector2(MathF.Max(origin.x, end.x) + radius, MathF.Max(origin.y, end.y) + radius);
            foreach (Shape2D s in Shapes())
            {
                if (!Geo.InMask(s.col, layerMask) || !s.Near(lo, hi, 0f)) continue;
                if (!s.Cast(origin, radius, dir, distance, out float t, out Vector2 point, out Vector2 n)) continue;
                int known = hits.FindIndex(h => ReferenceEquals(h.collider, s.col));
                if (known >= 0 && hits[known].distance <= t) continue;
                // Only collider, point, normal and distance are filled in. Unity's hit also
                // reports fraction and centroid, which this stub does not set.
                var hit = new RaycastHit2D { collider = s.col, point = point, normal = n, distance = t };
                if (known >= 0) hits[known] = hit; else hits.Add(hit);
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            int count = Math.Min(hits.Count, results.Length);
            for (int i = 0; i < count; i++) results[i] = hits[i];
            return count;
        }

        // enabled colliders on active objects, leaving out those of bodies that are not simulated
        static List<Shape2D> Shapes()
        {
            var shapes = new List<Shape2D>();
            foreach (Collider2D c in Geo.SceneComponents<Collider2D>())
            {
                if (!c.enabled) continue;
                Rigidbody2D rb = c.GetComponentInParent<Rigidbody2D>();
                if (rb != null && !rb.simulated) continue;
                c.AddShapes(shapes, rb);
            }
            return shapes;
        }

        internal static void Step2D(float dt)
        {
            // move the bodies
            foreach (Rigidbody2D rb in Geo.SceneComponents<Rigidbody2D>())
            {
                if (rb.simulated && rb.bodyType != RigidbodyType2D.Static) Integrate(rb, dt);
                rb.force = Vector2.zero; rb.torque = 0f;
            }

            List<Shape2D> shapes = Shapes();
            var byBody = new Dictionary<Rigidbody2D, List<Shape2D>>(ReferenceEqualityComparer.Instance);
            foreach (Shape2D s in shapes)
            {
                if (s.rb == null) continue;
                if (!byBody.TryGetValue(s.rb, out var own)) byBody[s.rb] = own = new List<Shape2D>();
                own.Add(s);
            }

            // push the circles and capsules of dynamic bodies out of solid shapes near them
            var pushes = new List<(Shape2D s, List<Shape2D> near)>();
            for (int i = 0; i < shapes.Count; i++)
            {
                Shape2D s = shapes[i];
                if (s.rb == null || !s.rb.Dynamic || s.rb.asleep || s.col.isTrigger || !s.Pushable) continue;
                var near = new List<Shape2D>();
                for (int j = 0; j < shapes.Count; j++)
                {
                    Shape2D o = shapes[j];
                    if (o.col.isTrigger || ReferenceEquals(o.rb, s.rb) || !s.Near(o.min, o.max, s.radius)) continue;
                    // a pair of pushable dynamic shapes is handled once, from the first of the two
                    if (Moves(o) && o.Pushable && j < i) continue;
                    near.Add(o);
                }
                if (near.Count > 0) pushes.Add((s, near));
            }
            for (int pass = 0; pass < 4; pass++)
                foreach (var (s, near) in pushes)
                    foreach (Shape2D o in near)
                        if (Shape2D.Contact(s, o, out Vector2 n, out float pen)) Resolve(s, o, Moves(o), n, pen, pass == 0, byBody);

            // overlapping pairs, one of them on a rigidbody, raise Enter/Exit
            for (int i = 0; i < shapes.Count; i++)
            {
                Shape2D a = shapes[i];
                if (a.rb == null) continue;
                for (int j = 0; j < shapes.Count; j++)
                {
                    Shape2D b = shapes[j];
                    if ((b.rb != null && j <= i) || ReferenceEquals(a.rb, b.rb) || !a.Near(b.min, b.max, ContactSkin)) continue;
                    bool trigger = a.col.isTrigger || b.col.isTrigger;
                    if (!trigger && !(a.rb.Dynamic || (b.rb != null && b.rb.Dynamic))) continue;
                    if (!ReferenceEquals(a.col, b.col) && Shape2D.Overlap(a, b, trigger ? 0f : ContactSkin)) contacts.Touch(a.col, b.col, trigger);
                }
            }
            contacts.Flush(Enter, Exit);
        }

        static bool Moves(Shape2D o) => o.rb != null && o.rb.Dynamic && !o.rb.asleep;

        static void Integrate(Rigidbody2D rb, float dt)
        {
            if (rb.asleep) return;
            Vector2 v = rb.velocity;
            float w = rb.angularVelocity;
            if (rb.Dynamic)
            {
                v += (gravity * rb.gravityScale + rb.force * (1f / rb.mass)) * dt;
                v = v * (1f / (1f + rb.drag * dt));
                if (rb.torque != 0f) w += rb.torque / Inertia(rb) * Mathf.Rad2Deg * dt;
                w *= 1f / (1f + rb.angularDrag * dt);
                rb.velocity = v; rb.angularVelocity = w;
            }
            if (rb.moving) { rb.position = rb.moveTarget; rb.moving = false; }
            else if (v.x != 0f || v.y != 0f) rb.position += v * dt;
            if (w != 0f) rb.rotation += w * dt;
        }

        // a disc's inertia, from the body's circle collider (radius 0.5 without one)
        static float Inertia(Rigidbody2D rb)
        {
            // Inertia comes only from a CircleCollider2D treated as a disc. Unity derives it from
            // the mass and the shapes of all the body's colliders.
            CircleCollider2D c = rb.gameObject.GetComponentInChildren<CircleCollider2D>();
            float r = c != null ? c.radius * c.ScaleX : 0.5f;
            return MathF.Max(0.5f * rb.mass * r * r, 1e-4f);
        }

        static void Resolve(Shape2D s, Shape2D o, bool otherMoves, Vector2 n, float pen, bool impulse, Dictionary<Rigidbody2D, List<Shape2D>> byBody)
        {
            Rigidbody2D a = s.rb, b = o.rb;
            float ia = 1f / a.mass, ib = otherMoves ? 1f / b.mass : 0f, share = ia / (ia + ib);
            Shift(a, n * (pen * share), byBody);
            if (otherMoves) Shift(b, n * (-pen * (1f - share)), byBody);
            if (!impulse) return;

            Vector2 vb = b != null && b.bodyType != RigidbodyType2D.Static ? b.velocity : Vector2.zero;
            Vector2 rel = a.velocity - vb;
            float vn = Vector2.Dot(rel, n);
            if (vn >= 0f) return;
            float e = -vn > BounceThreshold ? MathF.Max(s.col.Bounciness, o.col.Bounciness) : 0f;
            float j = -(1f + e) * vn / (ia + ib);
            // Coulomb friction on the sliding speed, at most mu times the normal impulse
            Vector2 tangent = new Vector2(-n.y, n.x);
            float vt = Vector2.Dot(rel, tangent), mu = MathF.Sqrt(s.col.Friction * o.col.Friction);
            float jt = Math.Clamp(-vt / (ia + ib), -mu * j, mu * j);
            Vector2 impulseVec = n * j + tangent * jt;
            a.velocity += impulseVec * ia;
            if (otherMoves) b.velocity += impulseVec * -ib;
        }

        static void Shift(Rigidbody2D rb, Vector2 d, Dictionary<Rigidbody2D, List<Shape2D>> byBody)
        {
            rb.position += d;
            foreach (Shape2D s in byBody[rb]) s.Move(d);
        }

        static void Enter(Component a, Component b, bool trigger) => Raise((Collider2D)a, (Collider2D)b, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger);
        /// <summary>
        /// Solid contacts that end raise nothing here, while Unity sends OnCollisionExit2D.
        /// OnTriggerStay2D and OnCollisionStay2D are never raised.
        /// </summary>
        static void Exit(Component a, Component b, bool trigger) { if (trigger) Raise((Collider2D)a, (Collider2D)b, "OnTriggerExit2D", true); }

        static void Raise(Collider2D a, Collider2D b, string message, bool trigger)
        {
            if (a == null || b == null) return;
            Rigidbody2D ra = a.GetComponentInParent<Rigidbody2D>(), rb = b.GetComponentInParent<Rigidbody2D>();
            // The Collision2D gets only collider, otherCollider and rigidbody. Unity also gives it
            // contact points and a relative velocity, which are not set here.
            Geo.Send(a, ra, message, trigger ? b : new Collision2D { collider = b, otherCollider = a, rigidbody = rb });
            Geo.Send(b, rb, message, trigger ? a : new Collision2D { collider = a, otherCollider = b, rigidbody = ra });
        }
    }
}
