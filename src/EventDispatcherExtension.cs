/*
 * Extension methods on MonoBehaviour that forward to the EventDispatcher singleton, so any script
 * can register for or post events without a dispatcher reference.
 */
using UnityEngine;
using System;

public static class EventDispatcherExtension
{
    public static void RegisterListener (this MonoBehaviour sender, EventID eventID, Action <Component, object> callback)
    {
        // The sender is not passed on here; only the event id and callback are registered.
        EventDispatcher.Instance.RegisterListener(eventID, callback);
    }

    public static void PostEvent (this MonoBehaviour sender, EventID eventID, object param)
    {
        // The posting behaviour is passed on as the event source.
        EventDispatcher.Instance.PostEvent(eventID, sender, param);
    }
    public static void PostEvent (this MonoBehaviour sender, EventID eventID)
    {
        EventDispatcher.Instance.PostEvent(eventID, sender, null);
    }
}
