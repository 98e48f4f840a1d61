/*
 * Asset-held tuning values read at runtime through GameManager.GameSettings, such as continue
 * eligibility, fever trail ranges, and the ruby bonus and review thresholds. Each field
 * initializer is only a default until the asset is edited.
 */
using UnityEngine;


[System.Serializable]
public class GameSettings : ScriptableObject
{
    [Header("Miscellaneous")]
    public float PerfectDistanceThreshold = 1f;
    public float PerfectEndPointDistance = 1;

    public float NormalCamSize = 5;
    public float[] PerfectCamSizes;

    /// <summary>
    /// Runs scoring below this get no continue offer.
    /// </summary>
    public int MinimumScoreForContinue = 10;

    public Color CannotAffordColor;
    public Color CanAffordLightColor;
    public Color CanAffordDarkColor;

    public float LevelUpTransitionCorrectionSpeed = 10;

    public AnimationCurve CarMarketAnimation;

	/// <summary>
	/// 24 * 60 * 60 is 86,400 seconds, one day.
	/// </summary>
	public long MarketRewardButtonResetSeconds = 24 * 60 * 60;
    public float MaxCarAnimationHeight;
    public int RandomUnlockPrice = 1500;

    /// <summary>
    /// 900 seconds is 15 minutes of accumulated play, compared against stored gameplay time.
    /// </summary>
    public int PlayerTargetSeconds = 900;

    public float CarMarketAnimationTime = 8;

    [Header("Continue Panel Settings")]
    public float ContinueTime = 5;
    public float NoThanksRevealTime = 2;

	public float HeartbeatIntensity = 1f;
	public float HeartbeatTime = 2f;


    [Header("Fever Mode Settings")]
    public float BloomMin;
    public float BloomMax = 1;

    public Color TireTrailMin;
    public Color TireTrailMax;
    public float CarTrailMin;
    public float CarTrailMax = 2;


    [Header("Mission Settings")]
    public Color InactiveColor;
    public Color ActiveColor;
    public Color CompletedColor;
    public Color SkippedColor;

    public Color ActiveMissionTextColor;
    public Color ActiveMissionProgressColor;
    public Color NonActiveMissionProgressColor;

    public Sprite ActiveMissionProgressBackground;
    public Sprite NonActiveMissionProgressBackground;

    public int BaseSkipPrice;
    public int IncrementalSkipPrice;

    [Header("Ruby Bonus Button Settings")]
    public int BonusRubyButtonIncrease = 20;
    /// <summary>
    /// The ruby bonus button needs the play counter at or above this.
    /// </summary>
    public int BonusRubyButtonShowPlayAmount = 4;

    [Header("Native Review")]

	public int PlayCountToShowReview = 2;
}
