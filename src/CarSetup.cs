using UnityEngine;

public enum CarUnlockType
{
    WithRubies,
    VideoWatch,
    DailyReward,
    LikeSocial
}

/// <summary>
/// One car of the shop. Its progress (videos watched) and its unlock are saved in PlayerPrefs
/// under Key, so they survive a restart. A daily-reward car also counts as unlocked once the daily
/// rewards have handed out ValueToUnlock cars.
/// </summary>
[System.Serializable]
public class CarSetup
{
    public int Id;
    public string Key;
    public Sprite Image;
    public CarUnlockType UnlockType;
    public int ValueToUnlock;
    public bool UnlockedByDefault;

    private string AccumulatedValueKey
    {
        get { return string.Format("{0}AccumulatedValue", Key); }
    }

    private string IsUnlockedKey
    {
        get { return string.Format("{0}IsUnlocked", Key); }
    }

    public int AccumulatedValue
    {
        get { return PlayerPrefs.GetInt(AccumulatedValueKey, 0); }
        set { PlayerPrefs.SetInt(AccumulatedValueKey, value); }
    }

    public bool IsUnlocked
    {
        get
        {
            if (PlayerPrefs.GetInt(IsUnlockedKey, UnlockedByDefault ? 1 : 0) == 1)
            {
                return true;
            }

            if (UnlockType == CarUnlockType.DailyReward)
            {
                var dailyRewards = GarnoNo.MonoSingleton<DailyRewardsManager>.Instance;
                return dailyRewards != null && dailyRewards.ClaimedCars >= ValueToUnlock;
            }

            return false;
        }
        set { PlayerPrefs.SetInt(IsUnlockedKey, value ? 1 : 0); }
    }
}
