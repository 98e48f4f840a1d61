/*
 * Shows one car in the market and handles its unlock and select actions. Setup stores the car
 * data, draws the buttons and starts an endless bobbing coroutine offset by a phase. Taps on
 * select, buy, video or social buttons lead to UnlockItem and SelectButtonPressed. Those write the
 * selected car id and call back into the owning MarketHandler to refresh every item and scroll.
 * Rewarded-video handlers are attached per press and detached on close, failure or disable.
 */
using System.Collections;
using GarnoNo;
using GarnoNo.Haptic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MarketCarItem : RGMonoBehaviour
{
    [SerializeField]
    private Sprite belvotecInstagram;
    [SerializeField]
    private Sprite rubyInstagram;
    [SerializeField]
    private Image carImage;
    [SerializeField]
    private Image carShadow;
    [SerializeField]
    private Image instagramButtonBg;
    [SerializeField]
    private TextMeshProUGUI priceText;
    [SerializeField]
    private TextMeshProUGUI videoText;
    [SerializeField]
    private GameObject instagramButton;
    [SerializeField]
    private GameObject videoButton;
    [SerializeField]
    private GameObject dailyButton;
    [SerializeField]
    private GameObject selectButton;
    [SerializeField]
    private GameObject selectedIcon;
    [SerializeField]
    private MarketBuyButton buyButton;
    [HideInInspector]
    public RubyBonusButton RubyBonus;
    public int Index;
    public UnityAction<int> OnTapEvent;
    [HideInInspector]
    public CarSetup itemDetail;
    [HideInInspector]
    public MarketHandler Handler;
    private bool isEventsAdded;

    /// <summary>
    /// True only for cars bought with rubies that are still locked; MarketHandler picks its random
    /// unlock from these.
    /// </summary>
    public bool IsEligibleForRandom
    {
        get
        {
            return itemDetail.UnlockType == CarUnlockType.WithRubies && !itemDetail.IsUnlocked;
        }
    }

    /// <summary>
    /// Handler and Index are expected to be set before this, as MarketHandler does, because later
    /// button presses call back into Handler.
    /// </summary>
    public void Setup(CarSetup setup, float phasing)
    {
        itemDetail = setup;
        UpdateButton();
        StartCoroutine(HandleAnimation(phasing));
    }

    /// <summary>
    /// Hides every action control first, then enables at most one: the selected icon or select
    /// button for unlocked cars, or the control for the unlock type. An unlock type outside the
    /// four cases shows nothing.
    /// </summary>
    public void UpdateButton()
    {
        carImage.sprite = itemDetail.Image;
        carShadow.sprite = itemDetail.Image;

        instagramButton.SetActive(false);
        videoButton.SetActive(false);
        dailyButton.SetActive(false);
        buyButton.gameObject.SetActive(false);

        selectButton.SetActive(false);
        selectedIcon.SetActive(false);

        // Unlocked cars are drawn in full colour; locked ones are drawn as a black silhouette
        // below.
        if (itemDetail.IsUnlocked)
        {
            carImage.color = Color.white;

            if (CarUserDataManager.Instance.SelectedCarId == itemDetail.Id)
            {
                selectedIcon.SetActive(true);
            }
            else
            {
                selectButton.SetActive(true);
            }
        }
        else
        {
            carImage.color = Color.black;

            switch (itemDetail.UnlockType)
            {
                case CarUnlockType.VideoWatch:
                    videoButton.SetActive(true);
                    // Shows the videos still needed, e.g. ValueToUnlock 3 with AccumulatedValue 1
                    // gives "x 2".
                    videoText.text = $"x {itemDetail.ValueToUnlock - itemDetail.AccumulatedValue}";
                    break;

                case CarUnlockType.WithRubies:
                    buyButton.gameObject.SetActive(true);

                    // Affordability is rechecked on every refresh, so the dimmed state follows the
                    // current currency.
                    var canAfford = MonoSingleton<GameManager>.Instance.CanAfford(itemDetail.ValueToUnlock);
                    buyButton.SetAffordState(canAfford);

                    priceText.text = $"x {itemDetail.ValueToUnlock}";
                    break;

                case CarUnlockType.DailyReward:
                    // Only the car within one claim of unlocking is shown in colour, e.g.
                    // ValueToUnlock 5 with ClaimedCars 4 gives 1 (white), with 3 gives 2 (black).
                    if (itemDetail.ValueToUnlock - MonoSingleton<DailyRewardsManager>.Instance.ClaimedCars > 1)
                    {
                        carImage.color = Color.black;
                    }
                    else
                    {
                        carImage.color = Color.white;
                    }

                    dailyButton.SetActive(true);
                    break;

                case CarUnlockType.LikeSocial:
                    // The key decides which social button artwork appears, and
                    // InstagramButtonPressed uses the same key to pick the profile opened.
                    if (itemDetail.Key == "CarInstagramRuby")
                    {
                        instagramButtonBg.sprite = rubyInstagram;
                    }
                    else
                    {
                        instagramButtonBg.sprite = belvotecInstagram;
                    }

                    instagramButton.SetActive(true);
                    break;
            }
        }
    }

    public void OnTap()
    {
        // Plays a light haptic tap, then reports this item's Index to any subscriber.
        iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);

        if (OnTapEvent != null)
        {
            OnTapEvent.Invoke(Index);
        }
    }

    public void ChangeState(MarketItemState state)
    {
    }

    /// <summary>
    /// Bobs the car image up to MaxCarAnimationHeight along the settings curve, looping forever
    /// until the coroutine is stopped. phasing is wrapped into [0, 1) and sets where in the loop
    /// the timer starts, e.g. phase 0.3 with an animation time of 2 starts the timer at 0.6.
    /// </summary>
    public IEnumerator HandleAnimation(float phasing = 0)
    {
        phasing = Mathf.Repeat(phasing, 1f);

        var animationTime = MonoSingleton<GameManager>.Instance.GameSettings.CarMarketAnimationTime;
        var timer = Mathf.Lerp(0, animationTime, phasing);

        var curve = MonoSingleton<GameManager>.Instance.GameSettings.CarMarketAnimation;
        var rt = carImage.GetComponent<RectTransform>();

        // Both end points are captured once from the image's position when the coroutine starts.
        var maxAnimPos = rt.anchoredPosition +
            Vector2.up * MonoSingleton<GameManager>.Instance.GameSettings.MaxCarAnimationHeight;
        var minAnimPos = rt.anchoredPosition;

        while (true)
        {
            // The timer keeps advancing even while motion is paused below, so the car stays in
            // phase with its neighbours when it starts moving.
            timer += TimeManager.DeltaTime;
            timer = Mathf.Repeat(timer, animationTime);

            // Locked cars other than daily rewards stay still at their current position.
            if (itemDetail.UnlockType != CarUnlockType.DailyReward && !itemDetail.IsUnlocked)
            {
                yield return null;
                continue;
            }

            // Daily reward cars move only once they are within one claim of unlocking, matching
            // the colour rule in UpdateButton.
            if (itemDetail.UnlockType == CarUnlockType.DailyReward &&
                itemDetail.ValueToUnlock - MonoSingleton<DailyRewardsManager>.Instance.ClaimedCars > 1)
            {
                yield return null;
                continue;
            }

            var tCurve = timer / animationTime;
            var tPos = curve.Evaluate(tCurve);

            // The curve value picks a point between the resting and raised positions.
            rt.anchoredPosition = Vector2.Lerp(minAnimPos, maxAnimPos, tPos);

            yield return null;
        }
    }

    /// <summary>
    /// Selecting writes the new id first so Handler.UpdateUI redraws every item, and
    /// ScrollToSelected locates this car by that id.
    /// </summary>
    public void SelectButtonPressed()
    {
        CarUserDataManager.Instance.SelectedCarId = itemDetail.Id;
        Handler.UpdateUI();
        Handler.ScrollToSelected();
        MonoSingleton<GameManager>.Instance.UpdateSelectedCar();
        selectedIcon.GetComponent<Animator>().SetTrigger("Selected");
    }

    public void InstagramButtonPressed()
    {
        if (itemDetail.Key == "CarInstagramRuby")
        {
            Application.OpenURL("instagram://user?username=examplestudio");
        }
        else
        {
            Application.OpenURL("instagram://user?username=examplepublisher");
        }

        // The unlock follows 0.2 seconds after the profile is opened.
        Invoke(nameof(UnlockItem), 0.2f);
    }

    public void VideoButtonPressed()
    {
        // Handlers are attached before the ad is shown so the reward callback can reach this item.
        AddEventsHandler();
        MonoSingleton<AdsManager>.Instance.ShowRewarded();
    }

    /// <summary>
    /// Removing first means pressing the video button twice never subscribes the handlers twice.
    /// </summary>
    public void AddEventsHandler()
    {
        RemoveEvents();
        isEventsAdded = true;
        AdsController.OnRewardedVideoComplete += OnRewardedVideoReceivedRewardEvent;
        AdsController.OnRewardedVideoClosed += OnRewardedVideoClosedEvent;
        AdsController.OnRewardedVideoFailed += OnRewardedVideoFailedToPlayEvent;
    }

    /// <summary>
    /// The flag ensures unsubscribing happens only when handlers were actually added.
    /// </summary>
    public void RemoveEvents()
    {
        if (isEventsAdded)
        {
            isEventsAdded = false;
            AdsController.OnRewardedVideoComplete -= OnRewardedVideoReceivedRewardEvent;
            AdsController.OnRewardedVideoClosed -= OnRewardedVideoClosedEvent;
            AdsController.OnRewardedVideoFailed -= OnRewardedVideoFailedToPlayEvent;
        }
    }

    private void OnRewardedVideoFailedToPlayEvent()
    {
        RemoveEvents();
    }

    /// <summary>
    /// Each completed video counts once; e.g. ValueToUnlock 3 with AccumulatedValue 2 reaches 3 and
    /// unlocks, otherwise the remaining count is redrawn. Handlers stay attached until the video
    /// closes or fails.
    /// </summary>
    private void OnRewardedVideoReceivedRewardEvent()
    {
        itemDetail.AccumulatedValue++;
        if (itemDetail.AccumulatedValue >= itemDetail.ValueToUnlock)
        {
            UnlockItem();
        }
        else
        {
            UpdateButton();
        }
    }

    private void OnRewardedVideoClosedEvent()
    {
        RemoveEvents();
    }

    public void BuyButtonPressed()
    {
        // Spending is attempted only after CanAfford passes, and both must succeed to unlock.
        if (MonoSingleton<GameManager>.Instance.CanAfford(itemDetail.ValueToUnlock) &&
            MonoSingleton<GameManager>.Instance.SpendCurrency(itemDetail.ValueToUnlock))
        {
            UnlockItem();
            Handler.ScrollToSelected();
        }
        else if (RubyBonus != null)
        {
            SoundManager.PlaySound(AudioTypes.Error);
            RubyBonus.Shake();
        }
    }

    /// <summary>
    /// Unlocking always selects the car as well, through SelectButtonPressed.
    /// </summary>
    public void UnlockItem()
    {
        itemDetail.IsUnlocked = true;
        SoundManager.PlaySound(AudioTypes.UnlockCar);
        SelectButtonPressed();
    }

    /// <summary>
    /// Detaches ad handlers so a disabled item no longer reacts to rewarded-video events.
    /// </summary>
    public void OnDisable()
    {
        RemoveEvents();
    }
}
