/*
 * Shows the player's currency count and animates gains. The stored value in CarUserDataManager and
 * the displayed VisibleCurrency are kept apart. AddValueWithAnimation updates the store at once,
 * while the display climbs as each ruby in the flow reaches the icon through OnRubyReach. Sync
 * snaps the display to the stored value.
 */
using UnityEngine;
using TMPro;
using GarnoNo;
using UnityEngine.Events;

public class Currency : RGMonoBehaviour
{
	[SerializeField] private Camera uiCamera;
	[SerializeField] private TextMeshProUGUI valueText;
	[SerializeField] private RubyFlowHandler rubyFlow;
	[SerializeField] private Transform rubyIconTransform;

	/// <summary>
	/// Can lag behind the stored currency while a ruby flow is still playing.
	/// </summary>
	private int visibleCurrency;

	public RubyFlowHandler RubyFlow
	{
		get { return rubyFlow; }
	}

	public int VisibleCurrency
	{
		get { return visibleCurrency; }
		set
		{
			visibleCurrency = value;
			UpdateUI();
		}
	}

	public UnityAction OnCurrencyUpdate;
	// Use this for initialization
	void Start()
	{
		Sync();
		SetupRubyFlow();
	}

	public void Sync()
	{
		VisibleCurrency = CarUserDataManager.Instance.Currency;
	}

	public void UpdateUI()
	{
		valueText.SetText(VisibleCurrency.ToString());
	}

	public void IncreaseVisibleCurrency(int amount)
	{
		VisibleCurrency += amount;
	}

	public void SetValuePermanent(int value)
	{
		CarUserDataManager.Instance.Currency = value;
		Sync();
        if (OnCurrencyUpdate != null)
        {
			OnCurrencyUpdate();
		}
	}

	public void AddValueWithAnimation(Transform rubyStartingPos, int claimedRubies, bool isDistorted = true)
	{
		CarUserDataManager.Instance.Currency += claimedRubies;
		float rubyRate = 15f;
		// Claims under 150 use a tenth of the amount instead of 15. For example, 50 rubies gives a
		// rate of 5, 25 gives 2.5, which the ulong cast truncates to 2, and 300 keeps 15.
		if (claimedRubies / rubyRate < 10)
		{
			rubyRate = (float)claimedRubies / 10;
		}

		if (isDistorted)
		{
			rubyFlow.SpawnRubyFlowDistorted((ulong)claimedRubies, (ulong)rubyRate, 50, rubyStartingPos, rubyIconTransform);
		}
		else
		{
			rubyFlow.SpawnRubyFlowTwoStep((ulong)claimedRubies, (ulong)rubyRate, 50, rubyStartingPos, rubyIconTransform);
		}

		// Fires as soon as the stored value changes, before the animation has finished.
		if (OnCurrencyUpdate != null)
		{
			OnCurrencyUpdate();
		}
	}

	private void SetupRubyFlow()
	{
		rubyFlow
		.SetReferenceCamera(uiCamera)
		.AddOnRubyReach((amount) => { OnRubyReach(amount); });
	}

	void OnRubyReach(ulong amount)
	{
		SoundManager.PlaySound(AudioTypes.RubyCollect);
		// Moves the displayed count toward the stored value one ruby batch at a time.
		IncreaseVisibleCurrency((int)amount);
	}
}
