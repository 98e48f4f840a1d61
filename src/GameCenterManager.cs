/*
 * Reports scores to the platform leaderboard through Unity's Social API, but only while
 * IsLoginSuccessful is true.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GarnoNo;

public class GameCenterManager : MonoSingleton<GameCenterManager>
{
	private bool _isLoginSuccessful = false;
	string LeaderboardId = "LEADERBOARD_ID";

	public bool IsLoginSuccessful
	{
		get
		{
			return _isLoginSuccessful;
		}

		set
		{
			_isLoginSuccessful = value;
		}
	}

	public override void Init()
	{
		AuthenticateUser();
	}

	void AuthenticateUser()
	{
	}

	public void PostScoreOnLeaderBoard(int myScore)
	{
		if (IsLoginSuccessful)
		{
			Debug.Log("REPORT SCORE");
			// The callback is null, so the report's success or failure is not observed.
			Social.ReportScore(myScore, LeaderboardId, null);
		}
	}

	public void ShowLeaderboard()
	{
	}
}
