/*
 * Shows one day in the daily reward strip. It sets the "+amount" label and passes the reward state
 * to the animator as an integer, with a trigger so the state change plays. Buttons that have a car
 * group also switch between showing the amount and a car image.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using GarnoNo;

public class DailyRewardButton : RGMonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI amountText;

    [SerializeField]
    private int rewardDay;

	[SerializeField] private GameObject amountGroup;
	[SerializeField] private GameObject carGroup;
	[SerializeField] private Image carImage;
	[SerializeField] private Image carShadow;

	[SerializeField] private Image rubyIcon;

	public Transform RubyPos
	{
		get { return rubyIcon.transform; }
    }

	/// <summary>
	/// claimedCars 0 or 1 shows the car sprite at that index in DailyCarImages, 2 shows the
	/// currency amount, and any other value leaves both groups as they were.
	/// </summary>
	public void Initialize(int amount, DailyRewardState state, int claimedCars = 2)
    {
        amountText.text = string.Format("+{0}", amount.ToString());

		animator.SetInteger("State", (int)state);
		animator.SetTrigger("OnStateChange");
        // Only buttons with a car group assigned take part in the car switch; the others just show
        // their amount.
        if (carGroup != null)
		{
			switch (claimedCars)
			{
				case 0:
					amountGroup.SetActive(false);
					carGroup.SetActive(true);
                    carShadow.sprite = carImage.sprite = MonoSingleton<DailyRewardsManager>.Instance.DailyCarImages[0];
					break;
				case 1:
					amountGroup.SetActive(false);
					carGroup.SetActive(true);
					carShadow.sprite = carImage.sprite = MonoSingleton<DailyRewardsManager>.Instance.DailyCarImages[1];
					break;
				case 2:
					amountGroup.SetActive(true);
					carGroup.SetActive(false);
					break;
			}
		}
	}
}
