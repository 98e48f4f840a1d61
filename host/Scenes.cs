using System.Collections.Generic;
using System.Linq;
using GarnoNo;
using GarnoNo.Popup;
using GarnoNo.RubyFlow;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Host.GameData;

namespace Host
{
    /// <summary>
    /// The game's scenes and prefabs, built in code as loading the scene and prefab files would:
    /// objects, components and the serialized fields the code reads.
    /// </summary>
    public sealed partial class Scenes
    {
        public const string Splash = "Splash", Managers = "Managers", Game = "GameScene";

        private const float RoadHalfWidth = 1.2f, WallOffset = 1.3f, StraightLength = 4.25f;
        private const float HalfTurnRadius = 4.575f, TurnRadius = 3.305f, BackTurnEntry = 4.25f * 1.278f;

        private readonly GameSettings settings = LoadSettings();
        private readonly ReorderableListBaseMission missions = LoadMissions();
        private readonly ReorderableList_AudioClip clips;
        private readonly List<AudioClip> screechClips;
        private readonly Dictionary<string, PoolableObject> prefabs = new Dictionary<string, PoolableObject>();
        private DailyRewardsPopup dailyRewardsPopup;

        public Scenes()
        {
            (clips, screechClips) = LoadSounds();
            Engine.BuildingAssets = true;
            try { BuildPrefabs(); }
            finally { Engine.BuildingAssets = false; }
        }

        public void Register()
        {
            SceneManager.ClearRegisteredScenes();
            SceneManager.RegisterScene(Splash, BuildSplash);
            SceneManager.RegisterScene(Managers, BuildManagers);
            SceneManager.RegisterScene(Game, BuildGame);
        }

        private void BuildSplash()
        {
            var canvas = Canvas("SplashCanvas");
            var begin = canvas.AddComponent<BeginScenceController>();
            Set(begin, "_imgBar", Ui("LoadingBar", canvas.transform).AddComponent<Image>());
            Label("Title", canvas.transform, "Loading...");

            var ads = Go("Ads");
            ads.AddComponent<AdsController>();
            ads.AddComponent<AdsAdmobScript>();
            ads.AddComponent<AdsFANScript>();
            ads.AddComponent<AdsIronSourceScript>();
            ads.AddComponent<AdsUnityScript>();

            var service = Go("BaseService").AddComponent<BaseService>();
            var loading = Canvas("LoadingPanel");
            loading.transform.SetParent(service.transform, false);
            var panel = loading.AddComponent<LoadingPanel>();
            Set(panel, "_myBG", Ui("Background", loading.transform).AddComponent<Image>());
            Set(panel, "_imgCircle", Ui("Circle", loading.transform).AddComponent<Image>());
            Set(panel, "_canvasImg", loading.GetComponent<Canvas>());
            service._loadingAds = loading;

            var sound = Go("SoundController");
            sound.AddComponent<AudioSource>();
            sound.AddComponent<SoundController>()._clips = clips.List.ToArray();
        }

