/*
 * Runs the main menu's two columns of buttons and opens the leaderboard, market and missions
 * popups. Start slides each column in with a staggered delay, turns on the notification badges and
 * disables the ads button when ads are already removed. It then keeps those states current through
 * the currency update event and the OnAdsRemoved event, which is hooked in OnEnable and unhooked
 * in OnDisable. Close plays the entry stagger in reverse, hiding the buttons with opposite offsets
 * per side.
 */
using DG.Tweening;
using GarnoNo;
using GarnoNo.Popup;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class MenuButtons : RGMonoBehaviour
{

    [SerializeField]
    private List<MenuButtonItem> leftButtons;
    [SerializeField]
    private List<MenuButtonItem> rightButtons;
    [SerializeField]
    private MissionsPopup missionsPopupTemplate;
    [SerializeField]
    private LeaderboardController leaderBoardPopupTemplate;
    [SerializeField]
    private PopupMarket popupMarketTemplate;
    [SerializeField]
    private Currency currency;

    void Start()
    {
        // Left buttons start 0.1s apart: 0, 0.1, 0.2 and so on.
        for (int i = 0; i < leftButtons.Count; i++)
        {
            var button = leftButtons.ElementAt(i);
            button.ShowLeft(i * 0.1f);
        }

        // Right delays are shifted by 0.05s, so the two columns interleave: left 0, right 0.05,
        // left 0.1.
        for (int i = 0; i < rightButtons.Count; i++)
        {
            var button = rightButtons.ElementAt(i);
            button.ShowRight(i * 0.1f + 0.05f);
        }


        // The first right button carries the badge for completed missions whose reward has not
        // been claimed yet.
        if (MissionsManager.Instance.GetUnclaimedMissionCount() > 0)
        {
            rightButtons.ElementAt(0).ShowNotification();
        }

        if (!PurchaseManager.Instance.HasAds)
        {
            DisableAdsButton();
        }


        // The first left button shows a badge once currency reaches 1000. The handler below
        // re-evaluates this on every currency change, so the badge also turns off when currency
        // falls below 1000.
        if (CarUserDataManager.Instance.Currency >= 1000)
        {
            leftButtons.ElementAt(0).ShowNotification();
        }

        currency.OnCurrencyUpdate += () =>
        {
            if(CarUserDataManager.Instance.Currency >= 1000)
            {
                leftButtons.ElementAt(0).ShowNotification();
            }
            else
            {
                leftButtons.ElementAt(0).HideNotification();
            }
        };
    }

    void DisableAdsButton()
    {
        // The third left button is the one disabled once ads are gone.
        leftButtons.ElementAt(2).DisableButton();
    }

    public void OnInstagramButtonTap()
    {
    }

    public void OnReviewButtonTap()
    {
        GameManager.Instance.RequestReview(false);
    }


    public void OnLeaderboardButtonTap()
    {
        var popup = Instantiate(leaderBoardPopupTemplate);
        PopupManager.Instance.Show(popup, 0f);
    }

    public void OnCarMarketButtonTap()
    {

        // When ads are still on, an ad is shown before the market popup opens.
        if (PurchaseManager.Instance.HasAds)
        {
            BaseService._instance.ShowAds(true, true, false);
        }

        var popup = Instantiate(popupMarketTemplate);
        PopupManager.Instance.Show(popup, 0f);
        // Init runs only after the popup has been handed to PopupManager.
        popup.Init();
    }

    public void OnMissonsButtonTap()
    {
        MissionsPopup missionsPopup = Instantiate(missionsPopupTemplate);
        // The mission badge is cleared on close only if no unclaimed missions remain.
        missionsPopup.OnClose += (x) =>
        {
            if (MissionsManager.Instance.GetUnclaimedMissionCount() <= 0)
            {
                rightButtons.ElementAt(0).HideNotification();
            }
        };

        PopupManager.Instance.Show(missionsPopup, 0f);
        missionsPopup.Init(0.1f);
    }

    public void OnNoAdsButtonTap()
    {
        PurchaseManager.Instance.RemoveAds();
    }

    void OnAdsRemoved(PurchaseEventArgs args)
    {
        // Both the event and the check are used, so the button is disabled only when HasAds is
        // actually false.
        if (!PurchaseManager.Instance.HasAds)
        {
            DisableAdsButton();
        }
    }

    public void OnEnable()
    {
        PurchaseManager.Instance.OnAdsRemoved += OnAdsRemoved;
    }

    public void OnDisable()
    {
        // The null check lets OnDisable run even when PurchaseManager.Instance is already null.
        if (PurchaseManager.Instance != null)
        {
            PurchaseManager.Instance.OnAdsRemoved -= OnAdsRemoved;
        }
    }

    public void Close()
    {
        for (int i = 0; i < leftButtons.Count; i++)
        {
            var button = leftButtons.ElementAt(i);
            // Hide reuses the entry delays. Left buttons get an offset of -140 and right buttons
            // +140.
            button.Hide(i * 0.1f, -140f);
        }

        for (int i = 0; i < rightButtons.Count; i++)
        {
            var button = rightButtons.ElementAt(i);
            button.Hide(i * 0.1f + 0.05f, 140f);
        }
    }
}
