/*
 * Fetches the cached Tenjin instance and calls Connect on start and each time the app resumes from
 * pause.
 */
using UnityEngine;
using GarnoNo;

public class TenjinSDKManager : MonoSingleton<TenjinSDKManager> {

	[HideInInspector]
	public BaseTenjin BaseTenjin;

    void Start () {
		BaseTenjin = Tenjin.getInstance ("YOUR_TENJIN_API_KEY");
		BaseTenjin.Connect();
	}

	void OnApplicationPause(bool pauseStatus) {
		if(!pauseStatus) {
			BaseTenjin = Tenjin.getInstance ("YOUR_TENJIN_API_KEY");
			BaseTenjin.Connect();
		}
	}
}