        private void BuildManagers()
        {
            BuildMenuAssets();
            var loading = Go("LoadingManager").AddComponent<CarLoadingManager>();
            loading.InitialScene = Game;
            loading.PermanentScenes = new List<string>();

            var user = Go("UserDataManager").AddComponent<CarUserDataManager>();
            user.carDetails = (ReorderableListCar)Convert(Read("Cars.json"), typeof(ReorderableListCar));

            Go("PurchaseManager").AddComponent<PurchaseManager>();

            var sound = Go("SoundManager").AddComponent<SoundManager>();
            Set(sound, "clips", clips);
            Set(sound, "groups", new ReorderableList_AudioMixerGroup());
            Set(sound, "tireScreechingClips", screechClips);
            sound.ScreechVolume = 0.5f;

            var pools = Read("Pools.json");
            var pooler = Go("ObjectPooler").AddComponent<ObjectPooler>();
            pooler.PooledObjects = new List<PoolableObject>();
            pooler.ItemsToPool = pools.GetProperty("Items").EnumerateArray().Select(i => new ObjectPoolItem
            {
                ObjectToPool = prefabs[i.GetProperty("Prefab").GetString()],
                AmountToPool = i.GetProperty("Amount").GetInt32(),
                ShouldExpand = i.GetProperty("ShouldExpand").GetBoolean()
            }).ToList();

            var popupCanvas = Canvas("PopupCanvas");
            var popups = Go("PopupManager").AddComponent<PopupManager>();
            var dark = Ui("DarkBackground", popupCanvas.transform);
            var blur = Ui("Blur", popupCanvas.transform);
            Set(popups, "parent", popupCanvas.transform);
            Set(popups, "darkBackground", dark.AddComponent<Image>());
            Set(popups, "blurImage", blur.AddComponent<RawImage>());
            popups.bgType = PopupBackgroundType.WithDarkBG;
            dark.SetActive(false);
            blur.SetActive(false);

            Go("InputManager").AddComponent<InputManager>();
            Go("AdsManager").AddComponent<AdsManager>();
            Go("TenjinSDKManager").AddComponent<TenjinSDKManager>();
            Go("GameCenterManager").AddComponent<GameCenterManager>();
            Go("EventDispatcher").AddComponent<EventDispatcher>();
            Go("EventSystem").AddComponent<EventSystem>();
        }

        private void BuildGame()
        {
            var gameManager = Go("GameManager").AddComponent<GameManager>();
            gameManager.GameSettings = settings;
            Go("MissionsManager").AddComponent<MissionsManager>().Missions = missions;

            var daily = Go("DailyRewardsManager").AddComponent<DailyRewardsManager>();
            Populate(daily, Read("DailyRewards.json"));
            daily.DailyCarImages = CarUserDataManager.Instance.carDetails.List
                .Where(c => c.UnlockType == CarUnlockType.DailyReward).Select(c => c.Image).ToList();
            Set(daily, "popupTemplate", dailyRewardsPopup);

            var rig = Go("CameraRig");
            rig.transform.position = new Vector3(0f, 0f, -10f);
            var follow = rig.AddComponent<Camera2DFollow>();
            var cameraObject = Go("Main Camera", rig.transform);
            cameraObject.tag = "MainCamera";
            var camera = cameraObject.AddComponent<Camera>();
            camera.orthographicSize = 8.5f;
            var background = cameraObject.AddComponent<BackgroundHandler>();
            var zoom = cameraObject.AddComponent<LevelChangerUIHandler>();
            Set(zoom, "currentCamera", camera);
            var shake = cameraObject.AddComponent<Shake>();
            shake.camTransform = cameraObject.transform;

            var car = BuildCar();
            Set(follow, "target", car.transform);

            var speedParticle = Go("SpeedParticle");
            speedParticle.AddComponent<ParticleSystem>();

            var highScoreLine = Go("HighScoreLine");
            Trigger(highScoreLine, new Vector2(2f * RoadHalfWidth, 0.2f));
            Set(highScoreLine.AddComponent<HighScoreLine>(), "highscoreAnimator", highScoreLine.AddComponent<Animator>());
            highScoreLine.SetActive(false);

            var factory = Go("RoadFactory").AddComponent<RoadFactory>();
            Set(factory, "levelUIHandler", zoom);
            Set(factory, "speedParticle", speedParticle.AddComponent<SpeedParticle>());
            Set(factory, "camBackground", background);
            Set(factory, "roadLevels", Convert(Read("RoadLevels.json"), typeof(ReorderableListLevel)));
            Set(factory, "roadsParent", Go("Roads").transform);
            Set(factory, "poolCount", Read("Pools.json").GetProperty("RoadCount").GetInt32());
            Set(factory, "highScoreLine", highScoreLine.GetComponent<HighScoreLine>());
            Set(factory, "currentCar", car);

            var startLine = Go("StartLine", null, 0f, 2.5f);
            Trigger(startLine, new Vector2(2f * RoadHalfWidth, 0.2f));
            var start = startLine.AddComponent<StartLine>();
            Set(start, "line", Go("Line", startLine.transform).AddComponent<SpriteRenderer>());
            Set(start, "flag", Go("Flag", startLine.transform).AddComponent<SpriteRenderer>());
            Set(start, "text", WorldText("Text", startLine.transform, "START"));
            Set(start, "cameraFollow", follow);

            BuildGameUi(gameManager, car, camera);
            BuildPlayParts(gameManager, factory);
        }

