using GarnoNo;
using UnityEngine;

/// <summary>
/// This game's player data: the shared currency and high score of RGUserDataManager plus the cars,
/// the selected car and the play counters. Instance is the same object as
/// RGUserDataManager.Instance.
/// </summary>
public class CarUserDataManager : RGUserDataManager
{
    protected static readonly string GameplayTimeKey = "GameplayTime";
    protected static readonly string SelectedCarIdKey = "SelectedCarId";
    protected static readonly string InitialGameCountKey = "InitialGameCount";

    public ReorderableListCar carDetails;

    public new static CarUserDataManager Instance
    {
        get { return MonoSingleton<RGUserDataManager>.Instance as CarUserDataManager; }
    }

    /// <summary>
    /// Saved total of whole seconds played.
    /// </summary>
    public int GameplayTime
    {
        get { return PlayerPrefs.GetInt(GameplayTimeKey, 0); }
        set { PlayerPrefs.SetInt(GameplayTimeKey, value); }
    }

    /// <summary>
    /// Runs since the bonus ruby button last showed; kept for this session only.
    /// </summary>
    public int PlayCounter { get; set; }

    /// <summary>
    /// Defaults to the first car of the list until the player picks one.
    /// </summary>
    public int SelectedCarId
    {
        get
        {
            int defaultId = carDetails != null && carDetails.List.Count > 0 ? carDetails.List[0].Id : 0;
            return PlayerPrefs.GetInt(SelectedCarIdKey, defaultId);
        }
        set { PlayerPrefs.SetInt(SelectedCarIdKey, value); }
    }

    /// <summary>
    /// Games restarted while still a new user.
    /// </summary>
    public int InitialGameCount
    {
        get { return PlayerPrefs.GetInt(InitialGameCountKey, 0); }
        set { PlayerPrefs.SetInt(InitialGameCountKey, value); }
    }
}
