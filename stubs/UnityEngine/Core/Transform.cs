// Stand-in for UnityEngine.Transform: parent/children, sibling order, local and world position, rotation, scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Stores local position, rotation and scale, and derives world values by walking the parent
    /// chain. SetParent keeps the world pose by default and reports activation changes to World.
    /// becomeRect swaps in a RectTransform that takes the same slot among the parent's children,
    /// the same children and the same pose.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        [CoreState] internal Transform parentField;
        [CoreState] internal List<Transform> children = new List<Transform>();
        [CoreState] internal Vector3 localPositionRaw;
        [CoreState] private Quaternion _localRotation = Quaternion.identity;
        [CoreState] private Vector3 _localScale = Vector3.one;

        public Transform parent { get { return parentField; } set { SetParent(value, true); } }
        internal Transform root { get { Transform t = this; while (t.parentField != null) t = t.parentField; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentField) return;
            for (Transform t = p; t != null; t = t.parentField) if (t == this) return;
            Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            parentField?.children.Remove(this);
            parentField = p;
            p?.children.Add(this);
            if (p != null && p.gameObject.isPrefab) World.markPrefab(gameObject);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(div(scale.x, ps.x), div(scale.y, ps.y), div(scale.z, ps.z));
            }
            if (wasActive != gameObject.activeInHierarchy) World.activationChanged(gameObject, !wasActive);
        }
        private static float div(float a, float b) { return b == 0f ? 0f : a / b; }

        public int GetSiblingIndex() { return parentField == null ? World.rootIndex(gameObject) : parentField.children.IndexOf(this); }
        public void SetSiblingIndex(int index)
        {
            if (parentField == null) { World.setRootIndex(gameObject, index); return; }
            var list = parentField.children;
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public virtual Vector3 localPosition { get { return localPositionRaw; } set { localPositionRaw = value; } }
        public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }
        public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }
        public Vector3 localEulerAngles { get { return _localRotation.eulerAngles; } set { _localRotation = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return parentField == null ? localPosition : parentField.TransformPoint(localPosition); }
            set { localPosition = parentField == null ? value : parentField.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parentField == null ? _localRotation : parentField.rotation * _localRotation; }
            set { _localRotation = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return parentField == null ? _localScale : Vector3.Scale(parentField.lossyScale, _localScale); } }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = localPosition + _localRotation * Vector3.Scale(_localScale, p);
            return parentField == null ? v : parentField.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = (parentField == null ? p : parentField.InverseTransformPoint(p)) - localPosition;
            v = Quaternion.Inverse(_localRotation) * v;
            return new Vector3(div(v.x, _localScale.x), div(v.y, _localScale.y), div(v.z, _localScale.z));
        }
        public Vector3 TransformVector(Vector3 v) { return TransformPoint(v) - TransformPoint(Vector3.zero); }

        public void Rotate(Vector3 eulers) { _localRotation = _localRotation * Quaternion.Euler(eulers); }

        // AddComponent<RectTransform>() swaps the plain Transform for a RectTransform, keeping the hierarchy.
        internal void becomeRect()
        {
            var rt = new RectTransform();
            GameObject go = gameObject;
            rt.attachAsTransform(go, this);
            rt.parentField = parentField;
            if (parentField != null) parentField.children[parentField.children.IndexOf(this)] = rt;
            rt.children = children;
            foreach (var c in children) c.parentField = rt;
            rt._localRotation = _localRotation;
            rt._localScale = _localScale;
            rt.localPosition = localPositionRaw;
        }
    }
}
