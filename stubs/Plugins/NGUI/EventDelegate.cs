// Replacement of the NGUI interface library: EventDelegate, the callback lists of the widgets.
// A callback on a MonoBehaviour is also kept as that behaviour and its method name, so that
// Instantiate points the copy of a widget at the copy of its target, as the engine's
// serialization does.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [SerializeField] MonoBehaviour target;
    [SerializeField] string methodName;
    [NonSerialized] Callback callback;

    /// <summary>Adds the callback to the list unless it is already there.</summary>
    public static void Add(List<EventDelegate> list, Callback callback)
    {
        if (list == null || callback == null)
        {
            return;
        }
        EventDelegate added = new EventDelegate();
        added.callback = callback;
        MonoBehaviour behaviour = callback.Target as MonoBehaviour;
        if (behaviour != null && callback.GetInvocationList().Length == 1)
        {
            added.target = behaviour;
            added.methodName = callback.Method.Name;
        }
        foreach (EventDelegate d in list)
        {
            if (d.Same(added))
            {
                return;
            }
        }
        list.Add(added);
    }

    /// <summary>Calls every callback of the list; one whose target behaviour was destroyed is skipped.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
        {
            return;
        }
        foreach (EventDelegate d in list.ToArray())
        {
            d.Execute();
        }
    }

    bool Same(EventDelegate other)
    {
        if (methodName != null)
        {
            return ReferenceEquals(target, other.target) && methodName == other.methodName;
        }
        return callback != null && callback.Equals(other.callback);
    }

    void Execute()
    {
        if ((object)target != null)
        {
            if (target == null)
            {
                return;
            }
            if (callback == null || !ReferenceEquals(callback.Target, target))
            {
                MethodInfo method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (method == null)
                {
                    Debug.LogError("EventDelegate: " + target.GetType().Name + " has no method " + methodName);
                    return;
                }
                callback = (Callback)Delegate.CreateDelegate(typeof(Callback), target, method);
            }
        }
        if (callback != null)
        {
            callback();
        }
    }
}
