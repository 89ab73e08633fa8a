// Stands in for NGUI's EventDelegate: a small working replacement written for this project's
// scripts (not NGUI's code). A delegate is a target behaviour and a method name, invoked by
// reflection with its parameters, or a plain callback made in code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    /// <summary>An argument of the method: a fixed value, an object, or a field or property of it.</summary>
    [Serializable]
    public class Parameter
    {
        public Object obj;
        public string field;
        [NonSerialized] public Type expectedType = typeof(void);
        [NonSerialized] object mValue;

        public Parameter() { }
        public Parameter(Object obj, string field) { this.obj = obj; this.field = field; }
        public Parameter(object value) { mValue = value; }

        public object value
        {
            get
            {
                if (mValue != null) return mValue;
                if (obj == null) return null;
                if (string.IsNullOrEmpty(this.field)) return obj;
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                for (Type t = obj.GetType(); t != null; t = t.BaseType)
                {
                    FieldInfo f = t.GetField(this.field, flags | BindingFlags.DeclaredOnly);
                    if (f != null) return f.GetValue(obj);
                    PropertyInfo p = t.GetProperty(this.field, flags | BindingFlags.DeclaredOnly);
                    if (p != null) return p.GetValue(obj, null);
                }
                Debug.LogError("EventDelegate.Parameter: " + obj.GetType().Name + " has no field or property '" + this.field + "'");
                return null;
            }
            set { mValue = value; }
        }
    }

    [SerializeField] MonoBehaviour mTarget;
    [SerializeField] string mMethodName;
    [SerializeField] Parameter[] mParameters;
    public bool oneShot;
    [NonSerialized] Callback mCallback;

    public EventDelegate() { }
    public EventDelegate(Callback call) { mCallback = call; }
    public EventDelegate(MonoBehaviour target, string methodName) { mTarget = target; mMethodName = methodName; }

    public MonoBehaviour target { get { return mTarget; } }
    public string methodName { get { return mMethodName; } }

    /// <summary>One parameter for each argument of the target method, made when first asked for.</summary>
    public Parameter[] parameters
    {
        get
        {
            if (mParameters == null)
            {
                MethodInfo m = Method();
                mParameters = m == null ? new Parameter[0]
                    : m.GetParameters().Select(p => new Parameter { expectedType = p.ParameterType }).ToArray();
            }
            return mParameters;
        }
    }

    MethodInfo Method()
    {
        if (ReferenceEquals(mTarget, null) || string.IsNullOrEmpty(mMethodName)) return null;
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        int count = mParameters == null ? -1 : mParameters.Length;
        for (Type t = mTarget.GetType(); t != null; t = t.BaseType)
        {
            MethodInfo[] found = t.GetMethods(flags).Where(m => m.Name == mMethodName).ToArray();
            if (found.Length > 0) return found.FirstOrDefault(m => m.GetParameters().Length == count) ?? found[0];
        }
        return null;
    }

    /// <summary>Calls the callback, or the target's method with the parameters' values; false if
    /// there is nothing to call (no target, a destroyed one, or no such method).</summary>
    public bool Execute()
    {
        if (mCallback != null) { mCallback(); return true; }
        if (mTarget == null) return false;
        MethodInfo m = Method();
        if (m == null)
        {
            Debug.LogError("EventDelegate: " + mTarget.GetType().Name + " has no method '" + mMethodName + "'");
            return false;
        }
        ParameterInfo[] ps = m.GetParameters();
        Parameter[] given = parameters;
        object[] args = new object[ps.Length];
        for (int i = 0; i < ps.Length; i++) args[i] = Convert(i < given.Length && given[i] != null ? given[i].value : null, ps[i].ParameterType);
        object result;
        try { result = m.Invoke(mTarget, args); }
        catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        if (result is IEnumerator && mTarget.gameObject.activeInHierarchy) mTarget.StartCoroutine((IEnumerator)result);
        return true;
    }

    static object Convert(object value, Type type)
    {
        if (value is Object && (Object)value == null) value = null;
        if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
        if (type.IsInstanceOfType(value)) return value;
        if (value is GameObject && typeof(Component).IsAssignableFrom(type)) return ((GameObject)value).GetComponent(type);
        if (value is Component && type == typeof(GameObject)) return ((Component)value).gameObject;
        if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type)) return System.Convert.ChangeType(value, type);
        return value;
    }

    /// <summary>Runs every delegate of the list, in order; the one-shot ones are removed after.
    /// Delegates removed from the list while it runs are skipped.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate d in list.ToArray())
        {
            if (d == null || !list.Any(x => ReferenceEquals(x, d))) continue;
            d.Execute();
            if (d.oneShot) list.RemoveAll(x => ReferenceEquals(x, d));
        }
    }

    /// <summary>Adds a callback unless the list has it already; returns its delegate.</summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }
    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        EventDelegate d = list.FirstOrDefault(x => x != null && x.mCallback == callback);
        if (d != null) return d;
        d = new EventDelegate(callback) { oneShot = oneShot };
        list.Add(d);
        return d;
    }

    public override bool Equals(object obj)
    {
        EventDelegate o = obj as EventDelegate;
        if (o == null) return obj is Callback && mCallback == (Callback)obj;
        if (mCallback != null || o.mCallback != null) return mCallback == o.mCallback;
        return ReferenceEquals(mTarget, o.mTarget) && mMethodName == o.mMethodName;
    }
    public override int GetHashCode() { return mCallback != null ? mCallback.GetHashCode() : (mMethodName ?? "").GetHashCode(); }

    public override string ToString()
    {
        if (mCallback != null) return mCallback.Method.DeclaringType.Name + "/" + mCallback.Method.Name;
        return (ReferenceEquals(mTarget, null) ? "(none)" : mTarget.GetType().Name) + "/" + mMethodName;
    }
}
