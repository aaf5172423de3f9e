// Stand-in for NGUI's EventDelegate: a callback given either as a delegate or as target + method name
// (+ parameters, as the inspector wires it); Execute runs it, private methods included, by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// A callback given as a delegate runs directly unless its target is a destroyed Unity object.
/// Otherwise, the first method on the target's type or one of its base types that has the given
/// name and as many parameters as supplied is invoked with each Parameter's value, whether it is
/// public or not. A missing method is logged, not thrown.
/// </summary>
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

    Callback mCallback;

    public EventDelegate() { }
    public EventDelegate(Callback call) { Set(call); }
    public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }

    void Set(Callback call)
    {
        mCallback = call;
        if (call != null && call.Target is MonoBehaviour mb)
        {
            target = mb;
            methodName = call.Method.Name;
        }
    }

    /// <summary>Runs the callback; nothing happens once its target is gone.</summary>
    public void Execute()
    {
        if (mCallback != null)
        {
            if (!(mCallback.Target is UnityEngine.Object o && o == null)) mCallback();
            return;
        }
        if (target == null || string.IsNullOrEmpty(methodName)) return;
        object[] args = new object[parameters == null ? 0 : parameters.Length];
        for (int i = 0; i < args.Length; i++) args[i] = parameters[i] == null ? null : parameters[i].value;
        MethodInfo m = FindMethod(target.GetType(), methodName, args.Length);
        if (m == null)
        {
            Debug.LogError("Could not find method '" + methodName + "' on " + target.GetType());
            return;
        }
        try { m.Invoke(target, args); }
        catch (TargetInvocationException ex) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw(); }
    }

    static MethodInfo FindMethod(Type t, string name, int argCount)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (; t != null; t = t.BaseType)
            foreach (var m in t.GetMethods(flags))
                if (m.Name == name && m.GetParameters().Length == argCount) return m;
        return null;
    }

    /// <summary>Runs every delegate of the list in order. An exception in one is logged and the rest still run.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] == null) continue;
            try { list[i].Execute(); }
            catch (Exception ex) { Debug.LogException(ex); }
        }
    }
}
