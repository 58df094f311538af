// Stand-in for UnityEngine.RectTransform: anchors, pivot, size, offsets and rect on a Screen Space Overlay canvas (units = screen pixels).
namespace UnityEngine
{
    /// <summary>
    /// Computes rects for a single overlay canvas. A RectTransform with no RectTransform parent
    /// spans the screen, and a child's size is the parent's size across its anchors plus sizeDelta.
    /// localPosition is derived from anchorReference plus anchoredPosition, so setting it rewrites
    /// anchoredPosition.
    /// </summary>
    public class RectTransform : Transform
    {
        private Vector2 _anchorMin = new Vector2(0.5f, 0.5f), _anchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 _pivot = new Vector2(0.5f, 0.5f), _sizeDelta = new Vector2(100f, 100f);
        private Vector2 _anchoredPosition;
        private float _z;

        public Vector2 anchorMin { get { return _anchorMin; } set { _anchorMin = value; } }
        public Vector2 anchorMax { get { return _anchorMax; } set { _anchorMax = value; } }
        public Vector2 pivot { get { return _pivot; } set { _pivot = value; } }
        public Vector2 sizeDelta { get { return _sizeDelta; } set { _sizeDelta = value; } }
        public Vector2 anchoredPosition { get { return _anchoredPosition; } set { _anchoredPosition = value; } }

        public Vector2 offsetMin
        {
            get { return _anchoredPosition - Vector2.Scale(_sizeDelta, _pivot); }
            set { Vector2 max = offsetMax; setOffsets(value, max); }
        }
        public Vector2 offsetMax
        {
            get { return _anchoredPosition + Vector2.Scale(_sizeDelta, Vector2.one - _pivot); }
            set { Vector2 min = offsetMin; setOffsets(min, value); }
        }
        private void setOffsets(Vector2 min, Vector2 max)
        {
            _sizeDelta = max - min;
            _anchoredPosition = min + Vector2.Scale(_sizeDelta, _pivot);
        }

        private RectTransform parentRect { get { return parentField as RectTransform; } }
        private static Vector2 screen { get { return new Vector2(Screen.width, Screen.height); } }

        // The rect in local space, relative to the pivot; a RectTransform without a RectTransform parent is the canvas (the screen).
        public Rect rect
        {
            get
            {
                RectTransform p = parentRect;
                Vector2 size = p == null ? screen : Vector2.Scale(p.rect.size, _anchorMax - _anchorMin) + _sizeDelta;
                return new Rect(-_pivot.x * size.x, -_pivot.y * size.y, size.x, size.y);
            }
        }

        // The point of the parent's rect (in the parent's local space) that anchoredPosition is measured from.
        private Vector2 anchorReference
        {
            get
            {
                Rect pr = parentRect.rect;
                Vector2 a = _anchorMin + Vector2.Scale(_anchorMax - _anchorMin, _pivot);
                return new Vector2(pr.x + pr.width * a.x, pr.y + pr.height * a.y);
            }
        }

        public override Vector3 localPosition
        {
            get
            {
                if (parentRect != null) { Vector2 p = anchorReference + _anchoredPosition; return new Vector3(p.x, p.y, _z); }
                if (parentField == null) return new Vector3(Screen.width * _pivot.x, Screen.height * _pivot.y, _z);
                return localPositionRaw;
            }
            set
            {
                _z = value.z;
                localPositionRaw = value;
                if (parentRect != null) _anchoredPosition = new Vector2(value.x, value.y) - anchorReference;
            }
        }

        public void GetWorldCorners(Vector3[] corners)
        {
            Rect r = rect;
            corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0f));
            corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0f));
            corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0f));
            corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0f));
        }

        internal void copyRect(RectTransform o)
        {
            _anchorMin = o._anchorMin; _anchorMax = o._anchorMax; _pivot = o._pivot;
            _sizeDelta = o._sizeDelta; _anchoredPosition = o._anchoredPosition; _z = o._z;
        }
    }
}