        private Car BuildCar()
        {
            var go = Go("Car", null, 0f, 1f);
            go.tag = "Car";
            go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            Trigger(go, new Vector2(0.5f, 0.9f));
            var car = go.AddComponent<Car>();
            Set(car, "bodyRenderer", Sprite("Body", go.transform));
            Set(car, "perfectBodyRenderer", Sprite("PerfectBody", go.transform));
            Set(car, "carTrail", Go("CarTrail", go.transform).AddComponent<TrailRenderer>());
            Set(car, "tireTrails", new List<TrailRenderer>
            {
                Go("TireTrailLeft", go.transform, -0.2f, -0.3f).AddComponent<TrailRenderer>(),
                Go("TireTrailRight", go.transform, 0.2f, -0.3f).AddComponent<TrailRenderer>()
            });
            var ropeObject = Go("Rope", go.transform);
            ropeObject.AddComponent<SpriteRenderer>();
            var rope = ropeObject.AddComponent<Rope>();
            Set(rope, "ropeShadow", Sprite("RopeShadow", go.transform));
            Set(car, "rope", rope);
            return car;
        }

        private void BuildGameUi(GameManager gameManager, Car car, Camera camera)
        {
            var ui = Canvas("GameCanvas").transform;

            var currencyObject = Ui("Currency", ui);
            var currency = currencyObject.AddComponent<Currency>();
            var rubyFlow = Ui("RubyFlow", ui);
            rubyFlow.AddComponent<Canvas>();
            var scaler = rubyFlow.AddComponent<CanvasScaler>();
            scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            scaler.referenceResolution = new Vector2(1080f, 1920f);
            Set(currency, "uiCamera", camera);
            Set(currency, "valueText", Label("Value", currencyObject.transform, "0"));
            Set(currency, "rubyFlow", rubyFlow.AddComponent<RubyFlowHandler>());
            Set(currency, "rubyIconTransform", Ui("RubyIcon", currencyObject.transform).AddComponent<Image>().transform);
            gameManager.CurrencyPanel = currency;

            var perfect = Ui("PerfectText", ui);
            perfect.AddComponent<TextMeshProUGUI>();

            var tutorialObject = Ui("Tutorial", ui);
            tutorialObject.AddComponent<CanvasGroup>().alpha = 0f;
            var tutorial = tutorialObject.AddComponent<Tutorial>();
            Set(tutorial, "tapAndHold", Hidden(Label("TapAndHold", tutorialObject.transform, "Tap and hold").gameObject));
            Set(tutorial, "hold", Hidden(Label("Hold", tutorialObject.transform, "Hold").gameObject));
            Set(tutorial, "release", Hidden(Label("Release", tutorialObject.transform, "Release").gameObject));

            var countdown = Label("ResumeCountdown", ui, "");
            countdown.enabled = false;

            var comments = Ui("ThrowComment", ui).AddComponent<ThrowCommentHandler>();
            Set(comments, "perfectText", Hidden(Label("Perfect", comments.transform, "Perfect!").gameObject).GetComponent<TextMeshProUGUI>());
            Set(comments, "greatText", Hidden(Label("Great", comments.transform, "Great!").gameObject).GetComponent<TextMeshProUGUI>());
            Set(comments, "goodText", Hidden(Label("Good", comments.transform, "Good").gameObject).GetComponent<TextMeshProUGUI>());

            var endObject = Ui("EndGamePanel", ui);
            endObject.AddComponent<CanvasGroup>().alpha = 0f;
            var end = endObject.AddComponent<EndGameScript>();
            Set(end, "currentScoreText", Label("Score", endObject.transform, "0"));
            var best = Ui("BestScore", endObject.transform);
            Label("Caption", best.transform, "Best");
            Set(end, "bestScoreText", Label("Value", best.transform, "0"));
            Set(end, "bestScoreGroup", best);
            Set(end, "retryButton", Btn("RetryButton", endObject.transform, end.RetryButtonPressed, "Retry").gameObject);

            var bonusObject = Ui("RubyBonusButton", endObject.transform);
            var bonus = bonusObject.AddComponent<RubyBonusButton>();
            Wire(bonusObject, bonus.OnTap);
            Set(bonus, "bonusAmountText", Label("Amount", bonusObject.transform, ""));
            Set(end, "rubyBonusButton", bonus);

            var continueObject = Ui("ContinuePanel", endObject.transform);
            continueObject.AddComponent<CanvasGroup>().alpha = 0f;
            var continuePanel = continueObject.AddComponent<ContinuePanel>();
            Set(continuePanel, "endgamePanel", end);
            Set(continuePanel, "noThanksButton", Btn("NoThanksButton", continueObject.transform, continuePanel.NoThanksButtonPressed, "No thanks"));
            Set(continuePanel, "countdownRing", Ui("CountdownRing", continueObject.transform).AddComponent<Image>());
            Set(continuePanel, "countdownImage", Ui("CountdownImage", continueObject.transform).transform);
            Set(continuePanel, "glowImage", Ui("Glow", continueObject.transform).AddComponent<Image>());
            Btn("ContinueButton", continueObject.transform, continuePanel.ContinueButtonPressed, "Continue");
            Set(end, "continuePanel", continuePanel);
            continueObject.SetActive(false);
            endObject.SetActive(false);

            var menuObject = Ui("StartMenu", ui);
            var startMenu = menuObject.AddComponent<StartMenu>();
            Set(startMenu, "canvasGroup", menuObject.AddComponent<CanvasGroup>());
            Set(startMenu, "_ratePanel", Hidden(Ui("RatePanel", menuObject.transform)));
            Btn("StartButton", menuObject.transform, startMenu.BtnStart, "Tap to start");
            var buttons = Ui("MenuButtons", menuObject.transform).AddComponent<MenuButtons>();
            Set(buttons, "leftButtons", new List<MenuButtonItem>
            {
                MenuButton("MarketButton", buttons, buttons.OnCarMarketButtonTap),
                MenuButton("LeaderboardButton", buttons, buttons.OnLeaderboardButtonTap),
                MenuButton("NoAdsButton", buttons, buttons.OnNoAdsButtonTap)
            });
            Set(buttons, "rightButtons", new List<MenuButtonItem>
            {
                MenuButton("MissionsButton", buttons, buttons.OnMissonsButtonTap),
                MenuButton("ReviewButton", buttons, buttons.OnReviewButtonTap)
            });
            Set(buttons, "currency", currency);
            Set(buttons, "leaderBoardPopupTemplate", leaderboardPopup);
            Set(startMenu, "menuButton", buttons);
            BuildMenus(startMenu, buttons);

            Set(gameManager, "car", car);
            Set(gameManager, "cameraZoom", camera.GetComponent<LevelChangerUIHandler>());
            Set(gameManager, "shake", camera.GetComponent<Shake>());
            Set(gameManager, "endGamePanel", end);
            Set(gameManager, "tutorial", tutorial);
            Set(gameManager, "perfectText", perfect.AddComponent<PerfectText>());
            Set(gameManager, "continuePanel", continuePanel);
            Set(gameManager, "resumeCountdownText", countdown);
            Set(gameManager, "startMenu", startMenu);
        }

