// The host's stand-in for what Unity's serializer and the inspector give a scene component: every
// serialized field that the scene left unset gets a value. Strings become "", lists and arrays exist
// (arrays with the length the code indexes), [Serializable] plain objects are made, and a GameObject
// or engine/plug-in Component field gets a blank object of its own. Fields of the project's own
// MonoBehaviour types are left for the scene to wire.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace GameHost
{
    public static class Inspector
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly Project = typeof(systemGod).Assembly;

        /// <summary>Fills the unset serialized fields of <paramref name="target"/> (a component or a
        /// [Serializable] object). Blank objects are made under <paramref name="blanks"/>.
        /// <paramref name="lengths"/> gives array lengths by field name (default 0); <paramref name="skip"/>
        /// names fields the code is meant to find itself.</summary>
        public static void Fill(object target, Transform blanks, IDictionary<string, int> lengths = null, params string[] skip)
        {
            Fill(target, blanks, lengths, new HashSet<string>(skip), 0);
        }

        static void Fill(object target, Transform blanks, IDictionary<string, int> lengths, HashSet<string> skip, int depth)
        {
            if (target == null || depth > 6) return;
            for (var t = target.GetType(); t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(ValueType); t = t.BaseType)
            {
                foreach (var f in t.GetFields(Flags))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false) || skip.Contains(f.Name)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    object v = f.GetValue(target);
                    object nv = Value(f.FieldType, v, f.Name, blanks, lengths, skip, depth);
                    if (!ReferenceEquals(nv, v) || f.FieldType.IsValueType) f.SetValue(target, nv);
                }
            }
        }

        static object Value(Type type, object v, string name, Transform blanks, IDictionary<string, int> lengths, HashSet<string> skip, int depth)
        {
            if (type == typeof(string)) return v ?? "";
            if (typeof(Object).IsAssignableFrom(type))
                return v is Object o && o != null ? v : Blank(type, name, blanks);
            if (type.IsArray)
            {
                var et = type.GetElementType();
                var arr = v as Array;
                if (arr == null) arr = Array.CreateInstance(et, lengths != null && lengths.TryGetValue(name, out int n) ? n : 0);
                for (int i = 0; i < arr.Length; i++)
                    arr.SetValue(Value(et, arr.GetValue(i), name + i, blanks, lengths, skip, depth + 1), i);
                return arr;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return v ?? Activator.CreateInstance(type);
            if (type == typeof(GUIStyle)) return v ?? new GUIStyle();
            if (!type.IsDefined(typeof(SerializableAttribute), false) || type.IsEnum || type.IsPrimitive || type.IsAbstract
                || (type.Namespace ?? "").StartsWith("System") || typeof(Delegate).IsAssignableFrom(type) || typeof(IDictionary).IsAssignableFrom(type))
                return v;
            if (v == null)
            {
                if (type.GetConstructor(Type.EmptyTypes) == null) return null;
                v = Activator.CreateInstance(type);
            }
            Fill(v, blanks, lengths, skip, depth + 1);
            return v;
        }

        /// <summary>A blank object for a field: a GameObject (made inactive: windows start hidden), or
        /// an active object holding the component. Null for types the scene must wire itself.</summary>
        static Object Blank(Type type, string name, Transform blanks)
        {
            if (blanks == null) return null;
            if (type == typeof(GameObject))
            {
                var g = Scenes.Child(name, blanks);
                g.SetActive(false);
                return g;
            }
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.Assembly == Project
                || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour))
                return null;
            var go = Scenes.Child(name, blanks);
            if (type == typeof(Transform)) return go.transform;
            return go.AddComponent(type);
        }
    }
}
