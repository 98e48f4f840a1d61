/*
 * Builds the menu interface in code: the missions popup, the market popup with its car item
 * template, a pooled mission row and ruby piece, the exit popup with its more-games carousel, and
 * the start menu's sound buttons, rate panel and review panel. BuildMenuAssets must run before
 * BuildMenus, because BuildMenus hands the missions and market popups kept in the two fields to
 * the menu buttons as templates. Each builder creates named child objects, adds components and
 * passes each part to Set with a member name of the owning component. The missions and market
 * popups are deactivated before they are returned.
 */
using System.Linq;
using GarnoNo;
using UnityEngine;
using UnityEngine.UI;
using static Host.GameData;

namespace Host
{
    /// <summary>The missions and market popups with their rows, the rate, review and exit popups, the sound settings.</summary>
    public sealed partial class Scenes
    {
        /// <summary>
        /// Filled by BuildMenuAssets and read by BuildMenus. Both stay null until BuildMenuAssets
        /// has run.
        /// </summary>
        private MissionsPopup missionsPopup;
        private PopupMarket marketPopup;

        private void BuildMenuAssets()
        {
            // The flag is raised only around the template and pooled builds. The finally clears it
            // even when a build throws, so a failure here does not leave it set for later code.
            Engine.BuildingAssets = true;
            try
            {
                missionsPopup = BuildMissionsPopup();
                marketPopup = BuildMarketPopup();
                Pool(BuildMissionRow());
                var piece = Ui("UIRubyPiece", null);
                piece.AddComponent<Image>();
                // A gravity scale of 100 makes the ruby piece fall a hundred times faster than a
                // body with the default scale of 1 under the same gravity.
                piece.AddComponent<Rigidbody2D>().gravityScale = 100f;
                Pool(piece.AddComponent<UIRubyPiece>());
            }
            finally { Engine.BuildingAssets = false; }
            // The exit popup is built after the finally, so BuildingAssets is already false while
            // it is made.
            BuildExitPopup();
        }

        private void BuildMenus(StartMenu startMenu, MenuButtons buttons)
        {
            Set(buttons, "missionsPopupTemplate", missionsPopup);
            Set(buttons, "popupMarketTemplate", marketPopup);
            foreach (var item in buttons.GetComponentsInChildren<MenuButtonItem>(true))
            {
                // The Missions and Review buttons sit 140 units right of their anchor. Every other
                // menu item sits 140 units left of it.
                item.rectTransform.anchoredPosition = new Vector2(item.name == "MissionsButton" || item.name == "ReviewButton" ? 140f : -140f, 0f);
                // Each item's notification icon gets a "!" count label.
                Label("Count", Get<GameObject>(item, "notificationIcon").transform, "!");
            }
            Btn("MusicButton", startMenu.transform, SoundController.instance.ChangeSettingMusic, "Music");
            Btn("SoundButton", startMenu.transform, SoundController.instance.ChangeSettingSound, "Sound");

            var rate = Get<GameObject>(startMenu, "_ratePanel");
            var controller = rate.AddComponent<RateController>();
            var border = Ui("Border", rate.transform).transform;
            Set(controller, "_myBorder", border);
            // Select gives each lambda its own i, so Star1 through Star5 call Rate with 0 through
            // 4.
            Set(controller, "stars", Enumerable.Range(0, 5).Select(i => Btn("Star" + (i + 1), border, () => controller.Rate(i), "*")).ToArray());
            string[] options = { "Later", "Yes", "No" };
            // The loop variable is copied into id because a for loop shares one variable across
            // iterations. Capturing i directly would make every button call BtnClick(3). Later,
            // Yes and No get ids 0, 1 and 2.
            for (int i = 0; i < 3; i++) { int id = i; Btn("Rate" + options[i] + "Button", border, () => controller.BtnClick(id), options[i]); }
            // The review panel starts hidden and is reached through controller.reviewPanel. Its
            // close button goes to the reviewPanel component added on the same object.
            var review = Hidden(Ui("ReviewPanel", startMenu.transform));
            Btn("ReviewCloseButton", review.transform, review.AddComponent<reviewPanel>().Close, "Close");
            controller.reviewPanel = review.transform;
        }