        private static MenuButtonItem MenuButton(string name, MenuButtons menu, UnityAction onClick)
        {
            var go = Ui(name, menu.transform);
            var item = go.AddComponent<MenuButtonItem>();
            Wire(go, onClick);
            Set(item, "notificationIcon", Hidden(Ui("Notification", go.transform)));
            return item;
        }

        private void BuildPrefabs()
        {
            var straight = Road<RoadStraight>("RoadStraight");
            Get<Transform>(straight, "EndPoint").localPosition = new Vector3(0f, StraightLength, 0f);
            Wall(straight, "LeftWall", new Vector2(-WallOffset, 0f), new Vector2(-WallOffset, StraightLength));
            Wall(straight, "RightWall", new Vector2(WallOffset, 0f), new Vector2(WallOffset, StraightLength));
            var arrows = Go("Arrows", straight.transform, 0f, StraightLength / 2f);
            Set(straight, "arrows", arrows);
            Set(straight, "arrowSprites", new List<SpriteRenderer> { arrows.AddComponent<SpriteRenderer>() });
            arrows.SetActive(false);

            var half = Road<RoadTurn>("RoadTurn");
            Turn(half, HalfTurnRadius, 90f);

            var full = Road<FullTurnRoad>("FullTurnRoad");
            Turn(full, TurnRadius, 180f);

            var back = Road<RoadBackTurn>("RoadBackTurn");
            Turn(back, TurnRadius, 270f, BackTurnEntry);
            var arcEnd = Get<Transform>(back, "EndPoint").localPosition;
            float exitLength = TurnRadius + RoadHalfWidth + WallOffset;
            Get<Transform>(back, "EndPoint").localPosition = arcEnd + new Vector3(-exitLength, 0f, 0f);
            Set(back, "PerfectPoint", Go("PerfectPoint", back.transform, arcEnd.x, arcEnd.y, 90f).transform);
            Set(back, "EnterRoad", Sprite("EnterRoad", back.transform, 0f, BackTurnEntry / 2f).transform);
            Set(back, "ExitRoad", Sprite("ExitRoad", back.transform, arcEnd.x - exitLength / 2f, arcEnd.y, 90f).transform);
            var sortChanger = Go("SortChanger", back.transform, arcEnd.x / 2f, arcEnd.y, 90f);
            Trigger(sortChanger, new Vector2(2f * RoadHalfWidth, 0.2f));
            sortChanger.AddComponent<PointCollider>().IsSortChanger = true;

            var sound = new GameObject("SoundObject");
            sound.AddComponent<AudioSource>().playOnAwake = false;
            Pool(sound.AddComponent<SoundObject>());

            var drift = new GameObject("DriftingPoint");
            var drifting = drift.AddComponent<DriftingPoint>();
            Set(drifting, "text", WorldText("Text", drift.transform, "0.0"));
            Pool(drifting);

            var ruby = new GameObject("RubyItem");
            ruby.AddComponent<SpriteRenderer>();
            Trigger(ruby, new Vector2(0.4f, 0.4f));
            Pool(ruby.AddComponent<RubyItem>());

            var flowRuby = new GameObject("Ruby", typeof(RectTransform));
            flowRuby.AddComponent<Image>().enabled = false;
            flowRuby.AddComponent<ParticleSystem>();
            flowRuby.AddComponent<ParticleSystemRenderer>();
            Pool(flowRuby.AddComponent<Ruby>());

            dailyRewardsPopup = BuildDailyRewardsPopup();
            BuildRubyAnimation();
            leaderboardPopup = BuildLeaderboardPopup();
        }

