using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Delivers named notifications to the GameObjects that registered for them, by calling the
/// registered method name with one argument on each component that has it (private methods too).
/// </summary>
public class ObserverCenter
{
    private static ObserverCenter mInstance;
    private Dictionary<string, List<Notification>> observers = new Dictionary<string, List<Notification>>();

    public static ObserverCenter Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new ObserverCenter();
            }
            return mInstance;
        }
    }

    public void AddObserver(string notificationName, string methodName, GameObject observer)
    {
        List<Notification> list;
        if (!observers.TryGetValue(notificationName, out list))
        {
            list = new List<Notification>();
            observers[notificationName] = list;
        }
        // Registering the same method twice for one object keeps a single entry.
        if (list.Exists(x => x.Receiver == observer && x.MethodName == methodName))
            return;
        list.Add(new Notification { MethodName = methodName, Receiver = observer });
    }

    public void RemoveObserver(GameObject observer)
    {
        foreach (List<Notification> list in observers.Values)
        {
            list.RemoveAll(x => x.Receiver == observer);
        }
    }

    public void PostNotification(string notificationName, object data)
    {
        List<Notification> list;
        if (!observers.TryGetValue(notificationName, out list))
            return;
        // A copy, because a receiver may add or remove observers while handling the call.
        foreach (Notification entry in list.ToArray())
        {
            // Destroyed objects compare equal to null and are dropped.
            if (entry.Receiver == null)
            {
                list.Remove(entry);
                continue;
            }
            entry.Data = data;
            Deliver(entry);
        }
    }

    private void Deliver(Notification entry)
    {
        foreach (MonoBehaviour component in entry.Receiver.GetComponents<MonoBehaviour>())
        {
            MethodInfo method = FindMethod(component.GetType(), entry.MethodName);
            if (method == null)
                continue;
            try
            {
                method.Invoke(component, new object[] { entry.Data });
            }
            catch (Exception ex)
            {
                // One failing receiver must not stop the others or the caller's message loop.
                Tools.LogError("ObserverCenter " + entry.MethodName + ": " + (ex.InnerException ?? ex), null, true);
            }
        }
    }

    private static MethodInfo FindMethod(Type type, string methodName)
    {
        // Private methods of base classes are not returned by GetMethods on the subclass, so the
        // hierarchy is walked.
        for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (MethodInfo method in t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                if (method.Name == methodName && method.GetParameters().Length == 1)
                    return method;
            }
        }
        return null;
    }
}