        private MissionsPopup BuildMissionsPopup()
        {
            var go = Ui("MissionsPopup", null);
            var popup = go.AddComponent<MissionsPopup>();
            var scroll = Ui("Scroll", go.transform).AddComponent<ScrollRect>();
            // One RectTransform is passed both as the scroll content and as missionsList, so
            // whatever is placed in the list scrolls with it.
            scroll.content = (RectTransform)Ui("List", scroll.transform).transform;
            Set(popup, "scroll", scroll);
            Set(popup, "missionsList", scroll.content);
            Btn("MissionsCloseButton", go.transform, popup.CloseButtonPressed, "Close");
            // Deactivated so the template stays hidden until it is shown.
            go.SetActive(false);
            return popup;
        }

        /// <summary>
        /// Builds the mission row template that BuildMenuAssets pools. It has a background, number
        /// and explanation labels, a detail group with a progress bar and text, a reward group with
        /// an amount and ruby icon, skip and claim buttons, a skipped label and a claimed tick.
        /// Every label starts empty except the fixed Skipped and Claimed captions.
        /// </summary>
        private static MissionButton BuildMissionRow()
        {
            var go = Ui("MissionRow", null);
            var row = go.AddComponent<MissionButton>();
            Set(row, "background", go.AddComponent<Image>());
            Set(row, "numberText", Label("Number", go.transform, ""));
            Set(row, "explanationText", Label("Explanation", go.transform, ""));
            var detail = Ui("Detail", go.transform);
            Set(row, "detailGroup", detail);
            Set(row, "progressBackground", Ui("ProgressBar", detail.transform).AddComponent<Image>());
            Set(row, "progressText", Label("Progress", detail.transform, ""));
            var reward = Ui("Reward", go.transform);
            Set(row, "rewardGroup", reward);
            Set(row, "rewardAmountText", Label("Amount", reward.transform, ""));
            Set(row, "rubyIcon", Ui("RubyIcon", reward.transform).transform);
            var skip = Btn("SkipMissionButton", go.transform, row.SkipButtonPressed, "Skip");
            Set(row, "skipButton", skip);
            // The skip price label sits under a Cost child of the skip button, so it moves and
            // hides along with that button.
            Set(row, "skipPriceText", Label("Price", Ui("Cost", skip.transform).transform, ""));
            Set(row, "claimButton", Btn("ClaimMissionButton", go.transform, row.ClaimButtonPressed, "Claim"));
            Set(row, "skippedText", Label("Skipped", go.transform, "Skipped"));
            var tick = Ui("ClaimedTick", go.transform);
            Label("Text", tick.transform, "Claimed");
            Set(row, "claimedTick", tick.AddComponent<Image>());
            return row;
        }

        /// <summary>
        /// The car list scrolls its Content child. MarketHandler gets that same content transform,
        /// together with the car item template from BuildCarItem.
        /// </summary>
        private static PopupMarket BuildMarketPopup()
        {
            var go = Ui("MarketPopup", null);
            var popup = go.AddComponent<PopupMarket>();
            var cars = Ui("Cars", go.transform);
            var scroll = cars.AddComponent<ScrollRect>();
            scroll.content = (RectTransform)Ui("Content", cars.transform).transform;
            var handler = cars.AddComponent<MarketHandler>();
            Set(handler, "contentTransform", scroll.content);
            Set(handler, "marketButtonTemplate", BuildCarItem());

            var bonusObject = Ui("MarketBonusButton", go.transform);
            var bonus = bonusObject.AddComponent<RubyBonusButton>();
            Wire(bonusObject, bonus.OnTap);
            Set(bonus, "bonusAmountText", Label("Amount", Ui("Reward", bonusObject.transform).transform, ""));
            // The handler and the popup receive the same bonus button instance.
            Set(handler, "rubyBonusButton", bonus);
            Set(popup, "rubyBonusButton", bonus);

            var randomObject = Ui("UnlockRandomButton", go.transform);
            var random = randomObject.AddComponent<UnlockRandomButton>();
            // Wire ties the tap to UnlockRandomPressed, and the image of what it returns becomes
            // the random button's background.
            Set(random, "buttonBackground", Wire(randomObject, handler.UnlockRandomPressed).image);
            var cost = Ui("Cost", randomObject.transform).transform;
            Set(handler, "randomText", Label("Random", cost, "Random car"));
            Set(handler, "randomUnlockPriceText", Label("Price", cost, ""));
            Set(handler, "unlockRandomButton", random);
            Set(popup, "marketHandler", handler);
            Btn("MarketCloseButton", go.transform, popup.CloseButtonPressed, "Close");
            go.SetActive(false);
            return popup;
        }