        private DailyRewardsPopup BuildDailyRewardsPopup()
        {
            var go = Ui("DailyRewardsPopup", null);
            var popup = go.AddComponent<DailyRewardsPopup>();
            var rewardPanel = Ui("RewardPanel", go.transform);
            var rewardButtons = new List<DailyRewardButton>();
            for (int day = 1; day <= 5; day++)
            {
                var b = Ui("Day" + day, rewardPanel.transform);
                b.AddComponent<Animator>();
                var button = b.AddComponent<DailyRewardButton>();
                var amount = Ui("Amount", b.transform);
                Set(button, "amountText", Label("Text", amount.transform, ""));
                Set(button, "rewardDay", day);
                Set(button, "amountGroup", amount);
                Set(button, "rubyIcon", Ui("RubyIcon", amount.transform).AddComponent<Image>());
                if (day == 5)
                {
                    var cars = Hidden(Ui("Car", b.transform));
                    Set(button, "carGroup", cars);
                    Set(button, "carImage", Ui("Image", cars.transform).AddComponent<Image>());
                    Set(button, "carShadow", Ui("Shadow", cars.transform).AddComponent<Image>());
                }
                rewardButtons.Add(button);
            }
            Set(popup, "buttons", rewardButtons);
            Set(popup, "claimButton", Btn("ClaimButton", rewardPanel.transform, popup.OKButtonPressed, "Claim"));
            var carPanel = Hidden(Ui("CarUnlockedPanel", go.transform));
            var carGroup = Ui("CarGroup", carPanel.transform);
            Set(popup, "rewardPanel", rewardPanel);
            Set(popup, "carUnlockedPanel", carPanel);
            Set(popup, "carGroup", carGroup);
            Set(popup, "carUnlockedText", Label("CarUnlocked", carPanel.transform, "New car unlocked!").gameObject);
            Set(popup, "CarClaimImage", Ui("Car", carGroup.transform).AddComponent<Image>());
            Set(popup, "CarClaimShadow", Ui("Shadow", carGroup.transform).AddComponent<Image>());
            go.SetActive(false);
            return popup;
        }

