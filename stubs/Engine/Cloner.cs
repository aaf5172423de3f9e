// Stand-in for Unity's Instantiate: copies a GameObject tree with its components, fields copied by reflection and references into the tree remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        static bool IsEngineBase(Type t) => t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(object);

        static FieldInfo[] Fields(Type type)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out var fs)) return fs;
                var l = new List<FieldInfo>();
                for (var t = type; t != null && !IsEngineBase(t); t = t.BaseType)
                    foreach (var f in t.GetFields(Flags)) if (!f.IsLiteral) l.Add(f);
                fs = l.ToArray();
                fieldCache[type] = fs;
                return fs;
            }
        }

        internal static Object Clone(Object original, Vector3? pos, Quaternion? rot, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (srcRoot == null)
            {
                // all fields are copied below, so an uninitialized instance will do (Material has no parameterless constructor)
                var copy = (Object)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(original.GetType());
                copy.NewId();
                var map0 = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                CopyFields(original, copy, map0);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component src, Component dst)>();
            GameObject Build(GameObject src, Transform newParent)
            {
                var g = new GameObject(src.name, false);
                g.tag = src.tag; g.layer = src.layer; g.activeSelfFlag = src.activeSelfFlag;
                map[src] = g; map[src.transform] = g.transform;
                var st = src.transform; var dt = g.transform;
                if (newParent != null) { dt.parentT = newParent; newParent.children.Add(dt); }
                dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
                foreach (var c in src.components)
                {
                    if (c is Transform || c.destroyed) continue;
                    var n = (Component)Activator.CreateInstance(c.GetType(), true);
                    g.AttachClone(n);
                    if (c is Behaviour b) ((Behaviour)n).enabledFlag = b.enabledFlag;
                    map[c] = n;
                    pairs.Add((c, n));
                }
                foreach (var ch in src.transform.children.ToArray())
                    if (!ch.destroyed) Build(ch.gameObject, dt);
                return g;
            }
            var root = Build(srcRoot, null);
            foreach (var (src, dst) in pairs) CopyFields(src, dst, map);
            foreach (var (src, dst) in pairs) dst.CopiedFrom(src);
            root.name = srcRoot.name + "(Clone)";
            if (parent != null) root.transform.SetParent(parent, false);
            if (pos.HasValue) root.transform.position = pos.Value;
            if (rot.HasValue) root.transform.rotation = rot.Value;
            if (parent == null || parent.gameObject.inScene) EngineLoop.AddTreeToScene(root);
            return original is GameObject ? root : (Object)map[original];
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (var f in Fields(src.GetType()))
            {
                if (f.IsLiteral) continue;
                f.SetValue(dst, Remap(f.GetValue(src), map, 0));
            }
        }

        static object Remap(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum || v is Delegate) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (map.TryGetValue(v, out var seen)) return seen;
            var t = v.GetType();
            if (v is Array arr)
            {
                var copy = (Array)arr.Clone();
                map[v] = copy;
                var et = t.GetElementType();
                if (!et.IsPrimitive && !et.IsEnum && et != typeof(string) && depth < 8)
                    for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                map[v] = list;
                foreach (var e in (IList)v) list.Add(depth < 8 ? Remap(e, map, depth + 1) : e);
                return list;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                var dict = (IDictionary)Activator.CreateInstance(t);
                map[v] = dict;
                foreach (DictionaryEntry e in (IDictionary)v) dict[e.Key] = depth < 8 ? Remap(e.Value, map, depth + 1) : e.Value;
                return dict;
            }
            // [Serializable] plain classes and structs holding references are copied as Unity's serializer would.
            if (depth < 8 && !t.IsValueType && t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System"))
            {
                object n;
                try { n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); } catch { return v; }
                map[v] = n;
                foreach (var f in FieldsAll(t)) if (!f.IsLiteral) f.SetValue(n, Remap(f.GetValue(v), map, depth + 1));
                return n;
            }
            return v;
        }

        static IEnumerable<FieldInfo> FieldsAll(Type type)
        {
            for (var t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                foreach (var f in t.GetFields(Flags)) yield return f;
        }
    }
}
