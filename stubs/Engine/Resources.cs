// Stand-in for UnityEngine.Resources: objects the host registered by path; a path with nothing registered gives a blank placeholder of the asked type.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        internal static void Clear() => registered.Clear();
        /// <summary>Host: puts an asset (a prefab) in Resources under <paramref name="path"/>.</summary>
        public static void Register(string path, Object asset) => registered[Norm(path)] = asset;
        static string Norm(string p) => (p ?? "").Replace('\\', '/').Trim('/');

        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type systemTypeInstance)
        {
            path = Norm(path);
            if (registered.TryGetValue(path, out var o) && o && systemTypeInstance.IsInstanceOfType(o)) return o;
            var blank = Placeholder(path, systemTypeInstance);
            // The placeholder is stored under its path, so later Load calls return the same object
            // and LoadAll lists it; Unity returns null for such paths and lists nothing.
            if (blank != null && !registered.ContainsKey(path)) registered[path] = blank;
            return blank;
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            path = Norm(path);
            string prefix = path.Length == 0 ? "" : path + "/";
            return Object.TypedArray<Object>(registered.Where(kv => (kv.Key.Equals(path, StringComparison.OrdinalIgnoreCase) || kv.Key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                                          && kv.Value && systemTypeInstance.IsInstanceOfType(kv.Value))
                .OrderBy(kv => kv.Key, StringComparer.OrdinalIgnoreCase).Select(kv => kv.Value), systemTypeInstance);
        }

        static Object Placeholder(string path, Type type)
        {
            string name = path.Contains("/") ? path.Substring(path.LastIndexOf('/') + 1) : path;
            if (type == typeof(Object) || type == typeof(GameObject)) return EngineLoop.NewPrefab(name);
            if (typeof(Component).IsAssignableFrom(type))
            {
                var g = EngineLoop.NewPrefab(name);
                return type.IsAbstract ? g.transform : g.AddComponent(type);
            }
            if (type.IsAbstract)   // e.g. Texture: a blank instance of a concrete kind of it
                type = type.Assembly.GetTypes().FirstOrDefault(t => type.IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null) ?? type;
            try
            {
                var o = (Object)Activator.CreateInstance(type, true);
                o.name = name;
                return o;
            }
            catch (Exception) { }
            // no parameterless constructor (e.g. Material(Shader)): the shortest one, with blank arguments
            foreach (var ctor in type.GetConstructors().OrderBy(c => c.GetParameters().Length))
            {
                try
                {
                    var args = ctor.GetParameters().Select(p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray();
                    var o = (Object)ctor.Invoke(args);
                    o.name = name;
                    return o;
                }
                catch (Exception) { }
            }
            return null;
        }
    }
}
