/*
 * Builds the horizontal car market and keeps it in step with the player's currency and selection.
 * InitializeUI creates one MarketCarItem per car from the template, gives each its index, this
 * handler and an animation phase, then jumps to the selected car. Items call back into UpdateUI
 * and ScrollToSelected after selections, and UpdateUI also runs on enable. The random-unlock
 * button spends RandomUnlockPrice to unlock one random ruby car still locked.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GarnoNo;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MarketHandler : MonoBehaviour
{
    [SerializeField]
    private Transform contentTransform;
    [SerializeField]
    private MarketCarItem marketButtonTemplate;
    [SerializeField]
    private RubyBonusButton rubyBonusButton;
    [SerializeField]
    private UnlockRandomButton unlockRandomButton;
    [SerializeField]
    private TextMeshProUGUI randomUnlockPriceText;
    [SerializeField]
    private TextMeshProUGUI randomText;
    private ScrollRect scrollRect;
    public UnityAction<int> OnSelectionChange;
    private List<MarketCarItem> marketButtons;

    private void Start()
    {
        scrollRect = GetComponent<ScrollRect>();
    }

    private void OnEnable()
    {
        UpdateUI();
    }

    public void InitializeUI()
    {
        randomUnlockPriceText.text =
            $"{MonoSingleton<GameManager>.Instance.GameSettings.RandomUnlockPrice}";

        marketButtons = new List<MarketCarItem>();

        var cars = CarUserDataManager.Instance.carDetails.List;
        var index = 0;
        var start = 0f;
        // Item i gets phase 0.1 times i, so neighbouring cars bob out of step and ten cars span
        // one full cycle.
        var step = 0.1f;

        foreach (var car in cars)
        {
            var marketButton = Instantiate(marketButtonTemplate);
            marketButton.transform.SetParent(contentTransform);
            marketButton.transform.localScale = Vector3.one;
            marketButton.Index = index++;
            marketButton.Handler = this;
            marketButton.RubyBonus = rubyBonusButton;

            marketButtons.Add(marketButton);

            marketButton.Setup(car, start);
            start += step;
        }

        // The first scroll jumps straight to the selected car without animating.
        StartCoroutine(HandleScroll(false));
    }

    public void ScrollToSelected()
    {
        StartCoroutine(HandleScroll());
    }

    /// <summary>
    /// Relies on marketButtons from InitializeUI and on some item matching the selected car id.
    /// </summary>
    private IEnumerator HandleScroll(bool withAnim = true)
    {
        var button = marketButtons.Where(p => p.itemDetail.Id == CarUserDataManager.Instance.SelectedCarId)
            .FirstOrDefault();

        var index = marketButtons.IndexOf(button);

        button.GetComponent<Selectable>().Select();

        // The scroll position is read and set only after waiting for the end of the frame.
        yield return new WaitForEndOfFrame();

        // Maps the selected index onto the normalized scroll range so the car sits mid-view. With
        // 10 cars, minScroll is 1.5 and maxScroll 7.5, so index 3 gives (3 - 1.5) / 6 = 0.25.
        // InverseLerp clamps, so indices 0 and 1 give 0 and indices 8 and 9 give 1.
        var middlePointCarIndex = 1.5f;

        var minScroll = middlePointCarIndex;
        var maxScroll = marketButtons.Count - middlePointCarIndex - 1;

        if (withAnim)
        {
            iTween.ValueTo(gameObject,
                iTween.Hash("from", scrollRect.horizontalNormalizedPosition,
                    "to", Mathf.InverseLerp(minScroll, maxScroll, index),
                    "time", 0.5f, "easetype", iTween.EaseType.easeOutSine, "onupdate", nameof(OnScrollUpdate)));
        }
        else
        {
            scrollRect.horizontalNormalizedPosition = Mathf.InverseLerp(minScroll, maxScroll, index);
        }

        scrollRect.Rebuild(CanvasUpdate.LatePreRender);
    }

    private void OnScrollUpdate(float val)
    {
        scrollRect.horizontalNormalizedPosition = val;
    }

    /// <summary>
    /// The random-unlock button's affordability is refreshed even while the market is inactive.
    /// </summary>
    public void UpdateUI()
    {
        var canAffordToBuy = MonoSingleton<GameManager>.Instance.CanAfford(MonoSingleton<GameManager>.Instance
            .GameSettings.RandomUnlockPrice);

        if (unlockRandomButton != null)
        {
            unlockRandomButton.SetAffordState(canAffordToBuy);
        }

        // Items are refreshed only after InitializeUI has built them and while the market is
        // visible in the hierarchy.
        if (marketButtons == null || gameObject == null || !gameObject.activeInHierarchy)
        {
            return;
        }

        foreach (var item in marketButtons)
        {
            if (item != null)
            {
                item.UpdateButton();
            }
        }
    }

    public void UnlockRandomPressed()
    {
        // Relies on the affordability stored by the last UpdateUI, not a fresh check.
        if (unlockRandomButton.CanAfford())
        {
            // The sound plays once affordability passes, before a car is picked or currency spent.
            SoundManager.PlaySound(AudioTypes.UnlockCar);

            var buttons = marketButtons.Where(o => o.IsEligibleForRandom);
            var itemToUnlock = buttons.GetRandom();

            // Currency is spent only when an eligible car was picked, and that car is unlocked
            // only if the spend succeeds.
            if (itemToUnlock != null && MonoSingleton<GameManager>.Instance.SpendCurrency(MonoSingleton<GameManager>
                .Instance.GameSettings.RandomUnlockPrice))
            {
                itemToUnlock.UnlockItem();
            }

            UpdateUI();
            ScrollToSelected();
        }
        else
        {
            rubyBonusButton.Shake();
            SoundManager.PlaySound(AudioTypes.Error);
        }
    }
}
