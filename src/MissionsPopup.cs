/*
 * Builds the missions list popup. Init fills it with one pooled MissionButton per mission, marks
 * newly finished missions as completed, and redraws every row whenever MissionsManager reports an
 * update. A coroutine waits for layout, scrolls so the active mission sits in view and pops in a
 * window of seven rows around it. CloseButtonPressed detaches the update callback before closing.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using GarnoNo;
using GarnoNo.Popup;

public class MissionsPopup : PopupBase
{
    [SerializeField]
    private RectTransform missionsList;
    [SerializeField]
    private ScrollRect scroll;

    private List<MissionButton> buttons;

    void Start()
    {

    }

    void Update()
    {

    }

    public void Init(float delay)
    {
        SoundManager.PlaySound(AudioTypes.Popup);

        buttons = new List<MissionButton>();

        var missions = MissionsManager.Instance.Missions.List;

        for (int i = 0; i < missions.Count; i++)
        {
            var mission = missions[i];
            // Missions that reached their target are marked completed here, before the rows are
            // drawn.
            if (mission.CompletionCheck())
            {
                mission.CompleteMission();
            }

            var button = ObjectPooler.Instance.GetPooledObject<MissionButton>();
            button.transform.SetParent(missionsList);
            button.transform.localScale = Vector3.one;

            button.MissionInfo = mission;
            button.Initialize(i + 1, MissionsManager.Instance.IsActive(i));
            button.Popup = this;

            buttons.Add(button);
        }

        Debug.Log("count mission " + buttons.Count);

        // Assigning the callback replaces any earlier listener. It is set to null again in
        // CloseButtonPressed.
        MissionsManager.Instance.OnMissionsUpdate = () =>
        {
            UpdateButtons();
        };

        StartCoroutine(HandleScrollAndPop(delay));
    }

    IEnumerator HandleScrollAndPop(float delay)
    {
        // The coroutine waits for the frame to end and forces a layout rebuild, so the content
        // size is correct before the scroll position is set.
        yield return new WaitForEndOfFrame();

        LayoutRebuilder.ForceRebuildLayoutImmediate(scroll.content);

        var activeMission = MissionsManager.Instance.ActiveMission;

        // The active mission is mapped to a vertical scroll position that stays within 0 to 1.
        // With 10 missions this is InverseLerp(7, 2, active-1): mission 0 gives 1 (top), mission 4
        // gives 0.8, and mission 8 gives 0 (bottom).
        var scrollT = Mathf.InverseLerp(MissionsManager.Instance.Missions.List.Count - 3, 2, activeMission - 1);
        OnScrollUpdate(scrollT);

        int popStart = 0;

        // This picks seven rows around the active mission. With 10 missions, active 5 gives rows 2
        // to 8, and active 8 gives rows 3 to 9.
        if (activeMission < 3)
        {
            popStart = 0;
        }
        else if (activeMission > MissionsManager.Instance.Missions.List.Count - 4)
        {
            popStart = MissionsManager.Instance.Missions.List.Count - 7;
        }
        else
        {
            popStart = activeMission - 3;
        }


        var popInDelayStep = 0.1f;

        var popInDelay = delay;

        for (int i = popStart; i < popStart + 7; i++)
        {
            var missionButton = buttons[i];
            // Each row pops in 0.1s after the previous one, starting at the given delay.
            missionButton.PopIn(popInDelay);
            popInDelay += popInDelayStep;
        }

    }

    public void ScrollToNewMission()
    {

        var activeMission = MissionsManager.Instance.ActiveMission;

        float t = Mathf.InverseLerp(MissionsManager.Instance.Missions.List.Count - 3, 2, activeMission - 1);

        // The tween runs from the current position to the new one and calls OnScrollUpdate on
        // every step.
        iTween.ValueTo(gameObject, iTween.Hash("from", scroll.verticalNormalizedPosition, "to", t, "time", 0.5f, "easetype", iTween.EaseType.easeOutSine, "onupdate", nameof(OnScrollUpdate)));
    }

    void OnScrollUpdate(float val)
    {
        scroll.verticalNormalizedPosition = val;
    }

    void UpdateButtons()
    {
        for (int i = 0; i < buttons.Count; i++)
        {
            var button = buttons[i];
            button.Initialize(i + 1, MissionsManager.Instance.IsActive(i));
        }
    }

    public void CloseButtonPressed()
    {
        MissionsManager.Instance.OnMissionsUpdate = null;
        Close(0f);
    }
}
