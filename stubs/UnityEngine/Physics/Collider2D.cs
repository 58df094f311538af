// Stand-in for UnityEngine's Collider2D and its circle, box, capsule and polygon colliders: world shapes for the Physics2D step and queries.
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public PhysicsMaterial2D sharedMaterial;
        public Vector2 offset;

        internal float Bounciness => sharedMaterial != null ? sharedMaterial.bounciness : 0f;
        internal float Friction => sharedMaterial != null ? sharedMaterial.friction : 0.4f;

        // its shapes in world space, from the transform's position, rotation and scale
        internal abstract void AddShapes(List<Shape2D> into, Rigidbody2D rb);

        internal Vector2 World(Vector2 local) => transform.TransformPoint(local + offset);
        internal float ScaleX => Geo.Scale(transform, Vector3.right);
        internal float ScaleY => Geo.Scale(transform, Vector3.up);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override void AddShapes(List<Shape2D> into, Rigidbody2D rb) =>
            into.Add(new Shape2D(this, rb, new[] { World(Vector2.zero) }, false, radius * System.MathF.Max(ScaleX, ScaleY)));
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override void AddShapes(List<Shape2D> into, Rigidbody2D rb)
        {
            float x = size.x * 0.5f, y = size.y * 0.5f;
            into.Add(new Shape2D(this, rb, new[] { World(new Vector2(-x, -y)), World(new Vector2(x, -y)), World(new Vector2(x, y)), World(new Vector2(-x, y)) }, true, 0f));
        }
    }

    // a capsule along its longer side
    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(0.5f, 1f);

        internal override void AddShapes(List<Shape2D> into, Rigidbody2D rb)
        {
            bool vertical = size.y >= size.x;
            float r = (vertical ? size.x : size.y) * 0.5f, half = (vertical ? size.y : size.x) * 0.5f - r;
            Vector2 end = vertical ? new Vector2(0f, half) : new Vector2(half, 0f);
            into.Add(new Shape2D(this, rb, new[] { World(end), World(end * -1f) }, false, r * (vertical ? ScaleX : ScaleY)));
        }
    }

    // each path is a closed polygon
    public class PolygonCollider2D : Collider2D
    {
        Vector2[][] paths = new Vector2[0][];

        public void SetPath(int index, Vector2[] points)
        {
            // copy on write, so a copy made by Instantiate never shares a path with its original
            var next = new Vector2[System.Math.Max(paths.Length, index + 1)][];
            for (int i = 0; i < next.Length; i++) next[i] = i < paths.Length ? paths[i] : new Vector2[0];
            next[index] = (Vector2[])points.Clone();
            paths = next;
        }

        internal override void AddShapes(List<Shape2D> into, Rigidbody2D rb)
        {
            foreach (Vector2[] path in paths)
            {
                if (path.Length == 0) continue;
                var pts = new Vector2[path.Length];
                for (int i = 0; i < pts.Length; i++) pts[i] = World(path[i]);
                into.Add(new Shape2D(this, rb, pts, true, 0f));
            }
        }
    }
}
