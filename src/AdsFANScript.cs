using UnityEngine;

/// <summary>
/// Singleton that keeps the Facebook Audience Network banner and interstitial unit ids from the ads config.
/// </summary>
public class AdsFANScript : MonoBehaviour
{
	public static AdsFANScript instance;
	private bool isLog = false;

	private string fanBannerId;
	private string fanInterId;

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
			Debug.Log ("GARSADEX_FAN_BANNER_ID " + _bannerId);
			Debug.Log ("GARSADEX_FAN_INTER_ID " + _interId);
		}
		fanBannerId = _bannerId;
		fanInterId = _interId;
	}
}
