using GarnoNo;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

// helps with bonus amount button for ruby count, when we close ad video it gives given specific ruby amount to player
public class RubyBonusButton : RGMonoBehaviour
{
    [SerializeField] private TextMeshProUGUI bonusAmountText;

    public UnityAction OnRewardCollected;
    bool isRewarded;

    /// <summary>
    /// Guards against adding the handlers twice, so repeated taps subscribe only once and one ad
    /// close grants rubies once.
    /// </summary>
    bool isEventsAdded;

    private void Start()
    {
        // to sure it shows the amount in text
        bonusAmountText.text = GameManager.Instance.GameSettings.BonusRubyButtonIncrease.ToString();
    }

    // on tapping add listeners and show the rewarded video
    public void OnTap()
    {
        // Subscribes before showing the ad so that callbacks raised by the ad are received.
        AddEventsHandler();

        AdsManager.Instance.ShowRewarded();
    }

    public void RubyBonusScaleOut()
    {
        iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.25f,
            "easetype", iTween.EaseType.easeInBack, "oncomplete", "OnHideAnimationComplete"));
    }

    public void RubyBonusScaleIn()
    {
        iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", 0.25f,
            "easetype", iTween.EaseType.easeOutBack));
    }


    /// <summary>
    /// iTween calls this by name through the "oncomplete" entry in RubyBonusScaleOut, so renaming
    /// it stops the button from hiding.
    /// </summary>
    private void OnHideAnimationComplete()
    {
        gameObject.SetActive(false);
    }

    // Hand listener to get callbacks from Ad Manager
    public void AddEventsHandler()
    {
        if (isEventsAdded == false)
        {
            isEventsAdded = true;
            AdsController.OnRewardedVideoComplete += OnRewardedVideoReceivedRewardEvent;
            AdsController.OnRewardedVideoClosed += OnRewardedVideoClosedEvent;
            AdsController.OnRewardedVideoFailed += OnRewardedVideoFailedToPlayEvent;
        }
    }

    public void Shake()
    {
        if (gameObject.activeInHierarchy)
        {
            iTween.ShakeRotation(gameObject, iTween.Hash("z", 10f, "time", 0.3f,
                "easetype", iTween.EaseType.linear));
        }
    }

    // Remove listeners from ad manager to stop it handling rewards this button did not request
    public void RemoveEvents()
    {
        if (isEventsAdded == true)
        {
            isEventsAdded = false;
            try
            {
                AdsController.OnRewardedVideoComplete -= OnRewardedVideoReceivedRewardEvent;
                AdsController.OnRewardedVideoClosed -= OnRewardedVideoClosedEvent;
                AdsController.OnRewardedVideoFailed -= OnRewardedVideoFailedToPlayEvent;
            }
            catch
            {
            }
        }
    }

    // if reward cant play remove events
    void OnRewardedVideoFailedToPlayEvent()
    {
        RemoveEvents();
    }

    // Acion of we get reward from video add
    void OnRewardedVideoReceivedRewardEvent()
    {
        Debug.Log("Get Unity Rewarded");
        isRewarded = true;
    }

    // Callback if video closed reward the player and remove event listeners
    void OnRewardedVideoClosedEvent()
    {
        // Rubies are granted only if the complete event fired before the close, so closing early
        // grants nothing. The flag is cleared first so a later close cannot grant again.
        if (isRewarded == true)
        {
            Debug.Log("Rewarded Closed " + isRewarded);
            isRewarded = false;

            if (GameManager.Instance.CurrencyPanel != null)
            {
                GameManager.Instance.CurrencyPanel.AddValueWithAnimation(transform,
                    GameManager.Instance.GameSettings.BonusRubyButtonIncrease, true);
            }


            SoundManager.PlaySound(AudioTypes.RubyBonus);

            OnRewardCollected?.Invoke();
        }

        // Runs on every close, rewarded or not, so the next tap subscribes again.
        RemoveEvents();
    }


    /// <summary>
    /// Disabling the button, including the hide at the end of the scale-out, drops the listeners so
    /// a hidden button never grants rubies.
    /// </summary>
    private void OnDisable()
    {
        RemoveEvents();
    }
}
