// Stand-in for UnityEngine's Collider and its sphere, box and capsule colliders: world shapes for the Physics step and queries.
namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal abstract Shape3D Shape(Rigidbody rb);

        internal float Scale(Vector3 axis) => Geo.Scale(transform, axis);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override Shape3D Shape(Rigidbody rb) =>
            new Shape3D(this, rb, transform.TransformPoint(center), radius * System.MathF.Max(Scale(Vector3.right), System.MathF.Max(Scale(Vector3.up), Scale(Vector3.forward))));
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Shape3D Shape(Rigidbody rb) =>
            new Shape3D(this, rb, transform.TransformPoint(center), 0f, new[]
            {
                transform.TransformVector(new Vector3(size.x * 0.5f, 0f, 0f)),
                transform.TransformVector(new Vector3(0f, size.y * 0.5f, 0f)),
                transform.TransformVector(new Vector3(0f, 0f, size.z * 0.5f)),
            });
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        // 0 = x, 1 = y, 2 = z
        public int direction = 1;

        internal override Shape3D Shape(Rigidbody rb)
        {
            Vector3 axis = direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up;
            Vector3 side1 = direction == 0 ? Vector3.up : Vector3.right, side2 = direction == 2 ? Vector3.up : Vector3.forward;
            float r = radius * System.MathF.Max(Scale(side1), Scale(side2));
            float half = System.MathF.Max(0f, height * 0.5f * Scale(axis) - r);
            Vector3 c = transform.TransformPoint(center), along = transform.TransformVector(axis).normalized * half;
            return new Shape3D(this, rb, c, r, null, true, c + along, c - along);
        }
    }
}
