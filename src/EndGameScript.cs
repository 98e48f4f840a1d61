/*
 * Runs the end-of-run panel as a coroutine: it fades its CanvasGroup in, pops the score elements
 * in with staggered delays and, when a continue is offered, waits on the continue panel's
 * countdown. If the player continues, the panel fades out, play resumes and everything is hidden.
 * Otherwise the run is ended, an interstitial is attempted, the ruby bonus button may appear and
 * the retry button comes last.
 */
using System.Collections;
using UnityEngine;
using GarnoNo;
using TMPro;

public class EndGameScript : RGMonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI currentScoreText;

    [SerializeField]
    private TextMeshProUGUI bestScoreText;

    [SerializeField]
    private GameObject bestScoreGroup;

    [SerializeField]
    private GameObject retryButton;

    [SerializeField]
    RubyBonusButton rubyBonusButton;

    [SerializeField]
    private ContinuePanel continuePanel;

    private CanvasGroup _cg = null;
    
    /// <summary>
    /// Fetched on first use and cached; every fade and raycast toggle goes through it.
    /// </summary>
    private CanvasGroup cg
    {
        get
        {
            if (_cg == null) _cg = GetComponent<CanvasGroup>();
            return _cg;
        }
    }

    /// <summary>
    /// True only when enough plays have been counted and a rewarded ad is ready; with
    /// BonusRubyButtonShowPlayAmount at 4, a play counter of 3 keeps the button hidden.
    /// </summary>
    private bool willShowVideoReward
    {
        get
        {
            return CarUserDataManager.Instance.PlayCounter >= GameManager.Instance.GameSettings.BonusRubyButtonShowPlayAmount && AdsManager.Instance.CanShowRewarded();
        }
    }

    public IEnumerator ShowEndRoutine(int score, int bestScore, bool isBest, bool withContinue = false)
    {
        rubyBonusButton.gameObject.SetActive(false);

        currentScoreText.text = score.ToString();
        bestScoreText.text = bestScore.ToString();

        cg.blocksRaycasts = true;
        cg.interactable = true;

        iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.2f, "onupdate", "OnFadeUpdate", "easetype", iTween.EaseType.linear));

        // All four start at zero scale so the later ScaleTo calls pop them in from nothing.
        currentScoreText.transform.localScale
            = retryButton.transform.localScale
            = rubyBonusButton.transform.localScale
            = bestScoreGroup.transform.localScale
            = Vector3.zero;

        // Removing before adding keeps a single subscription however often the routine runs.
        rubyBonusButton.OnRewardCollected -= OnRewardCollected;
        rubyBonusButton.OnRewardCollected += OnRewardCollected;

        yield return new WaitForSeconds(0.2f);

        // Each element starts 0.1 s after the previous one: score at 0, best score at 0.1, then
        // the next at 0.2.
        float delayStep = 0.1f;
        float delayTimer = 0;
        iTween.ScaleTo(currentScoreText.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.25f, "delay", delayTimer, "easetype", iTween.EaseType.easeOutBack));
        delayTimer += delayStep;

        if (CarUserDataManager.Instance.HighScore > CarUserDataManager.Instance.DefaultHighscore)
        {
            iTween.ScaleTo(bestScoreGroup, iTween.Hash("scale", Vector3.one, "time", 0.25f, "delay", delayTimer, "easetype", iTween.EaseType.easeOutBack));
            delayTimer += delayStep;
        }
        
        bool resumeGame = false;
        if (withContinue)
        {
            continuePanel.gameObject.SetActive(true);
            // The countdown runs as a nested coroutine with the current delay and step;
            // willContinue is read only after it finishes.
            yield return continuePanel.BeginCountdown(delayTimer, delayStep);
            resumeGame = continuePanel.willContinue;
            if (resumeGame)
            {
                iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.2f, "onupdate", "OnFadeUpdate", "easetype", iTween.EaseType.linear));
                GameManager.Instance.ResumeGame();

                // Waits just past the 0.2 second fade-out before disabling input and hiding the
                // panel.
                yield return new WaitForSeconds(0.25f);

                cg.blocksRaycasts = false;
                cg.interactable = false;
                continuePanel.ResetImages();
                continuePanel.gameObject.SetActive(false);
                gameObject.SetActive(false);
                yield break;
            }
            else
            {
                yield return continuePanel.FadeOut();
                continuePanel.gameObject.SetActive(false);
                // Restarts the stagger so the remaining buttons appear right after the continue
                // panel fades.
                delayTimer = 0;
            }
        }

        if (!resumeGame)
        {
            GameManager.Instance.EndGame();
            AdsManager.Instance.TryShowInterstitial();

            if (willShowVideoReward)
            {
                rubyBonusButton.gameObject.SetActive(true);
                iTween.ScaleTo(rubyBonusButton.gameObject, iTween.Hash("scale", Vector3.one * 1.2f, "time", 0.25f, "delay", delayTimer, "easetype", iTween.EaseType.easeOutBack));
                delayTimer += delayStep;

                // The counter restarts once the button is shown, so the next offer needs another
                // full threshold of plays.
                CarUserDataManager.Instance.PlayCounter = 0;
            }
        }
        
        iTween.ScaleTo(retryButton, iTween.Hash("scale", Vector3.one, "time", 0.25f, "delay", delayTimer, "easetype", iTween.EaseType.easeOutBack));
        delayTimer += delayStep;
    }

    private void OnFadeUpdate(float val)
    {
        cg.alpha = val;
    }

    public void RetryButtonPressed()
    {
        GameManager.RestartGame();
    }

    private void OnRewardCollected()
    {
        CarUserDataManager.Instance.PlayCounter = 0;
        rubyBonusButton.RubyBonusScaleOut();
    }
}
