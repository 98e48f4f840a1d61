/*
 * Pins the numeric, colour, geometry and formatting helpers to exact expected values, and checks
 * how the time multipliers combine and how upgrade prices rise with the saved level. Most tests
 * call static helpers directly. The time and upgrade tests start from TestWorld.Fresh. The upgrade
 * tests share the Upgrade, Economy and WithEconomy builders, and WithEconomy adds the
 * EconomyHelper with its two curves before it builds the detail.
 */
using System.Globalization;
using System.Linq;
using GarnoNo;
using GarnoNo.Economy;
using GarnoNo.Upgrade;
using Host;
using UnityEngine;
using Xunit;

public class FrameworkHelperTests
{
    [Fact]
    public void DirectionsAndAnglesCoverEachBranch()
    {
        // atan2 of (0.6, -0.8) is -53.13°, and the test expects positive x to keep that sign. For
        // negative x, (-0.6, -0.8), it expects 233.13, which is -126.87 + 360.
        Assert.Equal(-53.13f, Helper.DirectionToDegree(new Vector2(0.6f, -0.8f)), 2);
        Assert.Equal(90f, Helper.DirectionToDegree(Vector2.up), 3);
        Assert.Equal(233.13f, Helper.DirectionToDegree(new Vector2(-0.6f, -0.8f)), 2);
        // Converting 233.13° back must give the original (-0.6, -0.8).
        var back = Helper.DegreeToDirection(233.13f);
        Assert.Equal(-0.6f, back.x, 3);
        Assert.Equal(-0.8f, back.y, 3);

        // The expected angle is that of the vector from the first point to the second. Zero to
        // down gives -90, and (1,1) to (0,2) is (-1,1), giving 135. The Vector3 case ignores z, so
        // (-1,-1) gives -135.
        Assert.Equal(-90f, Helper.AngleBetweenVector2(Vector2.zero, Vector2.down), 3);
        Assert.Equal(135f, Helper.AngleBetweenVector2(new Vector2(1, 1), new Vector2(0, 2)), 3);
        Assert.Equal(-135f, Helper.AngleBetweenVector3(new Vector3(1, 1, 5), new Vector3(0, 0, 5)), 3);
        // Down is expected as 270 here, not the -90 seen above.
        Assert.Equal(270f, Vector2.right.AngleTo(Vector2.down), 3);
    }

    [Fact]
    public void PriorityRandomFollowsTheWeights()
    {
        // The fixed seed keeps the 4000 draws repeatable. With weights 3 and 1, index 1 should
        // come up about 1 time in 4, so 0.25 with a 0.03 margin.
        Random.InitState(7);
        var picks = Enumerable.Range(0, 4000).Select(_ => Helper.GetPriorityRandomIndex(3, 1)).ToList();
        Assert.InRange(picks.Count(i => i == 1) / 4000f, 0.22f, 0.28f);
        // With no weights there is nothing to pick, so the result is -1.
        Assert.Equal(-1, Helper.GetPriorityRandomIndex());

        var cars = new[] { "locked", "open" };
        // A weight of 0 means "locked" can never be chosen.
        Assert.Equal("open", Helper.GetPriorityRandom(cars, c => c == "open" ? 5 : 0));
        // An empty list gives null rather than throwing.
        Assert.Null(Helper.GetPriorityRandom(new string[0], c => 1));
    }

    [Fact]
    public void UlongLerpClampAndRandomStayInsideTheirEnds()
    {
        Assert.Equal(15ul, Helper.Lerp(10ul, 20ul, 0.5f));
        Assert.Equal(12.5, Helper.Lerp(10.0, 20.0, 0.25f));
        // 15 sits halfway from 10 to 20. When both ends are equal the result is 1 instead of a
        // division by zero.
        Assert.Equal(0.5f, Helper.InverseLerp(10, 20, 15));
        Assert.Equal(1f, Helper.InverseLerp(5, 5, 0));
        // Clamp takes min, max, then value: 4 is lifted to 10, 25 drops to 20, and 14 stays.
        Assert.Equal(10ul, Helper.Clamp(10, 20, 4));
        Assert.Equal(20ul, Helper.Clamp(10, 20, 25));
        Assert.Equal(14ul, Helper.Clamp(10, 20, 14));
        // Both ends are inclusive in this range check.
        Assert.InRange(Helper.Random(7, 9), 7ul, 9ul);
        var point = Helper.RandomInsideXZCircle();
        // The point lies in the XZ plane, so y is 0 and the length is at most 1 plus float slack.
        Assert.InRange(point.magnitude, 0f, 1.0001f);
        Assert.Equal(0f, point.y, 4);
    }

