/*
 * Popup that shows the daily reward buttons and plays the claim. Initialize scales the buttons in
 * one after another and then the claim button. A claim on the fifth day while cars remain plays a
 * car-unlocked animation before closing; other claims close right away. Either way the claim is
 * recorded through DailyRewardsManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GarnoNo;
using GarnoNo.Popup;

public class DailyRewardsPopup : PopupBase
{
	[SerializeField] private List<DailyRewardButton> buttons;
	[SerializeField] private Button claimButton;
	public int claimedDay;


	[SerializeField] private GameObject rewardPanel, carUnlockedPanel, carGroup, carUnlockedText;
	[SerializeField] private Image CarClaimImage, CarClaimShadow;



	public void Initialize(int claimedDay)
	{
		SoundManager.PlaySound(AudioTypes.Popup);
		// Buttons pop in 0.1 seconds apart from 0.5 seconds. With five buttons the delays are 0.5
		// to 0.9, and the claim button follows at 1.2 after an extra 0.2-second gap.
		float btnFanRate = 0.1f;
		float del = 0.5f;
		float btnScaleTime = 0.25f;
		claimButton.transform.localScale = Vector3.zero;
		claimButton.interactable = true;

		foreach(var btn in buttons)
		{
			iTween.Stop(btn.gameObject);
			btn.transform.localScale = Vector3.zero;

			iTween.ScaleTo(btn.gameObject, iTween.Hash(
				"scale", Vector3.one, "time", btnScaleTime, "delay", del,
				"easetype", iTween.EaseType.easeOutBack));
			del += btnFanRate;
		}

		del += btnFanRate * 2;

		iTween.ScaleTo(claimButton.gameObject, iTween.Hash(
			"scale", Vector3.one, "time", btnScaleTime, "delay", del,
			"easetype", iTween.EaseType.easeOutBack));
		this.claimedDay = claimedDay;
	}

	void OnClaimButtonValueUpdate(float val)
	{
		// Darkens the claim button by its HSV value: val 0 gives 1, val 0.5 gives 0.75 and val 1
		// gives 0.5.
		float dim = Mathf.Lerp(1, 0.5f, val);
		var hsv = new ColorHSV(claimButton.targetGraphic.color);
		hsv.v = dim;
		claimButton.targetGraphic.color = hsv;
	}

	public List<DailyRewardButton> GetButtons()
	{
		return buttons;
	}

	public void OKButtonPressed()
	{
		SoundManager.PlaySound(AudioTypes.DailyClaim);
		StartCoroutine(ClaimRoutine());
	}

	IEnumerator ClaimRoutine()
	{
		// Read before DailyRewardButtonPressed increments it, so the sprite matches the car being
		// given now.
		var claimedCars = MonoSingleton<DailyRewardsManager>.Instance.ClaimedCars;
		if (claimedDay == 4 && claimedCars < 2)
		{
			if (claimedCars == 0)
			{
				CarClaimImage.sprite = CarClaimShadow.sprite = MonoSingleton<DailyRewardsManager>.Instance.DailyCarImages[0];
			}
			else
			{
				CarClaimImage.sprite = CarClaimShadow.sprite = MonoSingleton<DailyRewardsManager>.Instance.DailyCarImages[1];
			}
			StartCoroutine(CarClaimRoutine());
		}
		else
		{
			claimButton.interactable = false;
			Close(0);
		}
		// Runs right after the close or the car animation starts, so the stored progress updates
		// while the popup is still on screen.
		MonoSingleton<DailyRewardsManager>.Instance.DailyRewardButtonPressed();
		yield return null;
	}

	IEnumerator CarClaimRoutine()
	{
		rewardPanel.SetActive(false);
		carUnlockedPanel.SetActive(true);
		carGroup.transform.localScale = carUnlockedText.transform.localScale = Vector3.zero;

		// The car grows to 1.5 times its size over 2 seconds, while the text pops in within half a
		// second.
		iTween.ScaleTo(carGroup, iTween.Hash(
			"scale", Vector3.one * 1.5f, "time", 2f,
			"easetype", iTween.EaseType.easeOutExpo));
		iTween.ScaleTo(carUnlockedText, iTween.Hash(
			"scale", Vector3.one, "time", 0.5f,
			"easetype", iTween.EaseType.easeOutBack));

		// The unlock sound plays as the text finishes appearing, and the pair stays on screen
		// about 2.5 seconds in total before shrinking away.
		yield return new WaitForSeconds(0.5f);

		SoundManager.PlaySound(AudioTypes.DailyCarUnlock);

		yield return new WaitForSeconds(2);

		iTween.ScaleTo(carGroup, iTween.Hash(
			"scale", Vector3.zero, "time", 0.5f,
			"easetype", iTween.EaseType.easeInBack));
		iTween.ScaleTo(carUnlockedText, iTween.Hash(
			"scale", Vector3.zero, "time", 0.5f,
			"easetype", iTween.EaseType.easeInBack));
		Close(0.5f);

	}
}
