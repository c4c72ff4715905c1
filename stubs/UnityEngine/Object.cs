// Stand-in for the Unity engine: the base Object (name, instance id, "destroyed means null" comparisons,
// Destroy at the end of the frame, Instantiate as a deep copy of a GameObject tree with its references remapped).
// No native side, no hide flags, no serialization beyond the reflection copy done here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

#pragma warning disable SYSLIB0050 // [Serializable] / [NonSerialized] are read as Unity's serializer would

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int id = ++nextId;
        string _name = "";
        internal bool destroyed;

        public virtual string name { get { return _name; } set { _name = value ?? ""; } }

        public int GetInstanceID() { return id; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }
        public override int GetHashCode() { return id; }

        static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj)) EngineLoop.ScheduleDestroy(obj, t);
        }

        // Marker only: there is a single scene and nothing is unloaded.
        public static void DontDestroyOnLoad(Object target) { }

        public static Object Instantiate(Object original) { return Cloner.Clone(original); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original); }
    }

    // Deep copy of GameObject trees for Instantiate. Component fields are copied member-wise; references to
    // objects inside the copied tree point at their clones (also inside List<T>, arrays and [Serializable]
    // classes); collections of other kinds (dictionaries, delegates ...) keep the clone's own initial value.
    static class Cloner
    {
        public static Object Clone(Object original)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = (Object)CopyPlain(original, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component src, Component dst)>();
            GameObject root = CopyTree(srcGo, map, pairs);
            root.name = srcGo.name + "(Clone)";
            foreach (var (src, dst) in pairs) CopyFields(src, dst, map);
            root.MakeLive();
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name, src.transform is RectTransform);
            map[src] = go;
            map[src.transform] = go.transform;
            go.tag = src.tag;
            go.layer = src.layer;
            go.SetActiveSilently(src.activeSelf);
            Transform st = src.transform, dt = go.transform;
            dt.localPosition = st.localPosition;
            dt.localRotation = st.localRotation;
            dt.localScale = st.localScale;
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                Component copy = go.AddComponent(c.GetType());
                if (c is Behaviour b) ((Behaviour)copy).enabled = b.enabled;
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (Transform child in st.children)
                CopyTree(child.gameObject, map, pairs).transform.SetParent(dt, false);
            return go;
        }

        static readonly HashSet<Type> engineBases = new HashSet<Type>
        {
            typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform)
        };

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != null && !engineBases.Contains(t) && t != typeof(object); t = t.BaseType)
            {
                // Every instance field not marked [NonSerialized] is copied, private ones
                // included. Unity's Instantiate copies only the fields its serializer keeps, which
                // are public fields or fields with [SerializeField]. So a private field without
                // that attribute keeps its initial value on a Unity clone but carries the
                // original's value here.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (TryCopyValue(f.GetValue(src), map, out object copy)) f.SetValue(dst, copy);
                }
            }
        }

        // false: leave the destination's own value (a kind of value Unity would not copy either).
        static bool TryCopyValue(object v, Dictionary<object, object> map, out object result)
        {
            result = v;
            // A null stays null on the clone here. Unity's serializer instead gives the clone an
            // empty List<T> or array, or a default instance of a [Serializable] class, for such a
            // field.
            if (v == null) return true;
            if (map.TryGetValue(v, out object mapped)) { result = mapped; return true; }
            Type t = v.GetType();
            if (v is Object) return true;
            if (t.IsValueType || v is string) return true;
            if (v is Delegate) return false;
            if (v is Array arr)
            {
                var copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++)
                    if (TryCopyValue(arr.GetValue(i), map, out object e)) copy.SetValue(e, i);
                result = copy;
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v)
                    list.Add(TryCopyValue(item, map, out object e) ? e : null);
                result = list;
                return true;
            }
            if (t.IsSerializable && !(t.Namespace ?? "").StartsWith("System"))
            {
                result = CopyPlain(v, map);
                return true;
            }
            return false;
        }

        static object CopyPlain(object src, Dictionary<object, object> map)
        {
            Type t = src.GetType();
            object dst = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            map[src] = dst;
            CopyFields(src, dst, map);
            return dst;
        }
    }
}