        private void Pool(PoolableObject prefab) => prefabs[prefab.GetType().Name] = prefab;

        /// <summary>
        /// A road piece: its origin is where it starts, its up axis the way in. The enter trigger
        /// lies across its start; the normal and perfect sprites are what ChangeSortLayer sorts.
        /// </summary>
        private T Road<T>(string name) where T : RoadObject
        {
            var go = new GameObject(name);
            var normal = go.AddComponent<SpriteRenderer>();
            normal.sprite = Blank.Sprite(name);
            var road = go.AddComponent<T>();
            var enter = Trigger(go, new Vector2(2f * RoadHalfWidth, 0.3f));
            enter.offset = new Vector2(0f, 0.15f);
            Set(road, "enterCollider", enter);
            Set(road, "normalRoads", new List<SpriteRenderer> { normal });
            Set(road, "perfectRoads", new List<SpriteRenderer> { Sprite("Perfect", go.transform) });
            Set(road, "Walls", new List<GameObject>());
            Set(road, "EndPoint", Go("EndPoint", go.transform).transform);
            Pool(road);
            return road;
        }

        /// <summary>
        /// A right-hand turn around a pin at the pivot, one radius to the right of the way in (so a
        /// car on the centre line at the entrance is at the base radius), sweeping the given angle
        /// after an optional straight entry. Mirrored on x by SetFlip for left turns.
        /// </summary>
        private void Turn(RoadTurn road, float radius, float sweep, float entry = 0f)
        {
            var pivot = new Vector2(radius, entry);
            Set(road, "PivotPoint", Go("PivotPoint", road.transform, pivot.x, pivot.y).transform);
            Vector2 At(float angle) => pivot + radius * new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));
            float endAngle = 180f - sweep;
            var end = At(endAngle);
            var endPoint = Get<Transform>(road, "EndPoint");
            endPoint.localPosition = end;
            endPoint.localRotation = Quaternion.Euler(0f, 0f, -sweep);