    [Fact]
    public void OrderTextAndNumberAbbreviations()
    {
        // Invariant culture fixes the dot as the decimal separator in the abbreviations below.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // 12 must give "12th", not "12nd".
        var order = new[] { 1, 2, 3, 4, 12 }.Select(i => i.GetOrderText());
        Assert.Equal("1st 2nd 3rd 4th 12th", string.Join(" ", order));

        // Below 1000 the number prints as is, and 12.5 keeps its decimals. From 1000, two decimals
        // are kept under three integer digits (1.50k, 2.50m) and none with three (123k), while
        // 1234.9 shows 1.23k. 1e27 runs past the largest suffix, so its digits grow in front of it
        // as 1000M.
        Assert.Equal("999", 999.AbbrivateNum());
        Assert.Equal("1.50k", 1500.AbbrivateNum());
        Assert.Equal("1.23k", 1234.9f.AbbrivateNum());
        Assert.Equal("123k", 123456ul.AbbrivateNum());
        Assert.Equal("2.50m", 2500000.0.AbbrivateNum());
        Assert.Equal("1000M", 1e27.AbbrivateNum());
        Assert.Equal("12.5", 12.5.AbbrivateNum());
    }

    [Fact]
    public void DistributeSplitsTheWholeValueIntoRandomShares()
    {
        // Seeded so the random split is repeatable. The four shares must add up to 100 with none
        // below 1.
        Random.InitState(3);
        var shares = 100.Distribute(4);
        Assert.Equal(4, shares.Length);
        Assert.Equal(100, shares.Sum());
        Assert.All(shares, s => Assert.True(s >= 1));
        // Each share keeps a minimum of 1, so 2 split into 3 gives three ones. Asking for 0 parts
        // returns the whole value as a single share.
        Assert.Equal(new[] { 1, 1, 1 }, 2.Distribute(3));
        Assert.Equal(new[] { 9 }, 9.Distribute(0));
        // AddRange returns the first array followed by the second.
        Assert.Equal(new[] { 1, 2, 3 }, new[] { 1 }.AddRange(new[] { 2, 3 }));
    }

    [Fact]
    public void ColourCodesAndHsvKeepTheirChannels()
    {
        // The uint holds the red, green, blue and alpha bytes from high to low.
        Assert.Equal(new Color(1, 0, 0, 1), 0xFF0000FFu.ToColor());
        // The int overload needs the unchecked cast because this code exceeds int.MaxValue. Its
        // 0x80 green byte gives 128/255.
        Color orange = unchecked((int)0xFF8000FF).ToColor();
        Assert.Equal(128 / 255f, orange.g, 3);
        Assert.Equal(1f, orange.r);

        // Going through HSV and back keeps the green, blue and alpha channels.
        var hsv = new ColorHSV(new Color(0f, 0.5f, 1f, 0.25f));
        Color rgb = hsv;
        Assert.Equal(0.5f, rgb.g, 3);
        Assert.Equal(1f, rgb.b, 3);
        Assert.Equal(0.25f, rgb.a);
        // The byte-scale constructor caps saturation 510 at 1 and turns alpha 128 into 128/255.
        var fromBytes = new ColorHSV(0, 510, 255, 128);
        Assert.Equal(1f, fromBytes.s);
        Assert.Equal(128 / 255f, fromBytes.a, 4);
        // An out-of-range hue of -1 and saturation of 2 still come back as pure red.
        Assert.Equal(Color.red, (Color)new ColorHSV(-1f, 2f, 1f));
    }

    [Fact]
    public void RectCollisionAndLineDistances()
    {
        var a = new Rect(0, 0, 2, 2);
        // Rects that share the edge at x=2 count as colliding. A 0.1 gap does not, nor does a rect
        // whose top is at -0.5, below a.
        Assert.True(a.CollidesWith(new Rect(2, 0, 2, 2)));
        Assert.False(a.CollidesWith(new Rect(2.1f, 0, 2, 2)));
        Assert.False(a.CollidesWith(new Rect(0, -2.5f, 2, 2)));

        var point = new Vector3(3, 5, 0);
        // The two points define an infinite line, here the y axis, so (3,5,0) is 3 away even
        // though y=5 lies beyond the second point. The nearest point, (0,5,0), is likewise not
        // clamped to the segment.
        Assert.Equal(3f, point.DistanceToLine(Vector3.zero, new Vector3(0, 2, 0)), 4);
        Assert.Equal(3f, point.DistanceToLine(new Ray(new Vector3(0, -1, 0), Vector3.up)), 4);
        Assert.Equal(new Vector3(0, 5, 0), point.NearestPointOnLine(Vector3.zero, new Vector3(0, 4, 0)));
        Assert.Equal(new Vector3(3, 0, 0), point.NearestPointOnLine(new Ray(Vector3.zero, Vector3.right)));
    }

