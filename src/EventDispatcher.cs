using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene-independent message hub: listeners register per EventID and PostEvent calls each of them
/// with the sender and a parameter. A listener whose object has been destroyed is dropped instead
/// of called.
/// </summary>
public class EventDispatcher : MonoBehaviour
{
    private static EventDispatcher instance;

    private readonly Dictionary<EventID, List<Action<Component, object>>> listeners =
        new Dictionary<EventID, List<Action<Component, object>>>();

    /// <summary>
    /// Never null: one is created, and kept across scene loads, on first use.
    /// </summary>
    public static EventDispatcher Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<EventDispatcher>();

                if (instance == null)
                {
                    var dispatcherObject = new GameObject(typeof(EventDispatcher).Name);
                    instance = dispatcherObject.AddComponent<EventDispatcher>();
                    DontDestroyOnLoad(dispatcherObject);
                }
            }

            return instance;
        }
    }

    public void RegisterListener(EventID eventID, Action<Component, object> callback)
    {
        if (callback == null)
        {
            return;
        }

        List<Action<Component, object>> callbacks;
        if (!listeners.TryGetValue(eventID, out callbacks))
        {
            callbacks = new List<Action<Component, object>>();
            listeners.Add(eventID, callbacks);
        }

        callbacks.Add(callback);
    }

    public void PostEvent(EventID eventID, Component sender, object param)
    {
        List<Action<Component, object>> callbacks;
        if (!listeners.TryGetValue(eventID, out callbacks))
        {
            return;
        }

        callbacks.RemoveAll(IsListenerDestroyed);

        // A listener may register or post again while being called, so a copy is walked.
        foreach (var callback in callbacks.ToArray())
        {
            callback(sender, param);
        }
    }

    private static bool IsListenerDestroyed(Action<Component, object> callback)
    {
        var owner = callback.Target as UnityEngine.Object;
        return !ReferenceEquals(owner, null) && owner == null;
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}