            var pinObject = Go("Pin", road.transform, pivot.x, pivot.y);
            pinObject.AddComponent<SpriteRenderer>().sprite = Blank.Sprite("Pin");
            var pin = pinObject.AddComponent<Pin>();
            Set(pin, "pinJoint", pinObject.AddComponent<HingeJoint2D>());
            road.Pin = pin;

            var index = Go("IndexText", road.transform, pivot.x, pivot.y);
            var indexText = index.AddComponent<PointIndexText>();
            Set(indexText, "text", WorldText("Text", index.transform, ""));
            Set(road, "RoadIndexText", indexText);

            float pointAngle = endAngle + 10f;
            var point = Go("PointCollider", road.transform, At(pointAngle).x, At(pointAngle).y, pointAngle - 180f);
            Trigger(point, new Vector2(2f * RoadHalfWidth, 0.2f));
            point.AddComponent<PointCollider>().PointIndex = indexText;

            Wall(road, "InnerWall", Arc(pivot, radius - WallOffset, 180f, endAngle));
            Wall(road, "OuterWall", Arc(pivot, radius + WallOffset, 180f, endAngle));
        }

        private static Vector2[] Arc(Vector2 centre, float radius, float from, float to)
        {
            int steps = Mathf.CeilToInt(Mathf.Abs(to - from) / 10f);
            return Enumerable.Range(0, steps + 1).Select(i =>
            {
                float a = Mathf.Lerp(from, to, (float)i / steps) * Mathf.Deg2Rad;
                return centre + radius * new Vector2(Mathf.Cos(a), Mathf.Sin(a));
            }).ToArray();
        }

        private static void Wall(RoadObject road, string name, params Vector2[] points)
        {
            var wall = Go(name, road.transform);
            wall.tag = "Wall";
            var edge = wall.AddComponent<EdgeCollider2D>();
            edge.points = points;
            edge.isTrigger = true;
            wall.SetActive(false);
            Get<List<GameObject>>(road, "Walls").Add(wall);
        }

        private static BoxCollider2D Trigger(GameObject go, Vector2 size)
        {
            var box = go.AddComponent<BoxCollider2D>();
            box.size = size;
            box.isTrigger = true;
            return box;
        }

        private static GameObject Go(string name, Transform parent = null, float x = 0f, float y = 0f, float rotation = 0f)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, y, 0f);
            go.transform.localRotation = Quaternion.Euler(0f, 0f, rotation);
            return go;
        }

        private static GameObject Hidden(GameObject go)
        {
            go.SetActive(false);
            return go;
        }

        private static SpriteRenderer Sprite(string name, Transform parent, float x = 0f, float y = 0f, float rotation = 0f)
        {
            var renderer = Go(name, parent, x, y, rotation).AddComponent<SpriteRenderer>();
            renderer.sprite = Blank.Sprite(name);
            return renderer;
        }

        private static TextMeshPro WorldText(string name, Transform parent, string text)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            go.AddComponent<MeshRenderer>();
            var tmp = go.AddComponent<TextMeshPro>();
            tmp.text = text;
            return tmp;
        }

        private static GameObject Ui(string name, Transform parent)
        {
            var go = new GameObject(name, typeof(RectTransform));
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        private static GameObject Canvas(string name)
        {
            var go = Ui(name, null);
            go.AddComponent<Canvas>();
            return go;
        }

        private static TextMeshProUGUI Label(string name, Transform parent, string text)
        {
            var label = Ui(name, parent).AddComponent<TextMeshProUGUI>();
            label.text = text;
            return label;
        }

        private static Button Btn(string name, Transform parent, UnityAction onClick, string text)
        {
            var go = Ui(name, parent);
            var button = Wire(go, onClick);
            Label("Text", go.transform, text);
            return button;
        }

        private static Button Wire(GameObject go, UnityAction onClick)
        {
            var button = go.AddComponent<Button>();
            button.targetGraphic = go.AddComponent<Image>();
            go.AddComponent<ButtonPressSoundHandler>();
            button.onClick.AddListener(onClick);
            return button;
        }
    }
}