        /// <summary>
        /// Builds the market car item template: tap, select, buy, video and Instagram buttons, car
        /// image and shadow, and a selected icon with an Animator. It also has a daily reward
        /// button that gets no tap handler here.
        /// </summary>
        private static MarketCarItem BuildCarItem()
        {
            var go = Ui("CarItem", null);
            var item = go.AddComponent<MarketCarItem>();
            Wire(go, item.OnTap);
            Set(item, "carImage", Ui("Car", go.transform).AddComponent<Image>());
            Set(item, "carShadow", Ui("Shadow", go.transform).AddComponent<Image>());
            // The two Instagram sprites are fetched by name from Blank.Sprite and kept on the
            // item.
            Set(item, "rubyInstagram", Blank.Sprite("InstagramRuby"));
            Set(item, "belvotecInstagram", Blank.Sprite("InstagramPublisher"));
            var instagram = Ui("InstagramButton", go.transform);
            Set(item, "instagramButtonBg", Wire(instagram, item.InstagramButtonPressed).image);
            Set(item, "instagramButton", instagram);
            var video = Ui("VideoButton", go.transform);
            Wire(video, item.VideoButtonPressed);
            Set(item, "videoText", Label("Count", Ui("Videos", video.transform).transform, ""));
            Set(item, "videoButton", video);
            var daily = Ui("DailyButton", go.transform);
            Label("Text", daily.transform, "Daily reward");
            Set(item, "dailyButton", daily);
            Set(item, "selectButton", Btn("SelectButton", go.transform, item.SelectButtonPressed, "Select").gameObject);
            var selected = Ui("SelectedIcon", go.transform);
            selected.AddComponent<Animator>();
            Label("Text", selected.transform, "Selected");
            Set(item, "selectedIcon", selected);
            var buyObject = Ui("BuyButton", go.transform);
            var buy = buyObject.AddComponent<MarketBuyButton>();
            Set(buy, "buttonBackground", Wire(buyObject, item.BuyButtonPressed).image);
            Set(item, "priceText", Label("Price", Ui("Cost", buyObject.transform).transform, ""));
            Set(item, "buyButton", buy);
            return item;
        }

        /// <summary>
        /// Unlike the menu popups, this one is parented to its own ExitCanvas and is not
        /// deactivated here.
        /// </summary>
        private static void BuildExitPopup()
        {
            var go = Ui("ExitPopup", Canvas("ExitCanvas").transform);
            var exit = go.AddComponent<PopupAskExit>();
            var border = Ui("Border", go.transform).transform;
            Set(exit, "_myBorder", border);
            var view = Ui("MoreGames", border);
            var content = (RectTransform)Ui("Content", view.transform).transform;
            view.AddComponent<ScrollRect>().content = content;
            Set(exit, "_scrollSnap", view.AddComponent<ScrollRectSnap>());
            Set(exit, "_transformScrollView", content);
            // A scroll view width of 600 units is passed along with the snap and content
            // transforms.
            Set(exit, "widthScrollView", 600);
            // Three more-game items are made here and three dots below, so the item count and the
            // dot count match.
            exit._itemsMoreGame = Enumerable.Range(1, 3).Select(i =>
            {
                var game = Ui("Game" + i, content).AddComponent<ItemMoreGameScript>();
                Set(game, "_txtName", Ui("Name", game.transform).AddComponent<Text>());
                Set(game, "_txtScript", Ui("Script", game.transform).AddComponent<Text>());
                Btn("InstallButton", game.transform, game.ClickedInstall, "Install");
                return game;
            }).ToArray();
            Set(exit, "_imgCircles", Enumerable.Range(1, 3).Select(i => Ui("Dot" + i, border).AddComponent<Image>()).ToArray());
            // BtnClick gets 0 from the No button and 1 from the Quit button.
            Btn("ExitCloseButton", border, () => exit.BtnClick(0), "No");
            Btn("QuitButton", border, () => exit.BtnClick(1), "Quit");
        }
    }
}
