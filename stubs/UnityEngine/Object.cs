// Stand-in for the Unity engine: Object (Unity null, Destroy, Instantiate, finders).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal string nm = "";
        internal bool dead;

        public string name
        {
            get { return this is Component c && c.go != null ? c.go.nm : nm; }
            set { if (this is Component c && c.go != null) c.go.nm = value; else nm = value; }
        }

        internal bool Alive => !dead && !(this is Component c && c.go == null);

        static bool Same(Object a, Object b)
        {
            if ((object)a == null) return (object)b == null || !b.Alive;
            if ((object)b == null) return !a.Alive;
            return ReferenceEquals(a, b);
        }
        public static bool operator ==(Object a, Object b) => Same(a, b);
        public static bool operator !=(Object a, Object b) => !Same(a, b);
        public static implicit operator bool(Object o) => (object)o != null && o.Alive;
        public override bool Equals(object other) => (other == null || other is Object) && Same(this, other as Object);
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if ((object)obj != null) EngineLoop.destroys.Add((obj, Time.now + Math.Max(0f, t)));
        }

        /// <summary>
        /// Any object's GameObject is marked here, even a child, while Unity only keeps root
        /// GameObjects and warns for others.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var g = target as GameObject ?? (target as Component)?.go;
            if (g != null) g.keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var g in EngineLoop.objects.ToArray())
            {
                if (!g.ActiveInHierarchy) continue;
                if (g is T gt) return gt;
                foreach (var c in g.comps) if (c is T ct) return ct;
            }
            return null;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, false, default, default, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, true, position, rotation, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Clone(original, true, position, rotation, parent);

        static Object Clone(Object original, bool placed, Vector3 pos, Quaternion rot, Transform parent)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.go;
            if (src == null)
            {
                // A non-scene object is copied shallowly here, so list or class fields stay shared
                // with the original, while Unity copies its serialized data.
                var copy = (Object)original.MemberwiseClone();
                copy.nm = original.nm + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var root = CopyTree(src, map);
            foreach (var kv in map)
                if (kv.Key is Component sc) { Serializer.CopyFields(sc, kv.Value, map, 0); Serializer.FillNulls(kv.Value); }
            root.nm = src.nm + "(Clone)";
            var t = root.transform;
            if (!placed) { pos = src.transform.position; rot = src.transform.rotation; }
            if (parent != null) { t.p = parent; parent.kids.Add(t); }
            t.position = pos;
            t.rotation = rot;
            if (root.ActiveInHierarchy) EngineLoop.Activate(root);
            return original is GameObject ? root : map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.nm, src.transform.GetType()) { tag = src.tag, self = src.self };
            map[src] = g;
            map[src.transform] = g.transform;
            foreach (var c in src.comps)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = g;
                g.comps.Add(n);
                map[c] = n;
            }
            foreach (var k in src.transform.kids)
            {
                var kt = CopyTree(k.go, map).transform;
                kt.p = g.transform;
                g.transform.kids.Add(kt);
            }
            return g;
        }
    }

    // Unity's serialization rules, used by Instantiate and AddComponent.
    static class Serializer
    {
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        static FieldInfo[] Fields(Type t)
        {
            if (cache.TryGetValue(t, out var r)) return r;
            var list = new List<FieldInfo>();
            for (var b = t; b != null && b != typeof(object); b = b.BaseType)
                foreach (var f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Serializable(f.FieldType))
                        list.Add(f);
            return cache[t] = list.ToArray();
        }

        static bool Serializable(Type t)
        {
            // Element types are checked recursively, so jagged arrays and lists of lists pass
            // here, though Unity does not serialize nested containers.
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.IsGenericType) return false;
            if (t.Assembly == typeof(Object).Assembly) return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.Assembly.GetName().Name.StartsWith("System");
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in Fields(src.GetType())) f.SetValue(dst, Copy(f.GetValue(src), map, depth));
        }

        static object Copy(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Array a:
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map, depth), i);
                    return na;
                case IList l:
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) nl.Add(Copy(e, map, depth));
                    return nl;
                case Events.UnityEvent ue: return ue.Clone(map);
            }
            var t = v.GetType();
            // A struct is returned as a whole, so a list or class field inside a serialized struct
            // stays shared with the original, while Unity copies it.
            if (t.IsValueType || depth >= 10) return v;
            var n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, n, map, depth + 1);
            return n;
        }

        // A serialized string, array or List left null is made empty, as Unity's serializer leaves it.
        internal static void FillNulls(object o)
        {
            foreach (var f in Fields(o.GetType()))
            {
                if (f.GetValue(o) != null) continue;
                var t = f.FieldType;
                // A null field of a [Serializable] class type stays null here, though Unity's
                // serializer creates an instance for it.
                if (t == typeof(string)) f.SetValue(o, "");
                else if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(t));
            }
        }
    }
}
