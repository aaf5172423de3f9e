// Stand-in for Unity's script message dispatch: finds methods by name through reflection (private ones included) and calls them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

        static MethodInfo[] Methods(Type t, string name)
        {
            lock (cache)
            {
                if (cache.TryGetValue((t, name), out var ms)) return ms;
                var l = new List<MethodInfo>();
                for (var k = t; k != null && k != typeof(MonoBehaviour) && k != typeof(Behaviour) && k != typeof(Component) && k != typeof(Object); k = k.BaseType)
                    foreach (var m in k.GetMethods(Flags))
                        if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1
                            && !l.Exists(x => SameSignature(x, m)))
                            l.Add(m);
                ms = l.ToArray();
                cache[(t, name)] = ms;
                return ms;
            }
        }
        static bool SameSignature(MethodInfo a, MethodInfo b)
        {
            var pa = a.GetParameters(); var pb = b.GetParameters();
            return pa.Length == pb.Length && (pa.Length == 0 || pa[0].ParameterType == pb[0].ParameterType);
        }

        internal static bool Has(Type t, string name) => Methods(t, name).Length > 0;

        static MethodInfo Pick(Type t, string name, object arg, bool hasArg)
        {
            var ms = Methods(t, name);
            if (ms.Length == 0) return null;
            if (hasArg)
            {
                foreach (var m in ms)
                {
                    var ps = m.GetParameters();
                    if (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) return m;
                }
            }
            foreach (var m in ms) if (m.GetParameters().Length == 0) return m;
            if (hasArg) foreach (var m in ms) if (m.GetParameters().Length == 1) return m;   // let conversion fail loudly
            return null;
        }

        // Calls the method; returns its result. found=false when there is no such method.
        internal static object Invoke(Component target, string name, object arg, bool hasArg) => Invoke(target, name, arg, hasArg, out _);
        internal static object Invoke(Component target, string name, object arg, bool hasArg, out bool found)
        {
            var m = Pick(target.GetType(), name, arg, hasArg);
            found = m != null;
            if (m == null) return null;
            try
            {
                object a = arg;
                var ps = m.GetParameters();
                if (ps.Length == 1 && arg != null && !ps[0].ParameterType.IsInstanceOfType(arg))
                    a = Convert.ChangeType(arg, ps[0].ParameterType);
                return m.Invoke(target, ps.Length == 0 ? null : new[] { a });
            }
            catch (TargetInvocationException e) { EngineLoop.ReportException(e.InnerException ?? e); }
            catch (Exception e) { EngineLoop.ReportException(e); }
            return null;
        }

        // A message: calls it and starts the result as a coroutine if it is one.
        internal static bool Send(Component target, string name, object arg, bool hasArg)
        {
            var r = Invoke(target, name, arg, hasArg, out bool found);
            if (r is IEnumerator e && target is MonoBehaviour mb && !mb.destroyed) mb.StartCoroutine(e);
            return found;
        }
        internal static bool Send(Component target, string name) => Send(target, name, null, false);

        /// <summary>
        /// A name that no live script on g handles just makes this return false; Unity's
        /// GameObject.SendMessage, with its default RequireReceiver option, logs an error in that
        /// case.
        /// </summary>
        internal static bool SendTo(GameObject g, string name, object arg, bool hasArg)
        {
            bool any = false;
            foreach (var c in g.components.ToArray())
                if (c is MonoBehaviour && !c.destroyed) any |= Send(c, name, arg, hasArg);
            return any;
        }
    }
}
