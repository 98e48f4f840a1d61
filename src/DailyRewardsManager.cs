/*
 * Drives the daily reward cycle and keeps its progress in PlayerPrefs: the claim timestamp as a
 * file-time string, the day reached and the number of cars given. Start decides on launch whether
 * to open the popup. ShowDailyRewards creates it and sets each button to Claimed, Ready or Waiting
 * based on ClaimedDay and the time since the last claim. The popup's claim calls
 * DailyRewardButtonPressed, which advances the day, stamps the time and grants currency. On the
 * fifth day it resets to day 0 and, for the first two cycles, gives a car instead of currency.
 */
using System;
using System.Collections.Generic;
using GarnoNo;
using GarnoNo.Popup;
using UnityEngine;


public class DailyRewardsManager : MonoSingleton<DailyRewardsManager>
{
	private static readonly string TimestampKey = "DailyRewardTimestamp";
	private static readonly string ClaimedDayKey = "ClaimedDay";
	private static readonly string ClaimedCarsKey = "ClaimedCars";

	private bool isTimestampLoaded = false;
	private System.DateTime timestamp;

	public DateTime Timestamp
	{
		get
		{
			if (!isTimestampLoaded)
			{
				// With nothing saved the default is the current time, so a fresh install reads as
				// just claimed and elapsedSeconds starts near 0.
				var savedFileTime = PlayerPrefs.GetString(TimestampKey, DateTime.UtcNow.ToFileTimeUtc().ToString());
				var fileTime = Convert.ToInt64(savedFileTime);
				isTimestampLoaded = true;
				timestamp = DateTime.FromFileTimeUtc(fileTime);
			}

			return timestamp;
		}
		set
		{
			PlayerPrefs.SetString(TimestampKey, value.ToFileTimeUtc().ToString());
			timestamp = value;
		}
	}

	private bool isClaimedDayLoaded = false;
	/// <summary>
	/// Index of the next day to claim, from 0 to 4; a value of 4 means the fifth reward is pending.
	/// </summary>
	private int claimedDay;

	private int ClaimedDay
	{
		get
		{
			if (!isClaimedDayLoaded)
			{
				claimedDay = PlayerPrefs.GetInt(ClaimedDayKey, 0);
			}
			return claimedDay;
		}
		set
		{
			claimedDay = value;
			PlayerPrefs.SetInt(ClaimedDayKey, value);
		}
	}

	private bool isClaimedCarsLoaded = false;
	/// <summary>
	/// Counts the cars given, from 0 to 2. Below 2, the fifth day gives a car and the fifth button
	/// shows the car sprite at this index.
	/// </summary>
	private int claimedCars;
	public int ClaimedCars
	{
		get
		{
			if (!isClaimedCarsLoaded)
			{
				claimedCars = PlayerPrefs.GetInt(ClaimedCarsKey, 0);
			}
			return claimedCars;
		}
		set
		{
			claimedCars = value;
			PlayerPrefs.SetInt(ClaimedCarsKey, value);
		}
	}

	[SerializeField] private List<int> DailyRewards;
	[SerializeField] private ulong DailyRewardsTimerSeconds;
	public List<Sprite> DailyCarImages;
	[SerializeField] private DailyRewardsPopup popupTemplate;
	private List<DailyRewardButton> buttons;

	public bool IsTesting;
	public bool IsDailyRewardOverride;

	private ulong elapsedSeconds
	{
		get
		{
			System.DateTime oldDate = Timestamp;
			System.TimeSpan difference = System.DateTime.UtcNow.Subtract(oldDate);
			double totalSeconds = difference.TotalSeconds;
			// A timestamp in the future gives a negative difference, which is clamped to 0 seconds
			// so the ulong cast can't wrap around.
			return (ulong)(totalSeconds > 0 ? (long)totalSeconds : 0);
		}
	}

