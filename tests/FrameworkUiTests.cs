/*
 * Drives the object pooler, popup manager, blur snapshot, input manager with its joystick, camera
 * shake, the top progress panel and the upgrade tab. Components get their serialized references
 * from Wiring.Fill, and GameData reads and writes fields by name. Each test starts with
 * TestWorld.Fresh and advances in whole frames. The pooler builder is shared by the pool and popup
 * tests, since closing a popup returns its pooled children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GarnoNo;
using GarnoNo.Popup;
using GarnoNo.Upgrade;
using Host;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>Fills every empty component field with a new object, as a scene would.</summary>
static class Wiring
{
    const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>
    /// Only Component-typed fields that are still null and are either public or marked
    /// SerializeField get filled. Each gets its own GameObject, named after the field and given a
    /// RectTransform so UI types fit. A Transform-typed field gets that object's existing
    /// transform, since Unity does not allow adding a second Transform.
    /// </summary>
    public static void Fill(Component c)
    {
        foreach (var f in c.GetType().GetFields(All))
            if (typeof(Component).IsAssignableFrom(f.FieldType) && f.GetValue(c) == null && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
            {
                var go = new GameObject(f.Name, typeof(RectTransform));
                f.SetValue(c, typeof(Transform).IsAssignableFrom(f.FieldType) ? go.transform : go.AddComponent(f.FieldType));
            }
    }
}

public class PoolA : PoolableObject
{
    /// <summary>
    /// These counters record the pooler's Init and CleanUp calls, so tests can see each take and
    /// release.
    /// </summary>
    public int Inits, CleanUps;
    public override void Init() => Inits++;
    public override void CleanUp() => CleanUps++;
}

/// <summary>
/// A subclass of PoolA, so tests can check that a request for PoolA does not hand out a PoolB.
/// </summary>
public class PoolB : PoolA { }

public class FrameworkUiTests
{
    /// <summary>
    /// Sets up one PoolA that may not grow and two PoolB that may. One frame lets the pooler create
    /// all three, inactive and parented under itself.
    /// </summary>
    static ObjectPooler Pooler()
    {
        var pooler = TestWorld.Add<ObjectPooler>();
        pooler.PooledObjects = new List<PoolableObject>();
        pooler.ItemsToPool = new List<ObjectPoolItem>
        {
            new ObjectPoolItem { ObjectToPool = Engine.NewAsset("a").AddComponent<PoolA>(), AmountToPool = 1 },
            new ObjectPoolItem { ObjectToPool = Engine.NewAsset("b").AddComponent<PoolB>(), AmountToPool = 2, ShouldExpand = true },
        };
        TestWorld.Frames(1);
        return pooler;
    }

    [Fact]
    public void PoolReusesFreeObjectsAndGrowsOnlyWhenAllowed()
    {
        TestWorld.Fresh();
        var pooler = Pooler();
        Assert.Equal(3, pooler.PooledObjects.Count);
        Assert.All(pooler.PooledObjects, o => Assert.False(o.gameObject.activeSelf));
        Assert.All(pooler.PooledObjects, o => Assert.Same(pooler.transform, o.transform.parent));

        var a = pooler.GetPooledObject<PoolA>();
        Assert.True(a.gameObject.activeSelf);
        Assert.Equal(1, a.Inits);
        // The only PoolA is taken and its entry may not grow. The free PoolBs are not handed out
        // for PoolA even though they derive from it.
        Assert.Null(pooler.GetPooledObject<PoolA>());
        // Deactivate runs CleanUp and frees the object, so the next request gets the same
        // instance.
        a.Deactivate();
        Assert.Equal(1, a.CleanUps);
        Assert.Same(a, pooler.GetPooledObject<PoolA>());

        // The third PoolB request finds none free and, since ShouldExpand is set, creates a fourth
        // pooled object.
        var bs = Enumerable.Range(0, 3).Select(_ => pooler.GetPooledObject<PoolB>()).ToList();
        Assert.Equal(3, bs.Distinct().Count());
        Assert.Equal(4, pooler.PooledObjects.Count);
        // An unknown type name gives null.
        Assert.Null(pooler.GetPooledObject("NoSuchType"));

        a.transform.SetParent(new GameObject("road").transform);
        // Recall deactivates every pooled object and pulls strays, like the one just moved under
        // "road", back under the pooler.
        ObjectPooler.CallAllPooledObjects();
        Assert.All(pooler.PooledObjects, o => Assert.False(o.gameObject.activeSelf));
        Assert.Same(pooler.transform, a.transform.parent);
    }

    [Fact]
    public void PopupBackdropStaysUntilTheLastPopupClosesAndPooledChildrenSurvive()
    {
        TestWorld.Fresh();
        var pooler = Pooler();
        var manager = TestWorld.Add<PopupManager>();
        Wiring.Fill(manager);
        // With the dark background type, a backdrop shows behind popups. It starts hidden here.
        manager.bgType = PopupBackgroundType.WithDarkBG;
        var dark = GameData.Get<Image>(manager, "darkBackground");
        dark.gameObject.SetActive(false);
        PopupBase Popup(string name)
        {
            var p = new GameObject(name).AddComponent<PopupBase>();
            p.gameObject.SetActive(false);
            return p;
        }
        var first = Popup("first");
        var second = Popup("second");

        manager.Show(first);
        // The second popup has a 0.2 delay, so it is inactive now and shown within 30 frames. The
        // first shows at once, moved under the manager's parent at full scale, with the backdrop
        // at 0.8 alpha.
        manager.Show(second, 0.2f);
        Assert.True(first.gameObject.activeSelf);
        Assert.False(second.gameObject.activeSelf);
        TestWorld.Frames(30);
        Assert.True(second.gameObject.activeSelf);
        Assert.Same(GameData.Get<Transform>(manager, "parent"), first.transform.parent);
        Assert.Equal(1f, first.transform.localScale.x, 3);
        Assert.Equal(0.8f, dark.color.a, 3);

        var child = pooler.GetPooledObject<PoolA>();
        child.transform.SetParent(first.transform);
        // Closing one popup keeps the backdrop while another is open. On the next frame that popup
        // is destroyed, but its pooled child is deactivated and returned to the pooler.
        first.Close();
        Assert.True(dark.gameObject.activeSelf);
        TestWorld.Frames(1);
        Assert.True(first == null);
        Assert.False(child == null);
        Assert.False(child.gameObject.activeSelf);
        Assert.Same(pooler.transform, child.transform.parent);

        // Closing the last popup with a 0.5 delay keeps the backdrop for at least 15 frames.
        // Within 35 frames it hides and the popup is destroyed.
        second.Close(0.5f);
        TestWorld.Frames(15);
        Assert.True(dark.gameObject.activeSelf);
        TestWorld.Frames(20);
        Assert.False(dark.gameObject.activeSelf);
        Assert.True(second == null);
    }

    [Fact]
    public void BlurSnapshotStandsInForTheCamerasWhileEnabled()
    {
        TestWorld.Fresh();
        var low = TestWorld.Add<Camera>("low");
        var high = TestWorld.Add<Camera>("high");
        var go = new GameObject("blur");
        go.SetActive(false);
        var blur = go.AddComponent<BlurOnce>();
        Wiring.Fill(blur);
        GameData.Set(blur, "cameraList", new List<Camera> { high, low });
        var image = GameData.Get<RawImage>(blur, "image");

        // Enabling starts the capture. After 3 frames the image is still off and the cameras on.
        // By frame 8 the image shows a 540×960 snapshot, half of 1080×1920, the cameras are off
        // and the target texture is cleared.
        go.SetActive(true);
        TestWorld.Frames(3);
        Assert.False(image.enabled);
        Assert.True(low.enabled);
        TestWorld.Frames(5);
        Assert.True(image.enabled);
        Assert.Equal(540, image.texture.width);
        Assert.Equal(960, image.texture.height);
        Assert.False(low.enabled || high.enabled);
        Assert.Null(high.targetTexture);
        var first = image.texture;
        go.SetActive(false);
        // Enabling again takes a new snapshot and destroys the old texture.
        go.SetActive(true);
        TestWorld.Frames(8);
        Assert.True(first == null && image.texture != null);
        // Disabling the component turns the cameras back on.
        blur.enabled = false;
        Assert.True(low.enabled && high.enabled);
    }

    [Fact]
    public void InputSplitsTheScreenIntoHalvesAndHonoursTheOverride()
    {
        TestWorld.Fresh();
        var events = new GameObject("events").AddComponent<EventSystem>();
        var input = TestWorld.Add<InputManager>();
        TestWorld.Frames(1);
        try
        {
            // Screen width is 1080, so x 700 lies in the right half and the rate is 700/1080. The
            // Down flags hold only on the first frame of a touch.
            Input.SetPointer(true, new Vector2(700, 400));
            TestWorld.Frames(1);
            Assert.True(InputManager.RightSideTouching && InputManager.RightSideTouchDown && InputManager.ScreenTouchDown);
            Assert.False(InputManager.LeftSideTouching);
            Assert.Equal(700f / 1080f, InputManager.TouchPosRate.x, 4);
            TestWorld.Frames(1);
            Assert.True(InputManager.RightSideTouching);
            Assert.False(InputManager.RightSideTouchDown);

            // Moving to x 300 switches sides, and the drag delta is 300 - 700 = -400 in x.
            Input.SetPointer(true, new Vector2(300, 400));
            TestWorld.Frames(1);
            Assert.True(InputManager.LeftSideTouching && !InputManager.RightSideTouching);
            Assert.Equal(new Vector2(-400, 0), InputManager.DragDelta);

            // An override returning true for this position makes the manager ignore the touch,
            // clearing touching and position. A pointer over a UI object does the same.
            input.TouchOverride = p => p.x < 500;
            TestWorld.Frames(1);
            Assert.False(InputManager.ScreenTouching);
            Assert.Equal(Vector2.zero, InputManager.TouchPos);
            input.TouchOverride = null;
            events.SetPointerOverGameObject(0, new GameObject("button"));
            TestWorld.Frames(1);
            Assert.False(InputManager.ScreenTouching);
            events.SetPointerOverGameObject(0, null);

            // After switching to a desktop platform, the held pointer at x 300 reports a left-side
            // touch with its Down flag.
            Application.platform = RuntimePlatform.WindowsPlayer;
            TestWorld.Frames(2);
            Assert.True(InputManager.LeftSideTouching && InputManager.LeftSideTouchDown);
            Input.SetPointer(false, Vector2.zero);
            TestWorld.Frames(1);
            Assert.False(InputManager.ScreenTouching);
        }
        finally
        {
            // Platform is static, so Android is put back for later tests.
            Application.platform = RuntimePlatform.Android;
        }
    }

    [Fact]
    public void JoystickClampsToItsRangeFollowsTheFingerAndEasesBackToZero()
    {
        TestWorld.Fresh();
        new GameObject("events").AddComponent<EventSystem>();
        var stickObject = new GameObject("stick", typeof(RectTransform));
        stickObject.AddComponent<Image>();
        var stick = stickObject.AddComponent<OnScreenJoystick>();
        stick.JoystickHead = new GameObject("head", typeof(RectTransform)).AddComponent<Image>();
        stick.SmoothingSpeed = 10f;
        var input = TestWorld.Add<InputManager>();
        input.IsScreenJoystickActive = true;
        input.OnScreenJoystick = stick;

        // The stick jumps to where the finger first lands.
        Input.SetPointer(true, new Vector2(100, 100));
        TestWorld.Frames(1);
        Assert.True(stick.IsJoystickActive && stick.JoystickHead.enabled);
        Assert.Equal(new Vector3(100, 100, 0), stickObject.transform.position);
        // 25 units down reads as -0.5, so the full range is 50.
        Input.SetPointer(true, new Vector2(100, 75));
        TestWorld.Frames(1);
        Assert.Equal(0f, stick.Horizontal, 4);
        Assert.Equal(-0.5f, stick.Vertical, 4);

        // 90 units right exceeds the range. The raw value caps at 1, the head stops at 50, and the
        // start position is dragged after the finger to (115,100).
        Input.SetPointer(true, new Vector2(190, 100));
        TestWorld.Frames(2);
        Assert.Equal(1f, stick.HorizontalRaw, 4);
        Assert.Equal(new Vector2(115, 100), stick.StartPosition);
        Assert.Equal(new Vector3(50, 0, 0), stick.JoystickHead.transform.localPosition);
        Assert.Equal(1f, InputManager.Horizontal, 4);

        // On release the raw value drops to 0 at once, while the smoothed value eases down. It is
        // still between 0.5 and 0.99 after two frames and reaches 0 within 60, and the images
        // hide.
        Input.SetPointer(false, new Vector2(190, 100));
        TestWorld.Frames(2);
        Assert.Equal(0f, InputManager.HorizontalRaw);
        Assert.InRange(InputManager.Horizontal, 0.5f, 0.99f);
        Assert.False(stick.JoystickHead.enabled || stickObject.GetComponent<Image>().enabled);
        TestWorld.Frames(60);
        Assert.False(stick.IsSmoothing);
        Assert.Equal(0f, stick.Horizontal);
    }

    [Fact]
    public void ShakeFadesOutAndReturnsToItsPlace()
    {
        TestWorld.Fresh();
        // Seeded so the random offsets are repeatable.
        UnityEngine.Random.InitState(5);
        var cam = new GameObject("cam");
        var home = new Vector3(1, 2, -10);
        cam.transform.localPosition = home;
        var shake = cam.AddComponent<Shake>();
        shake.WillShakeDampen = true;
        shake.shakeAmount = 0.5f;
        shake.StartShake(1f);
        float early = 0f, late = 0f;
        for (int i = 0; i < 60; i++)
        {
            TestWorld.Frames(1);
            float off = (cam.transform.localPosition - home).magnitude;
            // Every offset stays within shakeAmount, and dampening shrinks it to 0.1 or less over
            // the last 12 frames of the one-second shake.
            Assert.True(off <= 0.5001f);
            if (i < 12) early = Mathf.Max(early, off);
            if (i >= 48) late = Mathf.Max(late, off);
        }
        Assert.True(late <= 0.1001f);
        Assert.True(early > late);
        // Once the time runs out, the camera is back exactly at its start.
        TestWorld.Frames(2);
        Assert.Equal(home, cam.transform.localPosition);

        // Setting shakeDuration directly restarts the shake, which ends again within 14 frames.
        shake.shakeDuration = 0.2f;
        TestWorld.Frames(2);
        Assert.NotEqual(home, cam.transform.localPosition);
        TestWorld.Frames(12);
        Assert.Equal(home, cam.transform.localPosition);
    }

    [Fact]
    public void TopPanelBarBestMarkerAndLevelUp()
    {
        TestWorld.Fresh();
        var data = TestWorld.Add<RGUserDataManager>();
        var panel = TestWorld.Add<TopPanel>();
        Wiring.Fill(panel);
        // The bar is 100 wide and centred, so the current-point marker sits at the fill width
        // minus 50.
        GameData.Set(panel, "barWidth", 100f);
        TMP_Text Text(string name) => GameData.Get<TMP_Text>(panel, name);
        var bar = GameData.Get<RectTransform>(panel, "barRect");
        var marker = GameData.Get<RectTransform>(panel, "highscoreBg");
        TestWorld.Frames(1);
        data.HighScore = 15;
        data.Currency = 42;

        // Bar and texts tween over 30 frames; 5 fills 5/11 of the bar.
        panel.CurrentPoint = 5;
        TestWorld.Frames(30);
        Assert.Equal(100f * 5 / 11, bar.sizeDelta.x, 2);
        Assert.Equal(100f * 5 / 11 - 50f, GameData.Get<RectTransform>(panel, "currentPointBg").anchoredPosition.x, 2);
        Assert.Equal("5", Text("currentPointText").text);
        Assert.Equal("15", Text("highscoreText").text);
        // 20 is past the end, so the bar is full, and because it beats the high score of 15 the
        // high-score text shows 20.
        panel.CurrentPoint = 20;
        TestWorld.Frames(30);
        Assert.Equal(100f, bar.sizeDelta.x, 2);
        Assert.Equal("20", Text("highscoreText").text);

        // LevelUp displays one more than its arguments, 11 and 21, and measures the fill over that
        // span: 20 gives 100·(20−11)/(21−11) = 90, in the new colour.
        panel.LevelUp(Color.red, 10, 20);
        Assert.Equal("11", Text("startPointText").text);
        Assert.Equal("21", Text("destinationText").text);
        TestWorld.Frames(80);
        Assert.Equal(90f, bar.sizeDelta.x, 2);
        Assert.True(Color.red == GameData.Get<Image>(panel, "barImage").color);
        Assert.True(Color.red == GameData.Get<Image>(panel, "currentPointBgImage").color);

        // The high-score marker uses the same span: 100·(15−11)/10 − 50 = −10.
        panel.UpdateHighscoreUI();
        Assert.Equal(-10f, marker.anchoredPosition.x, 3);
        Assert.Equal("15", Text("highscoreText").text);
        Assert.True(marker.gameObject.activeSelf);
        // With destination 0, the text shows 10001 and the marker hides.
        panel.LevelUp(Color.blue, 20, 0);
        Assert.Equal("10001", Text("destinationText").text);
        panel.UpdateHighscoreUI();
        Assert.False(marker.gameObject.activeSelf);
        panel.UpdateTotalCurrency();
        Assert.Equal("42", Text("totalCurrency").text);
    }

    [Fact]
    public void UpgradeTabOffersTheButtonOnlyWhenAffordableAndNotMaxed()
    {
        TestWorld.Fresh();
        // Max level is 2. Two increases make level 1, priced at 100·1.5² = 225.
        var speed = FrameworkHelperTests.WithEconomy("speed", maxLevel: 2);
        var tab = TestWorld.Add<TabDetail>();
        Wiring.Fill(tab);
        var button = GameData.Get<Button>(tab, "upgradeButton");
        button.image = button.gameObject.AddComponent<Image>();
        string Text(string name) => GameData.Get<TMP_Text>(tab, name).text;
        var theme = speed.Setup.ThemeColor;
        speed.IncreaseLevel();
        speed.IncreaseLevel();

        // 224 is one short, so the button is disabled and keeps the theme colour. The texts show
        // the level, the price, the description filled with 10, and the name.
        tab.UpdateUI(224, speed);
        Assert.False(button.interactable);
        Assert.Equal("Level 1 | 225 | +10% speed | Speed", string.Join(" | ", Text("levelText"), Text("feeText"), Text("typeDescText"), Text("typeText")));
        Assert.Equal(theme, GameData.Get<Image>(tab, "tabLine").color);
        TestWorld.Frames(10);
        Assert.Equal(theme, button.image.color);

        // Calling twice with enough money must not start a second tween. The button colour now
        // moves away from the theme.
        tab.UpdateUI(225, speed);
        tab.UpdateUI(225, speed);
        Assert.True(button.interactable);
        TestWorld.Frames(10);
        Assert.NotEqual(theme, button.image.color);
        Assert.Single(tab.GetComponents<iTween>());
        // Losing the money stops the pulse and restores the theme colour at once.
        tab.UpdateUI(0, speed);
        Assert.Equal(theme, button.image.color);
        TestWorld.Frames(10);
        Assert.Equal(theme, button.image.color);

        // At max level the button stays disabled however much money there is, and the texts show
        // MAX and -.
        speed.IncreaseLevel();
        tab.UpdateUI(1e9, speed);
        Assert.False(button.interactable);
        Assert.Equal("MAX -", Text("levelText") + " " + Text("feeText"));
        TabDetail tapped = null;
        // Tapping passes the tab itself to OnUpgrade.
        tab.OnUpgrade = t => tapped = t;
        tab.OnUpgradeButtonTap();
        Assert.Same(tab, tapped);
    }
}
