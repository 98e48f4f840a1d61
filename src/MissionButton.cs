/*
 * Shows one row of the missions list for a single mission. Initialize first resets every optional
 * element, then chooses one of four looks in priority order: skipped, completed (with a claimed
 * tick or a claim button), active, or hidden as "???". The buttons are pooled and Initialize is
 * called again each time the missions update, so leftover state from a previous look must not
 * remain. The skip and claim presses pass the 1-based row number to MissionsManager, which
 * converts it back to a list index.
 */
using DG.Tweening;
using GarnoNo;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MissionButton : PoolableObject
{
    [HideInInspector]
    public BaseMission MissionInfo;
    [HideInInspector]
    public MissionsPopup Popup;

    [SerializeField]
    private TextMeshProUGUI explanationText;
    [SerializeField]
    private TextMeshProUGUI progressText;
    [SerializeField]
    private TextMeshProUGUI numberText;
    [SerializeField]
    private TextMeshProUGUI rewardAmountText;
    [SerializeField]
    private TextMeshProUGUI skipPriceText;
    [SerializeField]
    private TextMeshProUGUI skippedText;
    [SerializeField]
    private Image background;
    [SerializeField]
    private Image claimedTick;
    [SerializeField]
    private Image progressBackground;
    [SerializeField]
    private Button skipButton;
    [SerializeField]
    private Button claimButton;
    [SerializeField]
    private GameObject rewardGroup;
    [SerializeField]
    private GameObject detailGroup;
    [SerializeField]
    private Transform rubyIcon;

    /// <summary>
    /// This is the 1-based row number, not a list index. MissionsManager subtracts 1 from it.
    /// </summary>
    private int missionNumber;

    public void Initialize(int number, bool isActive = false)
    {
        explanationText.text = MissionInfo.Description;
        // Progress is capped at the target, so a CurrentValue of 12 against a Target of 10 shows
        // "10 / 10".
        var progress = MissionInfo.CurrentValue <= MissionInfo.Target ? MissionInfo.CurrentValue : MissionInfo.Target;
        progressText.text = $"{progress} / {MissionInfo.Target}";
        rewardAmountText.text = $"+{MissionInfo.Reward}";
        skipPriceText.text = $"-{MissionInfo.SkipPrice}";
        numberText.text = number.ToString();
        missionNumber = number;

        // The non-active sprite and colours are set here as defaults, and the active branch
        // overrides them. Without this reset, a reused row would keep the active styling.
        progressBackground.sprite = GameManager.Instance.GameSettings.NonActiveMissionProgressBackground;

        rewardGroup.gameObject.SetActive(true);
        detailGroup.gameObject.SetActive(true);
        skipButton.gameObject.SetActive(false);
        skippedText.gameObject.SetActive(false);
        claimedTick.gameObject.SetActive(false);
        claimButton.gameObject.SetActive(false);

        rewardAmountText.color = explanationText.color = Color.white;
        progressText.color = GameManager.Instance.GameSettings.NonActiveMissionProgressColor;

        // Order matters: a skipped mission is never shown as completed, and active styling applies
        // only to a mission that is neither skipped nor completed.
        if (MissionInfo.IsSkipped)
        {
            background.color = GameManager.Instance.GameSettings.SkippedColor;
            skippedText.gameObject.SetActive(true);
        }
        else if (MissionInfo.IsCompleted)
        {
            background.color = GameManager.Instance.GameSettings.CompletedColor;

            if (MissionInfo.IsClaimed)
            {
                claimedTick.gameObject.SetActive(true);
            }
            else
            {
                claimButton.gameObject.SetActive(true);
            }

        }
        else if (isActive)
        {
            background.color = GameManager.Instance.GameSettings.ActiveColor;
            skipButton.gameObject.SetActive(true);


            progressText.color = GameManager.Instance.GameSettings.ActiveMissionProgressColor;
            progressBackground.sprite = GameManager.Instance.GameSettings.ActiveMissionProgressBackground;
            explanationText.color = GameManager.Instance.GameSettings.ActiveMissionTextColor;

            // The skip button can only be pressed when GameManager reports that the skip price is
            // affordable.
            skipButton.interactable = GameManager.Instance.CanAfford(MissionInfo.SkipPrice);

        }
        else
        {
            background.color = GameManager.Instance.GameSettings.InactiveColor;

            rewardGroup.gameObject.SetActive(false);
            progressText.text = string.Empty;
            explanationText.text = "???";
            // This is the only branch that hides detailGroup. CleanUp turns it back on before the
            // row is reused.
            detailGroup.SetActive(false);

        }

    }
    public void PopIn(float delay)
    {
        iTween.Stop(gameObject);
        // Scale starts at zero so the easeOutBack tween grows the row into view, overshooting
        // slightly.
        transform.localScale = Vector3.zero;
        iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", 0.25f, "delay", delay, "easetype", iTween.EaseType.easeOutBack));
    }

    public void PopOut(float delay)
    {
        iTween.Stop(gameObject);
        iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.25f, "delay", delay, "easetype", iTween.EaseType.easeInBack));
    }

    public void SkipButtonPressed()
    {
        MissionsManager.Instance.MissionSkipped(missionNumber);
        // MissionSkipped has already recomputed ActiveMission at this point, so the scroll targets
        // the newly active mission.
        Popup.ScrollToNewMission();
    }

    public void ClaimButtonPressed()
    {
        SoundManager.PlaySound(AudioTypes.HappySuccess);
        MissionsManager.Instance.MissionClaimed(missionNumber, rubyIcon);
    }

    public override void CleanUp()
    {
        detailGroup.SetActive(true);
    }

    public override void Init()
    {

    }
}