	public void DailyRewardButtonPressed()
	{
		int nextDay = ClaimedDay + 1;

		int currencyClaimed = 0;
		// Read before ClaimedDay changes, so the rubies fly from the button of the day being
		// claimed.
		Transform rubyStartingPos = buttons[ClaimedDay].RubyPos;
		switch (nextDay)
		{
			case 1:
				currencyClaimed = DailyRewards[0];
				ClaimedDay = 1;
				break;
			case 2:
				currencyClaimed = DailyRewards[1];
				ClaimedDay = 2;
				break;
			case 3:
				currencyClaimed = DailyRewards[2];
				ClaimedDay = 3;
				break;
			case 4:
				currencyClaimed = DailyRewards[3];
				ClaimedDay = 4;
				break;
			// Wraps the cycle back to day 0. While ClaimedCars is under 2 the player gets a car
			// and currencyClaimed stays 0, so no ruby animation plays.
			case 5:
				if (ClaimedCars < 2)
				{
					ClaimedCars++;
				}
				else
				{
					currencyClaimed = DailyRewards[4];
				}
				ClaimedDay = 0;
				break;
		}
		// Every claim restarts the wait, so the next day unlocks DailyRewardsTimerSeconds after
		// this moment.
		SetTimestamp();

		if (currencyClaimed > 0 && GameManager.Instance.CurrencyPanel != null)
		{
			GameManager.Instance.CurrencyPanel.AddValueWithAnimation(rubyStartingPos, currencyClaimed, false);

		}
	}

	public void SetTimestamp()
	{
		Timestamp = DateTime.UtcNow;
	}

	public void ShowDailyRewards()
	{
		var popup = Instantiate(popupTemplate);

		PopupManager.Instance.Show(popup, 0);

		popup.Initialize(ClaimedDay);

		// Holds the popup's button list so HandleButtons and the next claim can index it as days 0
		// to 4.
		buttons = popup.GetButtons();

		HandleButtons();
	}

	void HandleButtons()
	{
		switch (ClaimedDay)
		{
			case 0:
				HandleDay1();
				break;
			case 1:
				HandleDay2();
				break;
			case 2:
				HandleDay3();
				break;
			case 3:
				HandleDay4();
				break;
			case 4:
				HandleDay5();
				break;
		}
	}

	void HandleDay1()
	{
		var btn1 = buttons[0];
		var btn2 = buttons[1];
		var btn3 = buttons[2];
		var btn4 = buttons[3];
		var btn5 = buttons[4];

		// During the first cycle, before any car is given, day 1 is ready at once; in later cycles
		// it waits for the timer like the other days.
		if (ClaimedCars == 0)
		{
			btn1.Initialize(DailyRewards[0], DailyRewardState.Ready);
		}
		else
		{
			// For example, with a timer of 86400 and 90000 seconds passed the button is Ready; at
			// 3600 seconds it stays Waiting.
			if (elapsedSeconds >= DailyRewardsTimerSeconds)
			{
				btn1.Initialize(DailyRewards[0], DailyRewardState.Ready);
			}
			else
			{
				btn1.Initialize(DailyRewards[0], DailyRewardState.Waiting);
			}
		}
		btn2.Initialize(DailyRewards[1], DailyRewardState.Waiting);
		btn3.Initialize(DailyRewards[2], DailyRewardState.Waiting);
		btn4.Initialize(DailyRewards[3], DailyRewardState.Waiting);
		btn5.Initialize(DailyRewards[4], DailyRewardState.Waiting, ClaimedCars);
	}

	void HandleDay2()
	{
		var btn1 = buttons[0];
		var btn2 = buttons[1];
		var btn3 = buttons[2];
		var btn4 = buttons[3];
		var btn5 = buttons[4];

		btn1.Initialize(DailyRewards[0], DailyRewardState.Claimed);

		if (elapsedSeconds >= DailyRewardsTimerSeconds)
		{
			btn2.Initialize(DailyRewards[1], DailyRewardState.Ready);
		}
		else
		{
			btn2.Initialize(DailyRewards[1], DailyRewardState.Waiting);
		}
		btn3.Initialize(DailyRewards[2], DailyRewardState.Waiting);
		btn4.Initialize(DailyRewards[3], DailyRewardState.Waiting);
		btn5.Initialize(DailyRewards[4], DailyRewardState.Waiting, ClaimedCars);
	}

