/*
 * Shows an earned ruby amount with a count-up animation and lets the player collect it. Init
 * stores the amount and keeps the collect button disabled until the animation coroutine finishes.
 * Collecting triggers haptic feedback and invokes OnButtonTap. When WillSpawnRubies is set, it
 * also hides the content and spawns pooled ruby pieces, passing 1 instead of 0 to Close.
 */
using System;
using System.Collections;
using GarnoNo;
using GarnoNo.Popup;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PopupOfflineEarnings : PopupBase
{
    [SerializeField]
    protected GameObject content;

    [SerializeField]
    protected TextMeshProUGUI amountText;

    [SerializeField]
    protected Button collectButton;

    public float AnimTime = 1f;

    public UnityAction OnButtonTap;

    public bool WillSpawnRubies;

    public bool WillAbbrivate;
    
    private int rubyGained;

    public virtual void Init(ulong rubyAmount)
    {
        // Convert.ToInt32 throws OverflowException for amounts above int.MaxValue.
        rubyGained = Convert.ToInt32(rubyAmount);
        collectButton.interactable = false;

        StartCoroutine(ShowRoutine());
    }

    private IEnumerator ShowRoutine()
    {
        var animTime = AnimTime;

        var startValue = 0;
        var endValue = rubyGained;

        float timer = 0;

        // t = timer / AnimTime runs from 0 toward 1. For example, with AnimTime 1 and an amount of
        // 500, the text shows 250 at timer 0.5; rounding keeps the displayed value whole.
        while(timer <= animTime)
        {
            var t = timer / animTime;
            var result = Mathf.RoundToInt(Mathf.Lerp(startValue, endValue, t));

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

        // The button stays locked until the final value is shown, so the player can't collect
        // mid-count.
        collectButton.interactable = true;
    }

    public void OnCollectButtonTap()
    {
        GarnoNo.Haptic.iOSHapticFeedback.Instance.Trigger(GarnoNo.Haptic.iOSHapticFeedback.iOSFeedbackType.ImpactLight);

        if(OnButtonTap != null)
        {
            OnButtonTap();
        }

        if (WillSpawnRubies)
        {
            content.SetActive(false);
            SpawnRubies();
        }

        Close(WillSpawnRubies ? 1f : 0f);
    }

    public void SpawnRubies()
    {
        // The int overload of Random.Range excludes the maximum, giving 40 to 49 pieces.
        var numRubies = UnityEngine.Random.Range(40, 50);

        for (int i = 0; i < numRubies; i++)
        {
            var rubyPiece = GarnoNo.MonoSingleton<ObjectPooler>.Instance.GetPooledObject<UIRubyPiece>();
            // Pieces are parented to the popup's parent rather than to the popup itself, which
            // places them outside this popup's hierarchy.
            rubyPiece.transform.SetParent(transform.parent);

            rubyPiece.StartAnimation();
        }
    }
}
