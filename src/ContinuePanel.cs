/*
 * Runs the continue offer shown after a run as a timed countdown. BeginCountdown is a coroutine
 * that pops in the countdown, drains the ring and plays alternating tick and tock sounds. Partway
 * through it fades in the no-thanks button. The rewarded-ad handlers and the button methods change
 * shared flags that the loop reads each frame: isAdInProgress pauses the timer and
 * isCountdownEnded stops it early. When the coroutine ends, callers read willContinue to learn
 * whether the player earned a continue, and FadeOut then hides the panel and resets it through
 * ResetImages.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using GarnoNo;
public class ContinuePanel : RGMonoBehaviour
{
	[SerializeField] private EndGameScript endgamePanel;
	[SerializeField] private Button noThanksButton;
	[SerializeField] private Image countdownRing;
	[SerializeField] private Transform countdownImage;
	/// <summary>
	/// Set by the no-thanks button, AdFinished or a rewarded ad closing, and polled by the
	/// countdown loop to leave before time runs out.
	/// </summary>
	[SerializeField] private bool isCountdownEnded = false;
	[SerializeField] private Image glowImage;
	/// <summary>
	/// Becomes true only when a rewarded ad pays out or AdFinished runs, and is cleared at the
	/// start of each countdown.
	/// </summary>
	public bool willContinue { get; private set;}
	private CanvasGroup _cg;
	private CanvasGroup cg
	{
		get
		{
			return _cg != null ? _cg : (_cg = GetComponent<CanvasGroup>());
		}
	}
	/// <summary>
	/// True while an ad is showing, which freezes the countdown timer and the tick-tock timer.
	/// </summary>
	private bool isAdInProgress = false;

	public IEnumerator BeginCountdown(float delay, float delayStep)
	{
		OnGlowFadeUpdate(0.0f);
		countdownImage.localScale = Vector3.zero; 

		scaleInEase = iTween.EaseType.easeOutBack;
		countdownRing.fillAmount = 1f;

		OnNoThanksFadeUpdate(0.0f);
		noThanksButton.transform.localScale = Vector3.one;


		float del = delay;
		//Pop countdown
		iTween.ScaleTo(countdownImage.gameObject, iTween.Hash(
			"scale", Vector3.one, "time", 0.5f, "delay", del, 
			"easetype", iTween.EaseType.easeOutBack));
		del += delayStep;

		//Fade in glow
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", 0f, "to", 1f, "time", 1f, 
			"onupdate", "OnGlowFadeUpdate", "easetype", iTween.EaseType.linear));

		// The panel takes input only once the countdown starts; FadeOut and ResetImages turn this
		// off again.
		cg.blocksRaycasts = cg.interactable = true;
		cg.alpha = 1f;

		float timer = 0f;
		bool noThanksRevealed = false;
		willContinue = false;
		isCountdownEnded = false;
		float noThanksPopTime = 0.5f;
		float tickTockTimer = 0;
		float tickTockRate = 0.5f;
		bool tick = false;
		// Ends when the timer reaches ContinueTime or when a handler sets isCountdownEnded,
		// whichever comes first.
		while(timer < GameManager.Instance.GameSettings.ContinueTime)
		{
			if (!isAdInProgress) 
			{
				timer += TimeManager.DeltaTime;
				tickTockTimer += TimeManager.DeltaTime;
			}

			// Every half second of unpaused time the sound swaps between Tick and Tock, starting
			// with Tock.
			if (tickTockTimer >= tickTockRate)
			{
				tickTockTimer -= tickTockRate;
				if (tick)
				{
					SoundManager.PlaySound(AudioTypes.Tick);
				}
				else
				{
					SoundManager.PlaySound(AudioTypes.Tock);
				}
				tick = !tick;
			}
			

			// The ring empties in step with the timer: with a ContinueTime of 5 and a timer of 2
			// the fill is 0.6.
			countdownRing.fillAmount = 1 - (timer / GameManager.Instance.GameSettings.ContinueTime);

			// The fade starts half a second early so the button is fully visible at
			// NoThanksRevealTime, and it only becomes clickable when the fade completes.
			if (!noThanksRevealed && timer >= GameManager.Instance.GameSettings.NoThanksRevealTime - noThanksPopTime)
			{
				noThanksRevealed = true;

				iTween.ValueTo(noThanksButton.gameObject, iTween.Hash(
					"from", 0f, "to", 1f, "time", noThanksPopTime, "easetype", iTween.EaseType.linear, 
					"onupdate", "OnNoThanksFadeUpdate", "onupdatetarget", gameObject, 
					"oncomplete", "OnNoThanksFadeComplete", "oncompletetarget", gameObject));
			}

			if (isCountdownEnded)
			{
				break;
			}
	
			yield return null;
		}
		

		//Countdown finished, do things.
		isCountdownEnded = false;
		// Stops a late press on no-thanks after the countdown has finished.
		noThanksButton.interactable = false;

		scaleOutEase = iTween.EaseType.easeInBack;
		yield break;
	}


	

	void OnGlowFadeUpdate(float val)
	{
		glowImage.color = glowImage.color.ChangeAlpha(val);
	}

	void OnNoThanksFadeUpdate(float val)
	{
		noThanksButton.targetGraphic.color = noThanksButton.targetGraphic.color.ChangeAlpha(val);
	}

	void OnNoThanksFadeComplete()
	{
		noThanksButton.interactable = true;
	}

	// Use this for initialization
	void Start()
	{
	}

	void RemoveEvents()
	{
		AdsController.OnRewardedVideoComplete -= OnRewardedVideoReceivedRewardEvent;
		AdsController.OnRewardedVideoClosed -= OnRewardedVideoClosedEvent;
		AdsController.OnRewardedVideoFailed -= OnRewardedVideoFailedToPlayEvent;
	}

	public IEnumerator FadeOut()
	{
		float timer = 0f;
		// Input is cut before the fade so the panel can't be pressed while it disappears.
		cg.blocksRaycasts = cg.interactable = false;
		while (timer < .25f )
		{
			timer += TimeManager.DeltaTime;
			cg.alpha = 1 - (timer / .25f);
			yield return null;
		}
		// The last frame can push alpha slightly below zero; ResetImages sets it to exactly 0.
		ResetImages();
	}

	public void ResetImages()
	{

		iTween.Stop(countdownImage.gameObject);
		countdownImage.transform.localScale = Vector3.one;
		noThanksButton.transform.localScale = Vector3.zero;

		cg.blocksRaycasts = cg.interactable = false;
		cg.alpha = 0f;
	}

	/// <summary>
	/// Handlers are added here and removed in OnDisable, so only an enabled panel reacts to ad
	/// events.
	/// </summary>
	public void OnEnable()
	{
		AdsController.OnRewardedVideoComplete += OnRewardedVideoReceivedRewardEvent;
		AdsController.OnRewardedVideoClosed += OnRewardedVideoClosedEvent;
		AdsController.OnRewardedVideoFailed += OnRewardedVideoFailedToPlayEvent;
    }

	private void OnRewardedVideoFailedToPlayEvent()
	{
		isAdInProgress = false;
	}

	void OnRewardedVideoReceivedRewardEvent()
	{
		Debug.Log("Get Unity Rewarded");
		willContinue = true;
	}

	void OnRewardedVideoClosedEvent()
	{
		Debug.Log("unity-script: I got RewardedVideoAdClosedEvent");

		// Closing the ad resumes the countdown, and if a reward arrived first it also ends the
		// countdown with willContinue already true.
		isAdInProgress = false;
		if (willContinue)
		{
			isCountdownEnded = true;
		}
	}

	public void ContinueButtonPressed()
	{
		isAdInProgress = true;
		MonoSingleton<AdsManager>.Instance.ShowRewarded();
	}

	/// <summary>
	/// Ignored after a reward has been granted, so a continue that was earned can't be thrown away.
	/// </summary>
	public void NoThanksButtonPressed()
	{
		if (!willContinue)
		{
			isCountdownEnded = true;
		}
	}
	public void AdFinished(){
		SoundManager.PlaySound(AudioTypes.HappySuccess);
		willContinue = true;
		isCountdownEnded = true;
	}
	
	void OnDisable()
	{
		
		RemoveEvents();
	}

	
}