	void HandleDay3()
	{
		var btn1 = buttons[0];
		var btn2 = buttons[1];
		var btn3 = buttons[2];
		var btn4 = buttons[3];
		var btn5 = buttons[4];

		btn1.Initialize(DailyRewards[0], DailyRewardState.Claimed);
		btn2.Initialize(DailyRewards[1], DailyRewardState.Claimed);

		if (elapsedSeconds >= DailyRewardsTimerSeconds)
		{
			btn3.Initialize(DailyRewards[2], DailyRewardState.Ready);
		}
		else
		{
			btn3.Initialize(DailyRewards[2], DailyRewardState.Waiting);
		}
		btn4.Initialize(DailyRewards[3], DailyRewardState.Waiting);
		btn5.Initialize(DailyRewards[4], DailyRewardState.Waiting, ClaimedCars);
	}

	void HandleDay4()
	{
		var btn1 = buttons[0];
		var btn2 = buttons[1];
		var btn3 = buttons[2];
		var btn4 = buttons[3];
		var btn5 = buttons[4];

		btn1.Initialize(DailyRewards[0], DailyRewardState.Claimed);
		btn2.Initialize(DailyRewards[1], DailyRewardState.Claimed);
		btn3.Initialize(DailyRewards[2], DailyRewardState.Claimed);

		if (elapsedSeconds >= DailyRewardsTimerSeconds)
		{
			btn4.Initialize(DailyRewards[3], DailyRewardState.Ready);
		}
		else
		{
			btn4.Initialize(DailyRewards[3], DailyRewardState.Waiting);
		}
		btn5.Initialize(DailyRewards[4], DailyRewardState.Waiting, ClaimedCars);
	}

	void HandleDay5()
	{
		var btn1 = buttons[0];
		var btn2 = buttons[1];
		var btn3 = buttons[2];
		var btn4 = buttons[3];
		var btn5 = buttons[4];

		btn1.Initialize(DailyRewards[0], DailyRewardState.Claimed);
		btn2.Initialize(DailyRewards[1], DailyRewardState.Claimed);
		btn3.Initialize(DailyRewards[2], DailyRewardState.Claimed);
		btn4.Initialize(DailyRewards[3], DailyRewardState.Claimed);

		if (elapsedSeconds >= DailyRewardsTimerSeconds)
		{
			btn5.Initialize(DailyRewards[4], DailyRewardState.Ready, ClaimedCars);
		}
		else
		{
			btn5.Initialize(DailyRewards[4], DailyRewardState.Waiting, ClaimedCars);
		}
	}

	void Awake()
	{

	}

	// Use this for initialization
	void Start()
	{
		// Runs only on the initial load or when InitialGameCount is exactly 3; any other start
		// leaves the popup closed.
		if (CarUserDataManager.Instance.InitialGameCount != 3 && !CarLoadingManager.Instance.IsInitialLoad)
		{
			return;
		}

		if (IsTesting)
		{
			// Zeroing the timer makes every elapsed time count as enough, so the current day is
			// always claimable.
			DailyRewardsTimerSeconds = 0;
		}	

		if (!CarUserDataManager.Instance.IsNewUser || CarUserDataManager.Instance.InitialGameCount == 3)
		{
			// Shows the popup for a player who hasn't claimed anything yet, or once the timer has
			// run out.
			if ((ClaimedDay == 0 && ClaimedCars == 0) || elapsedSeconds >= DailyRewardsTimerSeconds)
			{
				ShowDailyRewards();
			}
		}

		// Cleared so that later Starts in the same session skip the popup.
		CarLoadingManager.Instance.IsInitialLoad = false;
	}

	// Update is called once per frame
	void Update()
	{
	}
}