    [Fact]
    public void TimeMultipliersStack()
    {
        TestWorld.Fresh();
        try
        {
            // Player and enemy multipliers stack on the general one: 0.5·4 = 2 and 0.5·3 = 1.5.
            TimeManager.GeneralTimeMultiplier = 0.5f;
            TimeManager.PlayerTimeMultiplier = 4f;
            TimeManager.EnemyTimeMultiplier = 3f;
            TestWorld.Frames(1);
            Assert.Equal(Time.deltaTime * 0.5f, TimeManager.DeltaTime, 6);
            Assert.Equal(Time.deltaTime * 2f, TimeManager.PlayerDeltaTime, 6);
            Assert.Equal(Time.deltaTime * 1.5f, TimeManager.EnemyDeltaTime, 6);
        }
        finally
        {
            // The multipliers are static, so they are reset to 1 even when an assertion fails.
            TimeManager.GeneralTimeMultiplier = TimeManager.PlayerTimeMultiplier = TimeManager.EnemyTimeMultiplier = 1f;
        }
    }

    /// <summary>
    /// Builds an upgrade detail from a fresh setup asset. GameData.Set writes economyIndex by name,
    /// so the detail reads entry 1 of each economy list.
    /// </summary>
    static UpgradeUserDetail Upgrade(string key, int maxLevel = 3)
    {
        var setup = ScriptableObject.CreateInstance<UpgradeUserSetup>();
        setup.SaveKey = key;
        setup.MaxLevel = maxLevel;
        setup.Name = "Speed";
        setup.Description = "+{0}% speed";
        setup.powerIncreaseFactor = 1.1f;
        setup.ThemeColor = new Color(0.2f, 0.4f, 0.8f, 1f);
        setup.HighlightColor = new Color(0.5f, 0.5f, 0.5f, 1f);
        setup.HighlightEnabled = true;
        var detail = new UpgradeUserDetail { Setup = setup };
        GameData.Set(detail, "economyIndex", 1);
        return detail;
    }

    /// <summary>
    /// Wraps a growth factor and a list of base values into an EconomyDetail asset.
    /// </summary>
    static EconomyDetail Economy(float growth, params double[] bases)
    {
        var detail = ScriptableObject.CreateInstance<EconomyDetail>();
        detail.BaseValue = growth;
        detail.EconomyValues = bases.ToList();
        return detail;
    }

    /// <summary>
    /// Adds the EconomyHelper with a power curve (growth 2, bases 3 and 5) and a price curve
    /// (growth 1.5, bases 10 and 100). With index 1, prices start from 100.
    /// </summary>
    internal static UpgradeUserDetail WithEconomy(string key, int maxLevel = 3)
    {
        var helper = TestWorld.Add<EconomyHelper>();
        GameData.Set(helper, "powerDetails", Economy(2f, 3, 5));
        GameData.Set(helper, "priceDetails", Economy(1.5f, 10, 100));
        return Upgrade(key, maxLevel);
    }

    [Fact]
    public void UpgradePriceAndPowerGrowWithTheSavedLevel()
    {
        TestWorld.Fresh();
        var speed = WithEconomy("speed");
        // A key with no saved level starts at -1, priced at 100.
        Assert.Equal(-1, speed.CurrentLevel);
        Assert.Equal(100ul, speed.GetCurrentPrice());
        Assert.Equal(10.0, speed.GetCurrentPower(1));

        speed.IncreaseLevel();
        // Each level multiplies the price by 1.5. Level 0 costs 150, and level 2 costs 100·1.5³ =
        // 337.5, cut to 337.
        Assert.Equal(150ul, speed.GetCurrentPrice());
        Assert.Equal(10.0, speed.GetCurrentPower(1));
        speed.IncreaseLevel();
        speed.IncreaseLevel();
        Assert.False(speed.IsCompleted());

        // Restart keeps the saved level, so Init on a new detail with the same key reads level 2.
        TestWorld.Restart();
        var again = WithEconomy("speed");
        again.Init();
        Assert.Equal(337ul, again.GetCurrentPrice());
        // Level 3 equals MaxLevel, which completes the upgrade.
        again.IncreaseLevel();
        Assert.True(again.IsCompleted());
        again.ResetLevel();
        // After ResetLevel, a fresh detail with this key reads 0, while an untouched key still
        // reads -1.
        Assert.Equal(0, Upgrade("speed").CurrentLevel);
        Assert.Equal(-1, Upgrade("other").CurrentLevel);
        // 10·1.5³ = 33.75. The ulong version drops the fraction to 33, while the precise one keeps
        // it.
        Assert.Equal(33ul, FormulaHelper.CalculateValue(10, 1.5f, 3));
        Assert.Equal(33.75, FormulaHelper.CalculateValuePrecise(10, 1.5f, 3), 4);
        Assert.Equal(30.0, FormulaHelper.CalculateLinearValue(5, 3, 2f));
    }
}
