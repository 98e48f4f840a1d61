// Stand-in plumbing shared by the SDK stand-ins, not SDK API: the switch that makes an ad network have no ad, fail or be skipped, the next-frame delivery of ad callbacks, and one reset for tests.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum AdAvailability
{
    Filled,
    NoFill,
    ShowFails,
    Skipped
}

public static class SdkStandIn
{
    /// <summary>Back to a fresh device: ads filled, nothing initialised, no handlers, no approvals, nothing recorded.</summary>
    public static void Reset()
    {
        IronSource.ResetStandIn();
        UnityEngine.Advertisements.Advertisement.ResetStandIn();
        Facebook.Unity.FB.ResetStandIn();
        UnityEngine.Purchasing.StoreStandIn.Reset();
        Social.ResetStandIn();
        AdCallbacks.Clear();
    }
}

/// <summary>Delivers ad callbacks on the frame after the call that caused them, as an SDK reports from its own thread.</summary>
internal sealed class AdCallbacks : MonoBehaviour
{
    private static AdCallbacks s_Instance;
    private readonly Queue<Action> m_Pending = new Queue<Action>();

    internal static void Post(Action callback)
    {
        if (s_Instance == null)
        {
            bool buildingAssets = Engine.BuildingAssets;
            Engine.BuildingAssets = false;
            var host = new GameObject("AdCallbacks") { hideFlags = HideFlags.HideAndDontSave };
            DontDestroyOnLoad(host);
            s_Instance = host.AddComponent<AdCallbacks>();
            Engine.BuildingAssets = buildingAssets;
        }
        s_Instance.m_Pending.Enqueue(callback);
    }

    internal static void Clear()
    {
        if (s_Instance != null) s_Instance.m_Pending.Clear();
    }

    private void Update()
    {
        for (int count = m_Pending.Count; count > 0 && m_Pending.Count > 0; count--)
            m_Pending.Dequeue()();
    }
}
