/*
 * Shows a spinner for a short moment, then asks AdsController to show an interstitial. It hides
 * itself after 1.5 seconds or when the ad opens or closes, whichever comes first.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LoadingPanel : MonoBehaviour {

	[SerializeField]
	private Image _myBG, _imgCircle;
	[SerializeField]
	private Canvas _canvasImg;
	public static LoadingPanel instance;
	private float _countTime;
	private bool isCalledShowAds;
	// Use this for initialization
	void Awake () {
		instance = this;
		// The panel starts hidden; other code enables it through instance.
		gameObject.SetActive(false);
	}
	void OnEnable(){
		_countTime = 0f;
		isCalledShowAds = false;
		AdsController.OnInterstitialOpening += AdsController_OnInterstitialOpening;
		AdsController.OnInterstitialClosed += AdsController_OnInterstitialClosed;
		// With no interstitial loaded, it only requests one and hides at once. OnDisable then
		// removes the handlers just added.
		if (!AdsController.instance.isLoadedInterstitial) {
			AdsController.instance.LoadInterstitial ();

			gameObject.SetActive (false);
		}

	}
	void OnDisable(){
		AdsController.OnInterstitialOpening -= AdsController_OnInterstitialOpening;
		AdsController.OnInterstitialClosed -= AdsController_OnInterstitialClosed;
	}
	private void AdsController_OnInterstitialOpening () {
        gameObject.SetActive (false);
    }

    private void AdsController_OnInterstitialClosed () {
		gameObject.SetActive (false);
	}
	
	// Update is called once per frame
	void LateUpdate () {
		// Rotates a fixed 5 degrees per frame, so the spin speed depends on frame rate.
		_imgCircle.transform.Rotate(0f, 0f, 5f);
		_countTime += Time.deltaTime;
		if(!isCalledShowAds && _countTime >= 0.5f){
			AdsController.instance.ShowInterstitial ();
			isCalledShowAds = true;
		}
		if(_countTime >= 1.5f){
			AdsController.instance.isShowInterstitial = false;
			gameObject.SetActive(false);
		}
	}
}
