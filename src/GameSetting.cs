/*
 * Compile-time constants for ad unit ids per network, the IronSource app key and server settings.
 * Because they are const, callers embed the values when compiled, so changes need a rebuild. Some
 * are empty strings.
 */
using UnityEngine;

public class GameSetting
{	
	public const string idAdmobBanner = "ca-app-pub-";
	public const string idAdmobInterstitial = "YOUR_INTERSTITIAL_AD_UNIT_ID";
	public const string idAdmobRewarded = "YOUR_REWARDED_AD_UNIT_ID";

	public const string idFANBanner = "";
	public const string idFANInterstitial = "YOUR_INTERSTITIAL_AD_UNIT_ID";

	public const string idAdxBanner = "";
	public const string idAdxInterstitial = "YOUR_INTERSTITIAL_AD_UNIT_ID";
	public const string idAdxRewarded = "YOUR_REWARDED_AD_UNIT_ID";

	public const string ironAppKey = "";

    public const string _urlServer = "";
    public const string _gameIDServer = "23";
    public const string _modeIDServer = "25";
    public const string _modeIDServer2 = "";
}
