using UnityEngine;

/// <summary>
/// Singleton that keeps the AdMob banner and interstitial unit ids from the ads config.
/// </summary>
public class AdsAdmobScript : MonoBehaviour
{
	public static AdsAdmobScript instance;
	private bool isLog = false;

	private string admobBannerId;
	private string admobInterId;

	void Awake ()
	{
		if (instance) {
			DestroyImmediate (gameObject);
		} else {
			DontDestroyOnLoad (gameObject);
			instance = this;
			isLog = AdsController.isLog;
		}
	}

	public void SetId(string _bannerId, string _interId)
	{
		if (isLog) {
			Debug.Log ("GARSADEX_ADMOB_BANNER_ID " + _bannerId);
			Debug.Log ("GARSADEX_ADMOB_INTER_ID " + _interId);
		}
		admobBannerId = _bannerId;
		admobInterId = _interId;
	}
}
