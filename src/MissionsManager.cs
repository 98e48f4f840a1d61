/*
 * Tracks an ordered list of missions, exactly one of which is worked on at a time. The active
 * mission is the first one that is neither skipped nor completed, or -1 when none remains.
 * UpdateMissions recomputes it after each skip, claim or completion and then fires
 * OnMissionsUpdate. Progress events reach only the active mission, and only when its type matches.
 */
using GarnoNo;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class MissionsManager : MonoSingleton<MissionsManager>
{
    /// <summary>
    /// This is a single delegate field that MissionsPopup assigns rather than adds to, so only one
    /// listener is active at a time.
    /// </summary>
    public UnityAction OnMissionsUpdate;

    public ReorderableListBaseMission Missions;

    /// <summary>
    /// The skip price grows with each skip. For example, a base of 10 with an increment of 5 and
    /// two skipped missions gives 10 + 2×5 = 20.
    /// </summary>
    public int CurrentSkipPrice { get { return GameManager.Instance.GameSettings.BaseSkipPrice + GetSkippedMissionCount() * GameManager.Instance.GameSettings.IncrementalSkipPrice; } }

    public int ActiveMission { get; private set; }

    void Awake()
    {
    }

    void Start()
    {

        foreach (var mission in Missions.List)
        {
            mission.Initialize();
        }

        UpdateMissions();
    }

    public void EventReport(MissionsType type, int value)
    {

        // The bounds check also covers ActiveMission being -1 after every mission is done. Values
        // of a different type are ignored.
        if (Missions.List.Count > ActiveMission && ActiveMission >= 0)
        {
            var mission = Missions[ActiveMission];

            if (mission.Type == type)
            {
                mission.EnterValue(value);
            }
        }
    }

    public BaseMission GetCurrentActiveMission()
    {
        BaseMission result = null;

        if (Missions.List.Count > ActiveMission && ActiveMission >= 0)
        {
            result = Missions[ActiveMission];
        }

        return result;
    }
    public void CheckMissionCompleted()
    {
        if (Missions.List.Count > ActiveMission && ActiveMission >= 0)
        {
            var mission = Missions[ActiveMission];

            if (mission.CompletionCheck())
            {
                mission.CompleteMission();
                UpdateMissions();
            }
        }
    }

    public bool IsActive(int index)
    {
        return ActiveMission == index;
    }

    public void MissionSkipped(int index)
    {
        // The index is the 1-based row number from MissionButton.
        var mission = Missions[index - 1];
        mission.SkipMission();
        UpdateMissions();
    }

    public void MissionClaimed(int index, Transform rubyIcon)
    {
        var mission = Missions[index - 1];
        mission.ClaimReward();
        // The reward is added through the currency panel's animation, starting at the row's ruby
        // icon.
        GameManager.Instance.CurrencyPanel.AddValueWithAnimation(rubyIcon, mission.Reward, true);
        UpdateMissions();
    }

    void UpdateMissions()
    {
        ActiveMission = -1;

        // The loop stops at the first open mission, so later missions stay inactive even if
        // earlier ones are claimed.
        for (int i = 0; i < Missions.List.Count; i++)
        {
            var mission = Missions[i];

            if (!mission.IsSkipped && !mission.IsCompleted)
            {
                ActiveMission = i;
                break;
            }
        }

        if (OnMissionsUpdate != null)
        {
            OnMissionsUpdate();
        }
    }

    public int GetUnclaimedMissionCount()
    {
        return Missions.List.Count(p => p.IsCompleted && !p.IsClaimed);
    }

    public int GetSkippedMissionCount()
    {
        return Missions.List.Count(o => o.IsSkipped);
    }
}
