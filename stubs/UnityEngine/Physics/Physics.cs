// Stand-in for UnityEngine's Physics: gravity, OverlapSphereNonAlloc, and the fixed step that moves 3D bodies, pushes spheres out of solid colliders and raises trigger messages.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        internal static readonly ContactPairs contacts = new ContactPairs();

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask)
        {
            var probe = new Shape3D(null, null, position, radius);
            int count = 0;
            foreach (Shape3D s in Shapes())
            {
                if (count >= results.Length) break;
                if (Geo.InMask(s.col, layerMask) && Shape3D.Distance(probe, s) <= 0f) results[count++] = s.col;
            }
            return count;
        }

        static List<Shape3D> Shapes()
        {
            var shapes = new List<Shape3D>();
            foreach (Collider c in Geo.SceneComponents<Collider>())
                if (c.enabled) shapes.Add(c.Shape(c.GetComponentInParent<Rigidbody>()));
            return shapes;
        }

        internal static void Step3D(float dt)
        {
            foreach (Rigidbody rb in Geo.SceneComponents<Rigidbody>())
            {
                if (!rb.isKinematic && rb.useGravity) rb.velocity += gravity * dt;
                if (rb.moving) { rb.position = rb.moveTarget; rb.moving = false; }
                else if (!rb.isKinematic && rb.velocity.sqrMagnitude > 0f) rb.position += rb.velocity * dt;
            }

            // push the spheres of dynamic bodies out of solid colliders; they do not bounce
            List<Shape3D> shapes = Shapes();
            for (int pass = 0; pass < 4; pass++)
                foreach (Shape3D s in shapes)
                {
                    if (s.rb == null || s.rb.isKinematic || s.col.isTrigger || !s.Pushable) continue;
                    foreach (Shape3D o in shapes)
                    {
                        if (o.col.isTrigger || ReferenceEquals(o.rb, s.rb) || !Shape3D.Contact(s, o, out Vector3 n, out float pen)) continue;
                        s.rb.position += n * pen;
                        foreach (Shape3D own in shapes) if (ReferenceEquals(own.rb, s.rb)) own.Move(n * pen);
                        float vn = Vector3.Dot(s.rb.velocity, n);
                        if (vn < 0f) s.rb.velocity -= n * vn;
                    }
                }

            // overlapping pairs with a trigger, one of them on a rigidbody, raise OnTriggerEnter/Exit
            for (int i = 0; i < shapes.Count; i++)
                for (int j = i + 1; j < shapes.Count; j++)
                {
                    Shape3D a = shapes[i], b = shapes[j];
                    if (ReferenceEquals(a.rb, b.rb) || !(a.col.isTrigger || b.col.isTrigger)) continue;
                    if (Shape3D.Distance(a, b) <= 0f) contacts.Touch(a.col, b.col, true);
                }
            // Only OnTriggerEnter and OnTriggerExit are raised here. Unity also sends
            // OnTriggerStay on every step, and OnCollision messages for solid contacts.
            contacts.Flush((a, b, t) => Raise(a, b, "OnTriggerEnter"), (a, b, t) => Raise(a, b, "OnTriggerExit"));
        }

        static void Raise(Component a, Component b, string message)
        {
            if (a == null || b == null) return;
            Geo.Send(a, a.GetComponentInParent<Rigidbody>(), message, b);
            Geo.Send(b, b.GetComponentInParent<Rigidbody>(), message, a);
        }
    }
}
