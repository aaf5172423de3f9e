// Stand-in for NGUI's EventDelegate: a callback given either as a delegate or as target + method name
// (+ parameters, as the inspector wires it); Execute runs it, private methods included, by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [Serializable]
    public class Parameter
    {
        public UnityEngine.Object obj;   // with field: read obj.field (or obj's component/property named field)
        public string field;
        object mValue;
        bool mHasValue;

        public Parameter() { }
        public Parameter(object value) { this.value = value; }
        public Parameter(UnityEngine.Object obj, string field) { this.obj = obj; this.field = field; }

        public object value
        {
            get
            {
                if (mHasValue) return mValue;
                if (obj == null) return null;
                if (string.IsNullOrEmpty(field)) return obj;
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                var t = obj.GetType();
                var f = t.GetField(field, flags);
                if (f != null) return f.GetValue(obj);
                var p = t.GetProperty(field, flags);
                if (p != null) return p.GetValue(obj, null);
                return obj;
            }
            set { mValue = value; mHasValue = true; }
        }
    }

    public MonoBehaviour target;
    public string methodName;
    public Parameter[] parameters;
    public bool oneShot;

    Callback mCallback;

    public EventDelegate() { }
    public EventDelegate(Callback call) { Set(call); }
    public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }
    public EventDelegate(MonoBehaviour target, string methodName, params object[] args) : this(target, methodName)
    {
        parameters = new Parameter[args.Length];
        for (int i = 0; i < args.Length; i++) parameters[i] = new Parameter(args[i]);
    }

    void Set(Callback call)
    {
        mCallback = call;
        if (call != null && call.Target is MonoBehaviour mb)
        {
            target = mb;
            methodName = call.Method.Name;
        }
    }

    /// <summary>Runs the callback; false when there was nothing to run (target gone).</summary>
    public bool Execute()
    {
        if (mCallback != null)
        {
            if (mCallback.Target is UnityEngine.Object o && o == null) return false;
            mCallback();
            return true;
        }
        if (target == null || string.IsNullOrEmpty(methodName)) return false;
        object[] args = new object[parameters == null ? 0 : parameters.Length];
        for (int i = 0; i < args.Length; i++) args[i] = parameters[i] == null ? null : parameters[i].value;
        MethodInfo m = FindMethod(target.GetType(), methodName, args.Length);
        if (m == null)
        {
            Debug.LogError("Could not find method '" + methodName + "' on " + target.GetType());
            return false;
        }
        var ps = m.GetParameters();
        for (int i = 0; i < args.Length; i++)
            if (args[i] != null && !ps[i].ParameterType.IsInstanceOfType(args[i]))
                args[i] = ConvertArg(args[i], ps[i].ParameterType);
        try { m.Invoke(target, args); }
        catch (TargetInvocationException ex) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw(); }
        return true;
    }

    static object ConvertArg(object arg, Type to)
    {
        if (arg is GameObject g && typeof(Component).IsAssignableFrom(to)) return g.GetComponent(to);
        if (arg is Component c && to == typeof(GameObject)) return c.gameObject;
        if (arg is Component c2 && typeof(Component).IsAssignableFrom(to)) return c2.GetComponent(to);
        if (to.IsEnum) return arg is string s ? Enum.Parse(to, s) : Enum.ToObject(to, arg);
        if (arg is IConvertible) return Convert.ChangeType(arg, to, System.Globalization.CultureInfo.InvariantCulture);
        return arg;
    }

    static MethodInfo FindMethod(Type t, string name, int argCount)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (; t != null; t = t.BaseType)
            foreach (var m in t.GetMethods(flags))
                if (m.Name == name && m.GetParameters().Length == argCount) return m;
        return null;
    }

    /// <summary>Runs every delegate of the list in order; one-shot ones are removed after running.
    /// An exception in one is logged and the rest still run.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; i++)
        {
            var del = list[i];
            if (del == null) continue;
            try { del.Execute(); }
            catch (Exception ex) { Debug.LogException(ex); }
            if (i >= list.Count) break;
            if (list[i] != del) continue;   // a handler changed the list
            if (del.oneShot) { list.RemoveAt(i); i--; }
        }
    }
}
