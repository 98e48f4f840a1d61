/*
 * Coordinates a run within the scene. Start resets the run flags, bumps the play counter and may
 * show ads, and Update accumulates gameplay time while a run is live. Score changes feed a
 * difficulty value, and perfect hits build a streak whose third step starts fever mode. A tweened
 * fever dial from 0 to 1 drives trail colors and lengths. CompleteEndGame saves time, reports the
 * score and opens the end panel, with a continue if allowed, while ResumeGame revives the car and
 * clears IsFinished after a three-second countdown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using GarnoNo;
using Haptic = GarnoNo.Haptic;

public class GameManager : MonoSingleton<GameManager>
{
    /// <summary>
    /// Static, so it outlives scene reloads by RestartGame; cross ads are shown at most once while
    /// the app runs.
    /// </summary>
    private static bool isShowCrossAds;

    [SerializeField]
    private Car car;

    [SerializeField]
    private LevelChangerUIHandler cameraZoom;

    [SerializeField]
    Shake shake;

    [SerializeField]
    EndGameScript endGamePanel;

    [SerializeField]
    Tutorial tutorial;

    [SerializeField]
    PerfectText perfectText;
    
    [SerializeField]
    ContinuePanel continuePanel;

    [SerializeField]
    TMPro.TextMeshProUGUI resumeCountdownText;

    [SerializeField]
    StartMenu startMenu;

    public Currency CurrencyPanel;

    private bool anyPerfectFailed = false;
    private int difficultyScoreCounter;
    private int score;

    [ReadOnly]
    [SerializeField]
    private float feverDial;

    float globalDifficulty;
    float gameplayTimer;
    bool isCountingGameplayTime;
    /// <summary>
    /// Set by RestartGame so repeated calls while a scene load is in progress are ignored.
    /// </summary>
    bool isLoadingNewPage;
    public int GameCount
    {
        get
        {
            // Stored in PlayerPrefs, so the count survives restarts until CheckShowNativeReview
            // resets it.
            return PlayerPrefs.GetInt("GameCountKey", 0);
        }

        set
        {
            PlayerPrefs.SetInt("GameCountKey", value);
        }
    }

	public Tutorial Tutorial
	{
		get { return tutorial; }
	}
	public GameSettings GameSettings;

    public bool IsStarted { get; set; }

    public bool IsFinished { get; set; }

    public bool IsGameOver { get; set; }

    public bool IsContinueUsed { get; set; }

    public bool IsAnimating { get; set; }

    public bool IsFeverMode { get; set; }

    public int Score
    {
        get
        {
            return score;
        }
        set
        {
            // Only the change is added to the difficulty counter. Difficulty maps a counter of 6
            // to 0 and 65 to 1, so a counter of 35 gives about 0.49 and values outside that range
            // clamp.
            int increase = value - score;

            score = value;
            difficultyScoreCounter += increase;

            globalDifficulty = Mathf.InverseLerp(6, 65, difficultyScoreCounter);
        }
    }

    public int PerfectStreak { get; private set; }

    public float FeverDial
    {
        get { return feverDial; }
    }

    public float GlobalDifficulty
    {
        get
        {
            return globalDifficulty;
        }
    }

    private void Awake()
    {
    }
    private void Start()
	{
        // Gameplay time is tracked only until the stored total reaches PlayerTargetSeconds.
        isCountingGameplayTime = CarUserDataManager.Instance.GameplayTime < GameSettings.PlayerTargetSeconds;

		IsAnimating = false;
		IsStarted = false;
		IsFinished = false;
		IsGameOver = false;
        IsContinueUsed = false;
        
        CarUserDataManager.Instance.PlayCounter++;

        // Setting Score to 0 adds the negative old score to the counter, so the counter is zeroed
        // explicitly afterwards.
        Score = 0;
        difficultyScoreCounter = 0;
        // Applies the current fever dial to the trails without a tween, so a new scene starts with
        // matching visuals.
        UpdateFeverValues();
        gameplayTimer = 0;
        
        if (PurchaseManager.Instance.HasAds)
        BaseService._instance.ShowAds(true,true,false);

        if (!isShowCrossAds && CrossAdsController.isHaveAds())
        {
            isShowCrossAds = true;

            CrossAdsController.Show();
        }
    }

    private void Update()
    {
        if(isCountingGameplayTime && IsStarted && !IsFinished)
        {
            // Uses the game's own time source and pauses whenever the run has not started or has
            // finished, including during a resume countdown.
            gameplayTimer += TimeManager.DeltaTime;
        }
    }

    public void UpdateSelectedCar()
    {
        CarSetup carToShow = CarUserDataManager.Instance.carDetails.List.Where(p => p.Id == CarUserDataManager.Instance.SelectedCarId).FirstOrDefault();
        car.ChangeSelectedCar(carToShow);
    }

    public static void RestartGame()
	{
		if (Instance.isLoadingNewPage)
			return;
		Instance.isLoadingNewPage = true;

		if (CarUserDataManager.Instance.IsNewUser)
			CarUserDataManager.Instance.InitialGameCount++;

		MonoSingleton<RoadFactory>.Instance.CleanAllRoads();
        CarLoadingManager.Instance.LoadScene("GameScene");
    }

    public void StartGame()
    {
        MonoSingleton<AdsManager>.Instance.StartNewGameplayTimer();
		MonoSingleton<RoadFactory>.Instance.UpdateActivePin();
		IsStarted = true;
    }

    void AnimateCameraToSize (float size)
    {
        Hashtable animHash = new Hashtable();
        animHash.Add("name", "RopeSizeAnimation");
        animHash.Add("from", Camera.main.orthographicSize);
        animHash.Add("to", size);
        animHash.Add("time", 0.3f);
        animHash.Add("easetype", iTween.EaseType.easeOutSine);
        animHash.Add("onUpdate", "OnCameraSizeUpdate");
        animHash.Add("oncomplete", "OnCameraSizeComplete");
        iTween.ValueTo(gameObject, animHash);
    }

    void OnCameraSizeUpdate(float size)
    {
        Camera.main.orthographicSize = size;
    }

    void OnCameraSizeComplete()
    {
        // Marks the run started only after the camera zoom tween ends.
        IsStarted = true;
        IsAnimating = false;
    }

    public void IncreaseCurrency()
    {
        IncreaseCurrency(1);
    }

    public void IncreaseCurrency(int amount)
    {
        CurrencyPanel.SetValuePermanent(RGUserDataManager.Instance.Currency + amount);
    }

    public int GetCurrency()
    {
        return RGUserDataManager.Instance.Currency;
    }

    public bool CanAfford(int price)
    {
        return GetCurrency() >= price;
    }

    /// <summary>
    /// Returns false and leaves the balance untouched when the amount exceeds it; an amount equal
    /// to the balance is allowed.
    /// </summary>
    public bool SpendCurrency(int amount)
    {
        if (CanAfford(amount))
        {
            CurrencyPanel.SetValuePermanent(RGUserDataManager.Instance.Currency - amount);
            return true;
        }
        else
        {
            return false;
        }
    }

    public void ResumeGame()
    {
        car.ReviveCar();
        // The countdown clears IsFinished after about three seconds, so gameplay-time counting
        // restarts only then.
        StartCoroutine(ResumeCountdown());
        cameraZoom.AnimateToZoom(8.5f);
	}

    IEnumerator ResumeCountdown()
    {
        resumeCountdownText.enabled = true;

        resumeCountdownText.text = "3";
        yield return new WaitForSeconds(1);
        resumeCountdownText.text = "2";
        yield return new WaitForSeconds(1);
        resumeCountdownText.text = "1";
        yield return new WaitForSeconds(1);
        resumeCountdownText.enabled = false;
        IsFinished = false;

        yield break;
    }

    public void CompleteEndGame(bool isNewHighscore)
    {
        SaveGameplayTime();

        MonoSingleton<AdsManager>.Instance.HandleEndGameplay();
        
        Haptic.iOSHapticFeedback.Instance.Trigger(Haptic.iOSHapticFeedback.iOSFeedbackType.Failure);

        MonoSingleton<GameCenterManager>.Instance.PostScoreOnLeaderBoard(Score);
        IsFinished = true;
        cameraZoom.AnimateToZoom(10f);
        shake.shakeDuration = 0.2f;
        PerfectFail();

        // A continue is offered at most once per run, and only when the score reaches
        // MinimumScoreForContinue and a rewarded ad is ready; with the minimum at 10, a score of 9
        // goes straight to the end panel.
        if (IsContinueUsed || Score < GameSettings.MinimumScoreForContinue || !AdsManager.Instance.CanShowRewarded())
        {
            endGamePanel.gameObject.SetActive(true);
            StartCoroutine(endGamePanel.ShowEndRoutine(Score, (int)RGUserDataManager.Instance.HighScore, isNewHighscore));
        }
        else
        {
            // Marked used before the panel opens, so a second crash in the same run takes the
            // first branch.
            IsContinueUsed = true;
            endGamePanel.gameObject.SetActive(true);
			StartCoroutine(endGamePanel.ShowEndRoutine(Score, (int)RGUserDataManager.Instance.HighScore, isNewHighscore, true));
        }
    }

    void SaveGameplayTime()
    {
        // Fractional seconds are dropped on each save, so 12.9 s of play adds 12.
        CarUserDataManager.Instance.GameplayTime += (int)gameplayTimer;

        if (isCountingGameplayTime && CarUserDataManager.Instance.GameplayTime >= GameSettings.PlayerTargetSeconds)
        {
            FirePlayerTargetEvent();
            // Clearing the flag makes the target event fire once and stops further timing.
            isCountingGameplayTime = false;
        }

        gameplayTimer = 0;
    }

    void FirePlayerTargetEvent()
    {
        MonoSingleton<TenjinSDKManager>.Instance.BaseTenjin.SendEvent("player_target");
    }

    public void EndGame()
    {
        MonoSingleton<MissionsManager>.Instance.CheckMissionCompleted();
        // Counts finished games for the review prompt in CheckShowNativeReview.
        GameCount++;
        IsGameOver = true;
    }

    public void PerfectSuccess()
    {
        MonoSingleton<MissionsManager>.Instance.EventReport(MissionsType.TotalPerfects, 1);

        // Counts toward the initial-perfects mission only until the first failure in this run.
        if (!anyPerfectFailed)
        {
            MonoSingleton<MissionsManager>.Instance.EventReport(MissionsType.ConsecInitialPerfects, 1);
        }

        perfectText.ShowRoutine();
        // Feedback uses the streak before it is incremented: 0 gives light, 1 medium, and 2 gives
        // success plus fever start on the third consecutive perfect; 3 and above give heavy.
        if (PerfectStreak < 3)
        {
            if (PerfectStreak == 2)
            {
                FeverStart();
                Haptic.iOSHapticFeedback.Instance.Trigger(Haptic.iOSHapticFeedback.iOSFeedbackType.Success);
            }
            else if (PerfectStreak == 1)
            {
                Haptic.iOSHapticFeedback.Instance.Trigger(Haptic.iOSHapticFeedback.iOSFeedbackType.ImpactMedium);
            }
            else
            {
                Haptic.iOSHapticFeedback.Instance.Trigger(Haptic.iOSHapticFeedback.iOSFeedbackType.ImpactLight);
            }
        }
        else
        {
            Haptic.iOSHapticFeedback.Instance.Trigger(Haptic.iOSHapticFeedback.iOSFeedbackType.ImpactHeavy);
        }
        PerfectStreak++;

        MonoSingleton<MissionsManager>.Instance.EventReport(MissionsType.MaxConsecPerfectCount, PerfectStreak);
    }

    public void PerfectFail()
    {
        anyPerfectFailed = true;
        // Any failure, including the one raised by CompleteEndGame, ends both the streak and fever
        // mode.
        PerfectStreak = 0;
        if (IsFeverMode)
        {
            FeverEnd();
        }
    }

    void FeverStart()
    {
        MonoSingleton<MissionsManager>.Instance.EventReport(MissionsType.TimesEnteredFever, 1);
        IsFeverMode = true;
        // Named so FeverEnd can stop it; the dial rises from its current value, not from 0.
        iTween.ValueTo(gameObject, iTween.Hash(
               "name", "FeverStart",
               "from", feverDial,
               "to", 1f,
               "time", 0.5f,
               "easetype", iTween.EaseType.easeOutCirc,
               "onupdate", "OnFeverDialChange",
               "oncomplete", "OnFeverDialComplete"
           ));

        car.UpdateCarTrailColor(MonoSingleton<RoadFactory>.Instance.GetCurrentLevelColor());
        car.SetPerfectCar();
    }

    void FeverEnd()
    {
        iTween.StopByName(gameObject, "FeverStart");
        IsFeverMode = false;
        // Falls from wherever the dial stands, so a fever cut short mid-rise fades out from that
        // point.
        iTween.ValueTo(gameObject, iTween.Hash(
               "name", "FeverEnd",
               "from", feverDial,
               "to", 0f,
               "time", 0.5f,
               "easetype", iTween.EaseType.easeOutCirc,
               "onupdate", "OnFeverDialChange"
           ));

        car.SetNormalCar();
    }

    void OnFeverDialChange(float val)
    {
        feverDial = val;
        // A dial of 0 gives TireTrailMin and 1 gives the level color, with 0.5 at the midpoint;
        // trail length lerps the same way.
        Color tireTrailColor = Color.Lerp(GameSettings.TireTrailMin, MonoSingleton<RoadFactory>.Instance.GetCurrentLevelColor(), val);
        car.CurrentTrailColor = tireTrailColor;
        car.UpdateTireTrailColors(tireTrailColor);

        float newCarTrailLength = Mathf.Lerp(GameSettings.CarTrailMin, GameSettings.CarTrailMax, val);
        car.UpdateCarTrailLength(newCarTrailLength);

        MonoSingleton<RoadFactory>.Instance.HandlePerfectRoads();
        MonoSingleton<RoadFactory>.Instance.SetBackgroundColor();
    }

    public void UpdateFeverValues()
    {
        Color tireTrailColor = Color.Lerp(GameSettings.TireTrailMin, MonoSingleton<RoadFactory>.Instance.GetCurrentLevelColor(), feverDial);
        car.CurrentTrailColor = tireTrailColor;
        car.UpdateTireTrailColors(tireTrailColor);

        float newCarTrailLength = Mathf.Lerp(GameSettings.CarTrailMin, GameSettings.CarTrailMax, feverDial);
        car.UpdateCarTrailLength(newCarTrailLength);

        MonoSingleton<RoadFactory>.Instance.HandlePerfectRoads();
        car.UpdateCarTrailColor(MonoSingleton<RoadFactory>.Instance.GetCurrentLevelColor());
    }
    
	public bool CheckShowNativeReview()
	{
        // Needs more than PlayCountToShowReview games and not the first load; with 2, the third
        // counted game triggers it and resets the count.
        if (GameCount > GameSettings.PlayCountToShowReview && !CarLoadingManager.Instance.IsInitialLoad)
        {
            RequestReview(true);
            GameCount = 0;
            return true;
        }

        return false;
    }

	public	void RequestReview(bool isAuto=false)
	{
		// Only manual requests open the store page; automatic ones do nothing further.
		if (!isAuto) {
			Debug.Log("IMO-moregame-2");
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.fingerdrift.mania");
		}
	}
}
