/*
 * Shows offline earnings like its base popup, but keeps the amount as a ulong instead of
 * converting it with Convert.ToInt32, which throws above int.MaxValue. Init stores the amount,
 * locks the collect button and starts a coroutine that counts the displayed number up from zero,
 * then shows the exact total and unlocks the button.
 */
using System.Collections;
using GarnoNo;
using UnityEngine;

public class PopupIdleOfflineEarnings : PopupOfflineEarnings
{
    private ulong rubyGained;

    /// <summary>
    /// Replaces the base Init entirely, so the base class's own count-up routine is not started for
    /// this popup.
    /// </summary>
    public override void Init(ulong rubyAmount)
    {
        rubyGained = rubyAmount;
        collectButton.interactable = false;

        StartCoroutine(ShowRoutine());
    }

    private IEnumerator ShowRoutine()
    {
        var animTime = AnimTime;

        var startValue = (ulong)0;
        var endValue = rubyGained;

        float timer = 0;

        // Updates once per frame until the timer passes AnimTime; the last frame's t can stop
        // short of 1, so the exact total is written after the loop.
        while (timer <= animTime)
        {
            var t = timer / animTime;
            var result = GarnoNo.Helper.Lerp(startValue, endValue, t);

            if (WillAbbrivate)
            {
                amountText.text = result.AbbrivateNum();
            }
            else
            {
                amountText.text = result.ToString();
            }

            timer += TimeManager.DeltaTime;
            yield return null;
        }

        if (WillAbbrivate)
        {
            amountText.text = endValue.AbbrivateNum();
        }
        else
        {
            amountText.text = endValue.ToString();
        }

        collectButton.interactable = true;
    }
}
