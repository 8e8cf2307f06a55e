// Stand-in for NGUI's EventDelegate (the NGUI plug-in is not available here).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// A callback, or a named method on a target with parameters, run by Execute.
/// </summary>
public class EventDelegate
{
    public delegate void Callback();

    public class Parameter
    {
        public object value;
        public Type expectedType = typeof(void);
    }

    public Parameter[] parameters = new Parameter[0];

    private Callback mCallback;
    private MonoBehaviour mTarget;
    private MethodInfo mMethod;

    public EventDelegate(Callback call)
    {
        mCallback = call;
    }

    /// <summary>
    /// Binds the named instance method; parameters gets one slot per parameter of that method.
    /// </summary>
    public EventDelegate(MonoBehaviour target, string methodName)
    {
        mTarget = target;
        mMethod = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (mMethod != null)
        {
            parameters = new Parameter[mMethod.GetParameters().Length];
        }
    }

    /// <summary>
    /// Runs the callback or method; false when there is nothing to run (or the target is destroyed).
    /// </summary>
    public bool Execute()
    {
        if (mCallback != null)
        {
            mCallback();
            return true;
        }
        if (mMethod == null || mTarget == null)
        {
            return false;
        }
        object[] args = new object[parameters.Length];
        for (int i = 0; i < args.Length; i++)
        {
            args[i] = parameters[i] != null ? parameters[i].value : null;
        }
        mMethod.Invoke(mTarget, BindingFlags.DoNotWrapExceptions, null, args, null);
        return true;
    }

    /// <summary>
    /// Replaces everything in the list with the one callback.
    /// </summary>
    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        EventDelegate del = new EventDelegate(callback);
        list.Clear();
        list.Add(del);
        return del;
    }

    public static void Add(List<EventDelegate> list, EventDelegate del)
    {
        if (!list.Contains(del))
        {
            list.Add(del);
        }
    }

    /// <summary>
    /// Runs every delegate of the list, in order, over a copy so callbacks may change the list.
    /// </summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
        {
            return;
        }
        foreach (EventDelegate del in list.ToArray())
        {
            del.Execute();
        }
    }
}
