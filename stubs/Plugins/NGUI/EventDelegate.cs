// Stands in for NGUI's EventDelegate (NGUI by Tasharen Entertainment): not NGUI's code.
// A delegate to run on an event: a callback, or a method found by name on a target behaviour.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    private MonoBehaviour _target;
    private string _methodName;
    private Callback _callback;

    public EventDelegate(Callback call)
    {
        _callback = call;
    }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        _target = target;
        _methodName = methodName;
    }

    // Runs the callback, or the target's method of that name (without parameters).
    public bool Execute()
    {
        if (_callback != null)
        {
            _callback();
            return true;
        }
        if (_target == null || string.IsNullOrEmpty(_methodName))
        {
            return false;
        }
        MethodInfo method = FindMethod(_target.GetType(), _methodName);
        if (method == null)
        {
            Debug.LogError("Could not find method '" + _methodName + "' on " + _target.GetType());
            return false;
        }
        method.Invoke(_target, null);
        return true;
    }

    private static MethodInfo FindMethod(Type type, string name)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type t = type; t != null; t = t.BaseType)
        {
            MethodInfo method = t.GetMethod(name, flags, null, Type.EmptyTypes, null);
            if (method != null)
            {
                return method;
            }
        }
        return null;
    }

    // Runs every delegate of the list (a copy, so a delegate may change the list).
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
        {
            return;
        }
        EventDelegate[] copy = list.ToArray();
        for (int i = 0; i < copy.Length; i++)
        {
            if (copy[i] != null)
            {
                copy[i].Execute();
            }
        }
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        EventDelegate del = new EventDelegate(callback);
        list.Add(del);
        return del;
    }
}
