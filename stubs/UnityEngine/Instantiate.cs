// Stand-in for the Unity engine (serialization): which fields Unity serializes, and Object.Instantiate,
// which copies them with references into the copied hierarchy pointing at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Clones a ScriptableObject or a whole GameObject tree: it first builds every copy and maps
    /// each original to its copy, then copies the chosen fields, so references into the tree land
    /// on the copies, and only then parents and wakes the result.
    /// </summary>
    internal static class Serialized
    {
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        // Public or [SerializeField] instance fields of a serializable type, not [NonSerialized], not readonly,
        // base classes included.
        internal static FieldInfo[] Fields(Type type)
        {
            if (cache.TryGetValue(type, out var f)) return f;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var fi in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((fi.IsPublic || fi.IsDefined(typeof(SerializeField), false)) && (fi.Attributes & FieldAttributes.NotSerialized) == 0 && !fi.IsInitOnly && IsSerializable(fi.FieldType))
                        list.Add(fi);
            return cache[type] = list.ToArray();
        }

        internal static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Nested containers such as int[][] or List<List<int>> pass this check, while Unity
            // serializes neither.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.IsGenericTypeDefinition) return false;
            // Reference types in UnityEngine that are not Objects, such as AnimationCurve, are
            // skipped here, though Unity serializes them.
            if (t.Namespace == "UnityEngine") return t.IsValueType;
            return t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System") && t != typeof(object);
        }
    }

    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                copy.name = so.name + "(Clone)";
                map[so] = copy;
                CopyFields(so, copy, map);
                Engine.Send(copy, "Awake");
                Engine.Send(copy, "OnEnable");
                return copy;
            }
            var srcRoot = original is Component c ? c.gameObject : original as GameObject;
            if (srcRoot == null) throw new ArgumentException("Cannot instantiate " + original.GetType().Name);
            var root = CloneTree(srcRoot, map);
            root.name = srcRoot.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
            // Unity places the copy under the parent with the original's local values, then wakes it.
            if (parent != null) { root.transform.parentT = parent; parent.children.Add(root.transform); }
            else { root.transform.m_LocalPosition = srcRoot.transform.position; root.transform.m_LocalRotation = srcRoot.transform.rotation; }
            if (root.activeInHierarchy) Engine.HierarchyChanged(root, true);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : null);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.tag = src.tag;
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (var c in src.components)
                if (!(c is Transform)) map[c] = Engine.AddRaw(go, c.GetType());
            foreach (var ch in src.transform.children)
            {
                var child = CloneTree(ch.gameObject, map);
                child.transform.parentT = go.transform;
                go.transform.children.Add(child.transform);
            }
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (var f in Serialized.Fields(from.GetType()))
                f.SetValue(to, Copy(f.GetValue(from), f.FieldType, map, depth));
        }

        static object Copy(object value, Type type, Dictionary<Object, Object> map, int depth)
        {
            // A null custom-class field stays null here, whereas Unity's serializer gives a new
            // default instance.
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (type.IsPrimitive || type.IsEnum || value is string) return value;
            if (depth > 10) return null; // Unity's serialization depth limit
            if (value is Array arr)
            {
                var et = type.GetElementType();
                var copy = Array.CreateInstance(et, arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(Copy(arr.GetValue(i), et, map, depth + 1), i);
                return copy;
            }
            if (value is IList list)
            {
                var et = type.GetGenericArguments()[0];
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in list) copy.Add(Copy(item, et, map, depth + 1));
                return copy;
            }
            if (type.IsValueType && type.Namespace == "UnityEngine") return value;
            var t = value.GetType();
            var obj = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null
                ? RuntimeHelpers.GetUninitializedObject(t) : Activator.CreateInstance(t, true);
            CopyFields(value, obj, map, depth + 1);
            return obj;
        }
    }
}
