// Stand-in for Unity's Instantiate: copies a GameObject tree with its components the way Unity's
// serializer does. Each component is made with its constructor (field initialisers run), then the
// script's serialized fields are copied: public or [SerializeField], not [NonSerialized]/static/
// const/readonly, of a type Unity serializes (primitives, enums, strings, Object references,
// [Serializable] classes and structs, T[] and List<T> of these). Each serialized plain object is
// made anew with its default constructor and filled the same way (no sharing with the original, as
// after a real serialize/deserialize); other fields keep what the constructor gave them. Object
// references that point into the copied tree are remapped to the copy, also inside structs, lists
// and arrays. Stand-in types (engine, plug-ins, SmartFox) keep their state in private fields where
// Unity keeps it natively, so all their fields are copied (collections deep, then CopiedFrom).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        /// <summary>Unity stops serializing plain objects nested deeper than this.</summary>
        const int MaxDepth = 10;
        /// <summary>Returned by Serialize for a value Unity would not write: the field keeps its constructor value.</summary>
        static readonly object Keep = new object();

        static readonly Dictionary<Type, (FieldInfo f, bool all)[]> objectFields = new Dictionary<Type, (FieldInfo, bool)[]>();
        static readonly Dictionary<Type, FieldInfo[]> plainFields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, bool> holdsRefs = new Dictionary<Type, bool>();

        static bool IsEngineBase(Type t) => t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(object);

        static bool IsSystem(Type t) => t.Assembly == typeof(object).Assembly || (t.Namespace ?? "").StartsWith("System");

        /// <summary>Types of the stand-ins, whose private fields model what Unity keeps natively.</summary>
        static bool IsStandIn(Type t)
        {
            if (t.Assembly == typeof(Object).Assembly) return true;
            var n = t.Assembly.GetName().Name;
            return n == "Assembly-CSharp-firstpass" || n == "Sfs2X";
        }

        /// <summary>Whether Unity's serializer writes this field of a script or serialized object.</summary>
        static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsLiteral && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
            && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && SerializableType(f.FieldType, true);

        static bool SerializableType(Type t, bool collectionAllowed)
        {
            if (t.IsEnum || t == typeof(string)) return true;
            if (t.IsPrimitive) return t != typeof(IntPtr) && t != typeof(UIntPtr);
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return collectionAllowed && t.GetArrayRank() == 1 && SerializableType(t.GetElementType(), false);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return collectionAllowed && SerializableType(t.GetGenericArguments()[0], false);
            if (IsSystem(t) || t.IsInterface || t.IsAbstract || t.IsPointer || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (IsStandIn(t)) return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
            return !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false);
        }

        /// <summary>The fields a clone of a component (or other Object) of this type gets: all of the
        /// stand-in levels, the serialized ones of the script levels.</summary>
        static (FieldInfo f, bool all)[] ObjectFields(Type type)
        {
            lock (objectFields)
            {
                if (objectFields.TryGetValue(type, out var fs)) return fs;
                var l = new List<(FieldInfo, bool)>();
                for (var t = type; t != null && !IsEngineBase(t); t = t.BaseType)
                {
                    bool all = IsStandIn(t);
                    foreach (var f in t.GetFields(Flags))
                        if (!f.IsLiteral && (all || IsSerialized(f))) l.Add((f, all));
                }
                fs = l.ToArray();
                objectFields[type] = fs;
                return fs;
            }
        }

        /// <summary>The serialized fields of a [Serializable] plain class or struct.</summary>
        static FieldInfo[] PlainFields(Type type)
        {
            lock (plainFields)
            {
                if (plainFields.TryGetValue(type, out var fs)) return fs;
                var l = new List<FieldInfo>();
                for (var t = type; t != null && !IsSystem(t); t = t.BaseType)
                    foreach (var f in t.GetFields(Flags)) if (IsSerialized(f)) l.Add(f);
                fs = l.ToArray();
                plainFields[type] = fs;
                return fs;
            }
        }

        /// <summary>Whether a struct holds references (directly or in nested structs) that may need remapping.</summary>
        static bool HoldsRefs(Type type)
        {
            lock (holdsRefs)
            {
                if (holdsRefs.TryGetValue(type, out var r)) return r;
                holdsRefs[type] = false;
                r = false;
                for (var t = type; t != null && t != typeof(ValueType); t = t.BaseType)
                    foreach (var f in t.GetFields(Flags))
                    {
                        var ft = f.FieldType;
                        if (ft.IsPrimitive || ft.IsEnum || ft.IsPointer || ft == typeof(string) || ft == type) continue;
                        if (!ft.IsValueType || HoldsRefs(ft)) { r = true; break; }
                    }
                holdsRefs[type] = r;
                return r;
            }
        }

        internal static Object Clone(Object original, Vector3? pos, Quaternion? rot, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (srcRoot == null)
            {
                var type = original.GetType();
                // stand-ins get all fields copied, so an uninitialized instance will do (Material has no parameterless constructor)
                var copy = IsStandIn(type) ? (Object)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type)
                                           : (Object)Activator.CreateInstance(type, true);
                copy.NewId();
                CopyObject(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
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
            foreach (var (src, dst) in pairs) CopyObject(src, dst, map);
            foreach (var (src, dst) in pairs) dst.CopiedFrom(src);
            root.name = srcRoot.name + "(Clone)";
            if (parent != null) root.transform.SetParent(parent, false);
            if (pos.HasValue) root.transform.position = pos.Value;
            if (rot.HasValue) root.transform.rotation = rot.Value;
            if (parent == null || parent.gameObject.inScene) EngineLoop.AddTreeToScene(root);
            return original is GameObject ? root : (Object)map[original];
        }

        static void CopyObject(Object src, Object dst, Dictionary<object, object> map)
        {
            foreach (var (f, all) in ObjectFields(src.GetType()))
            {
                var v = f.GetValue(src);
                var nv = all ? Remap(v, map, 0) : Serialize(f.FieldType, v, map, 0);
                if (!ReferenceEquals(nv, Keep)) f.SetValue(dst, nv);
            }
        }

        /// <summary>What a serialized field of declared type <paramref name="type"/> holding
        /// <paramref name="v"/> reads back as in the clone.</summary>
        static object Serialize(Type type, object v, Dictionary<object, object> map, int depth)
        {
            if (type.IsPrimitive || type.IsEnum) return v;
            if (type == typeof(string)) return v ?? "";
            if (typeof(Object).IsAssignableFrom(type))
                return v is Object o && map.TryGetValue(o, out var m) ? m : v;
            if (depth > MaxDepth) return Keep;
            if (type.IsArray)
            {
                var et = type.GetElementType();
                var src = v as Array;
                var arr = Array.CreateInstance(et, src?.Length ?? 0);
                for (int i = 0; i < arr.Length; i++)
                {
                    var e = Serialize(et, src.GetValue(i), map, depth + 1);
                    if (!ReferenceEquals(e, Keep)) arr.SetValue(e, i);
                }
                return arr;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(type);
                if (v is IList src)
                    foreach (var e in src)
                    {
                        var ne = Serialize(et, e, map, depth + 1);
                        list.Add(ReferenceEquals(ne, Keep) ? (et.IsValueType ? Activator.CreateInstance(et) : null) : ne);
                    }
                return list;
            }
            if (IsStandIn(type)) return Remap(v, map, depth);

            // A [Serializable] plain class or struct of the project: made anew with its default
            // constructor, then its serialized fields are read back (by the declared type, as Unity does).
            object n;
            if (type.IsValueType) n = Activator.CreateInstance(type);
            else
            {
                var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                try { n = ctor != null ? ctor.Invoke(null) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type); }
                catch (TargetInvocationException) { n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type); }
            }
            if (v == null || !type.IsInstanceOfType(v)) return n;
            foreach (var f in PlainFields(type))
            {
                var fv = Serialize(f.FieldType, f.GetValue(v), map, depth + 1);
                if (!ReferenceEquals(fv, Keep)) f.SetValue(n, fv);
            }
            // A serializable dictionary (AdvancedInspector's UDictionary) writes its pairs.
            if (n is IDictionary nd && v is IDictionary vd && SerializableDictionary(type, out var kt, out var vt))
            {
                nd.Clear();
                foreach (DictionaryEntry e in vd)
                {
                    var k = Serialize(kt, e.Key, map, depth + 1);
                    var val = Serialize(vt, e.Value, map, depth + 1);
                    if (!ReferenceEquals(k, Keep) && k != null && !ReferenceEquals(val, Keep)) nd[k] = val;
                }
            }
            return n;
        }

        static bool SerializableDictionary(Type type, out Type key, out Type value)
        {
            for (var t = type; t != null; t = t.BaseType)
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
                {
                    var a = t.GetGenericArguments();
                    key = a[0]; value = a[1];
                    return SerializableType(key, false) && SerializableType(value, false);
                }
            key = value = null;
            return false;
        }

        /// <summary>A field of a stand-in: copied whole, collections and [Serializable] objects deep,
        /// references into the copied tree remapped (also inside structs).</summary>
        static object Remap(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum || v is Delegate) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsValueType)
            {
                if (depth >= 8 || !HoldsRefs(t) || IsSystem(t)) return v;
                var box = System.Runtime.CompilerServices.RuntimeHelpers.GetObjectValue(v);  // a boxed copy
                for (var bt = t; bt != null && bt != typeof(ValueType); bt = bt.BaseType)
                    foreach (var f in bt.GetFields(Flags)) f.SetValue(box, Remap(f.GetValue(v), map, depth + 1));
                return box;
            }
            if (map.TryGetValue(v, out var seen)) return seen;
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
            // Project objects inside a stand-in's fields are read back as Unity's serializer does.
            if (!IsStandIn(t) && !IsSystem(t) && SerializableType(t, false)) return Serialize(t, v, map, depth);
            // [Serializable] stand-in classes are copied field by field.
            if (depth < 8 && t.IsDefined(typeof(SerializableAttribute), false) && !IsSystem(t))
            {
                object n;
                try { n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); } catch { return v; }
                map[v] = n;
                for (var bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                    foreach (var f in bt.GetFields(Flags)) if (!f.IsLiteral) f.SetValue(n, Remap(f.GetValue(v), map, depth + 1));
                return n;
            }
            return v;
        }
    }
}
