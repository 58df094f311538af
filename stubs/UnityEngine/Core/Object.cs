// Stand-in for UnityEngine.Object: Unity's null rule, name, Destroy, DontDestroyOnLoad and Instantiate (hierarchy copy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Gives every Object Unity's null rule, so a destroyed object compares equal to null and
    /// converts to false. Instantiate works in three steps: copyObject builds the copied
    /// GameObjects and components and fills map with original-to-copy pairs. Serialized fields are
    /// then copied, with references into the copied hierarchy re-pointed through map. Awake and
    /// OnEnable run on the copy last, so they see fields that are already filled.
    /// </summary>
    public class Object
    {
        private string _name = "";
        internal bool destroyed;

        public virtual string name { get { return _name; } set { _name = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !(o == null); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && this == null; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj) { if (obj) World.destroyLater(obj); }
        public static void DestroyImmediate(Object obj) { if (obj) World.destroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go) go.transform.root.gameObject.dontDestroy = true;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) return (T)cloneFields(original, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = copyObject(source, null, map);
            foreach (var pair in new List<KeyValuePair<object, object>>(map))
                if (pair.Key is Component c && !(c is Transform)) copyFields(c, (Component)pair.Value, map);
            World.awakenHierarchy(copy);
            return (T)map[original];
        }

        // Builds the copied GameObjects and components (no fields yet); map holds original -> copy.
        private static GameObject copyObject(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name + (parent == null ? "(Clone)" : ""), false);
            map[src] = go;
            go.tag = src.tag;
            go.layer = src.layer;
            go.activeSelfField = src.activeSelf;
            if (src.transform is RectTransform rs)
            {
                var rt = go.AddComponent<RectTransform>();
                rt.copyRect(rs);
            }
            Transform t = go.transform, st = src.transform;
            map[st] = t;
            if (parent != null) t.SetParent(parent, false);
            t.localPositionRaw = parent == null ? st.position : st.localPositionRaw;
            t.localRotation = parent == null ? st.rotation : st.localRotation;
            t.localScale = st.localScale;
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.attach(go);
                if (c is Behaviour b) ((Behaviour)nc).enabledField = b.enabled;
                if (nc is MonoBehaviour mb) World.registerBehaviour(mb);
                map[c] = nc;
            }
            for (int i = 0; i < st.childCount; i++) copyObject(st.GetChild(i).gameObject, t, map);
            return go;
        }

        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        // Unity copies serialized fields: every field of an engine component, the public or
        // [SerializeField] fields of a script whose type Unity serializes; the rest keep their initializers.
        private static FieldInfo[] fieldsOf(Type type)
        {
            if (fieldCache.TryGetValue(type, out var fields)) return fields;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                bool engine = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(CoreStateAttribute), false)) continue;
                    if (engine || (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                        && serializable(f.FieldType)))
                        list.Add(f);
                }
            }
            return fieldCache[type] = list.ToArray();
        }

        private static bool serializable(Type t)
        {
            if (t.IsArray) return serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return serializable(t.GetGenericArguments()[0]);
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsClass && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t));
        }

        private static void copyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (var f in fieldsOf(from.GetType())) f.SetValue(to, copyValue(f.GetValue(from), map));
        }

        private static object cloneFields(object from, Dictionary<object, object> map)
        {
            var to = Activator.CreateInstance(from.GetType(), true);
            map[from] = to;
            copyFields(from, to, map);
            if (to is Object o) o.name = ((Object)from).name + "(Clone)";
            return to;
        }

        // Value types are copied, arrays and lists are copied element by element, [Serializable]
        // classes deeply; references into the copied hierarchy are re-pointed, other references kept.
        private static object copyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (map.TryGetValue(v, out var mapped)) return mapped;
            Type t = v.GetType();
            if (v is Array arr)
            {
                var na = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) na.SetValue(copyValue(arr.GetValue(i), map), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) nl.Add(copyValue(e, map));
                return nl;
            }
            if (t.IsClass && !(v is Object) && t != typeof(string) && serializable(t)
                && (t.Namespace == null || !t.Namespace.StartsWith("System")))
                return cloneFields(v, map);
            return v;
        }
    }

    // Marks engine bookkeeping fields that Instantiate must not copy.
    [AttributeUsage(AttributeTargets.Field)]
    internal sealed class CoreStateAttribute : Attribute { }
}
