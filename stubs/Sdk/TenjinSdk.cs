// Stand-in for the Tenjin SDK's BaseTenjin and AndroidTenjin (the static Tenjin is the game's own, in src/): plain, connections are logged, sent events recorded and logged.
using System.Collections.Generic;
using UnityEngine;

public abstract class BaseTenjin : MonoBehaviour
{
    private readonly List<string> m_SentEvents = new List<string>();
    private string m_ApiKey;

    /// <summary>Not SDK API: the event names sent, in order.</summary>
    public IReadOnlyList<string> SentEvents => m_SentEvents;

    public void Init(string apiKey)
    {
        m_ApiKey = apiKey;
    }

    public void Init(string apiKey, string sharedSecret)
    {
        m_ApiKey = apiKey;
    }

    public void Connect()
    {
        if (string.IsNullOrEmpty(m_ApiKey))
        {
            Debug.LogWarning("Tenjin: Connect before Init");
            return;
        }
        Debug.Log("Tenjin: connected");
    }

    public void SendEvent(string eventName)
    {
        if (string.IsNullOrEmpty(m_ApiKey))
        {
            Debug.LogWarning("Tenjin: SendEvent before Init");
            return;
        }
        m_SentEvents.Add(eventName);
        Debug.Log("Tenjin: event " + eventName + " sent");
    }
}

public class AndroidTenjin : BaseTenjin
{
}
