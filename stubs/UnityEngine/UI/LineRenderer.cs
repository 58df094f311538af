// Stand-in for UnityEngine.LineRenderer: holds its points and colours; Simplify really drops the points within the tolerance of the line (Ramer-Douglas-Peucker).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
        private Vector3[] points = new Vector3[0];

        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;

        public int positionCount
        {
            get { return points.Length; }
            set { Array.Resize(ref points, Math.Max(0, value)); }
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= points.Length) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
            points[index] = position;
        }

        public void SetPositions(Vector3[] positions)
        {
            Array.Copy(positions, points, Math.Min(positions.Length, points.Length));
        }

        public void Simplify(float tolerance)
        {
            if (points.Length < 3) return;
            var keep = new List<Vector3> { points[0] };
            simplify(0, points.Length - 1, tolerance, keep);
            points = keep.ToArray();
        }

        // Keeps the point farthest from the segment first..last if it lies beyond the tolerance, recursively; appends last.
        private void simplify(int first, int last, float tolerance, List<Vector3> keep)
        {
            float worst = -1f;
            int at = -1;
            for (int i = first + 1; i < last; i++)
            {
                float d = distanceToSegment(points[i], points[first], points[last]);
                if (d > worst) { worst = d; at = i; }
            }
            if (at >= 0 && worst > tolerance)
            {
                simplify(first, at, tolerance, keep);
                simplify(at, last, tolerance, keep);
            }
            else keep.Add(points[last]);
        }

        private static float distanceToSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            Vector3 ab = b - a;
            float len2 = Vector3.Dot(ab, ab);
            float t = len2 == 0f ? 0f : Mathf.Clamp01(Vector3.Dot(p - a, ab) / len2);
            return (p - (a + ab * t)).magnitude;
        }
    }
}
