/*
 * Calls static methods of the Android Java class CrossAdsNative through Unity's Java bridge,
 * passing the current Unity activity where needed. Every call looks up the activity again, so no
 * state is kept between calls. Load is called from BaseService.StartService.
 */
using UnityEngine;

public class CrossAdsController
{
    public static void LoadAndShow ()
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
        // An instance is created here, yet only its static methods are called.
        AndroidJavaObject crossAdsNative = new AndroidJavaObject ("CrossAdsNative");
        crossAdsNative.CallStatic("LoadAndShow",currentActivity);
    }

  	public static void Load()
  	{
		AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
		AndroidJavaObject crossAdsNative = new AndroidJavaObject ("CrossAdsNative");
		crossAdsNative.CallStatic("Load",currentActivity);
    }

    public static void Show ()
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
        AndroidJavaObject crossAdsNative = new AndroidJavaObject ("CrossAdsNative");
        crossAdsNative.CallStatic("Show",currentActivity);
    }

    /// <summary>
    /// Asks the native side whether ads are available; this call passes no activity.
    /// </summary>
    public static bool isHaveAds()
    {
        AndroidJavaObject crossAdsNative = new AndroidJavaObject ("CrossAdsNative");
        return crossAdsNative.CallStatic<bool>("isHaveAds");
    }
}
