/*
 * Runs the start-up loading screen. It applies ad settings cached in PlayerPrefs, then requests
 * fresh settings from the server. When they arrive and pass a length check, it stores them and
 * hands them to AdsAdmobScript, AdsFANScript and AdsController. Start runs LoadOldConfig before
 * the request, so the ad scripts get IDs even if the request fails. Meanwhile LateUpdate fills a
 * progress bar and moves to build scene 1, either when the static isViewedAds flag is set or after
 * about five seconds, whichever comes first.
 */
using Facebook.Unity;
using System.Collections;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BeginScenceController : MonoBehaviour {
    public static BeginScenceController _instance;
    /// <summary>
    /// Static, so it keeps its value across scene loads. Awake does not reset it, and LateUpdate
    /// leaves this scene on the first frame it reads true.
    /// </summary>
    public static bool isViewedAds;
    private bool isConfiguredAds;
    private bool isNextPage;
    public Transform loadingScreen;

    #region advis controller
    /// <summary>
    /// ApplyNewConfig saves a downloaded AdMob ID only if it is exactly 38 characters long, and a
    /// Facebook ID only if it is exactly 33.
    /// </summary>
    int _lengthAdmob = 38;
    int _lengthFacebook = 33;
    string _admobBanner;
    string _admobInter;

    string _fbBanner; 
    string _fbInter; 
    int _modeActive;
    int adsRate;
    int adsClickRate;
    int firstAds;
    #endregion
    private float _loadingTime;
    private float _maxTimeWait = 5f;
    [SerializeField]
    Image _imgBg;
    [SerializeField]
    GameObject _titleObject;

    [SerializeField]
    Image _imgBar;
    [SerializeField]
    GameObject _gamePlay;
    //================================================================================
    void Awake () {
        isConfiguredAds = false;
        isNextPage = false;
        _loadingTime = 0f;
        _instance = this;
    }
    //---------------------------------------------------------
    IEnumerator Start () {
        LoadOldConfig();
        yield return StartCoroutine (LoadAdsConfig ());
        //-------
    }

    public int GetCurrentAdsRate(){
        return adsRate;
    }
    public int GetCurrentAdsClickRate(){
        return adsClickRate;
    }

    /// <summary>
    /// Reads each cached setting, with a default for a first launch, and passes them straight to
    /// the ad scripts without the length check that ApplyNewConfig applies.
    /// </summary>
    void LoadOldConfig () {
        _admobBanner = PlayerPrefs.GetString ("CONFIG_ADMOB_BANNER", "ca-app-pub-");
        _admobInter = PlayerPrefs.GetString ("CONFIG_ADMOB_INTER", "/000000000/000000000000000");
        _fbBanner = PlayerPrefs.GetString ("CONFIG_fb_BANNER", "");
        _fbInter = PlayerPrefs.GetString ("CONFIG_fb_INTER", "/000000000/000000000000000");
        //-------
        _modeActive = PlayerPrefs.GetInt ("CONFIG_MODE_ACTIVE", 0);
        adsRate = PlayerPrefs.GetInt ("ADS_RATE", 0);
        firstAds = PlayerPrefs.GetInt ("FIRST_ADS", 0);
        adsClickRate = PlayerPrefs.GetInt ("ADS_CLICK_RATE", 0);
        //-------
        AdsAdmobScript.instance.SetId (_admobBanner, _admobInter);
        AdsFANScript.instance.SetId (_fbBanner, _fbInter);
        AdsController.instance.SetModeActive (_modeActive);
    }
    //--------------------------------------------------------
    IEnumerator LoadAdsConfig () {
        yield return StartCoroutine (HTTPControllerScript.GetAdsConfig((result => {
            Debug.Log(result + " result");
            // An empty reply, or any reply containing the text "false" anywhere, falls back to the
            // cached settings.
            if (string.IsNullOrEmpty(result) || result.Contains("false")) {
                LoadOldConfig();
            } else {
                JSONNode parsedData = SimpleJSON.JSON.Parse(result);
                // Every backslash is stripped from the ID values, which changes their length
                // before ApplyNewConfig checks it.
                _admobBanner = parsedData["banner"].Value.Replace("\\", string.Empty);
                _admobInter = parsedData["int"].Value.Replace("\\", string.Empty);
                _fbBanner = parsedData["fb_banner"].Value.Replace("\\", string.Empty);
                _fbInter = parsedData["fb_int"].Value.Replace("\\", string.Empty);
                _modeActive = parsedData["active"].AsInt;
                adsRate = parsedData["ads_rate"].AsInt;
                adsClickRate = parsedData["ads_click"].AsInt;
                firstAds = parsedData["first_ads"].AsInt;
                // ---- Save data
                ApplyNewConfig();
            }
        })));
    }
        
    //----------------------
    void ApplyNewConfig () {
        // Each ID follows the same rule. A value of the expected length is saved. Otherwise the
        // saved value is reused, and GetString returns an empty string when nothing is saved. If
        // the saved value also has the wrong length, a fixed default replaces it. Example: a
        // 37-character banner with nothing saved ends up as the default.
        if (_admobBanner.Length.Equals (_lengthAdmob)) PlayerPrefs.SetString ("CONFIG_ADMOB_BANNER", _admobBanner);
        else {
            _admobBanner = PlayerPrefs.GetString ("CONFIG_ADMOB_BANNER");
            if (!_admobBanner.Length.Equals (_lengthAdmob))
                _admobBanner = "ca-app-pub-";
        }

        if (_admobInter.Length.Equals (_lengthAdmob)) PlayerPrefs.SetString ("CONFIG_ADMOB_INTER", _admobInter);
        else {
            _admobInter = PlayerPrefs.GetString ("CONFIG_ADMOB_INTER");
            if (!_admobInter.Length.Equals (_lengthAdmob))
                _admobInter = "/000000000/000000000000000";
        }

        //---------------------------------------------
        AdsAdmobScript.instance.SetId (_admobBanner, _admobInter);

        if (_fbBanner.Length.Equals (_lengthFacebook)) PlayerPrefs.SetString ("CONFIG_fb_BANNER", _fbBanner);
        else {
            _fbBanner = PlayerPrefs.GetString ("CONFIG_fb_BANNER");
            if (!_fbBanner.Length.Equals (_lengthFacebook))
                _fbBanner = "";
        }

        if (_fbInter.Length.Equals (_lengthFacebook)) PlayerPrefs.SetString ("CONFIG_fb_INTER", _fbInter);
        else {
            _fbInter = PlayerPrefs.GetString ("CONFIG_fb_INTER");
            if (!_fbInter.Length.Equals (_lengthFacebook))
                _fbInter = "/000000000/000000000000000";
        }

        AdsFANScript.instance.SetId (_fbBanner, _fbInter);
        PlayerPrefs.SetInt ("CONFIG_MODE_ACTIVE", _modeActive);

        PlayerPrefs.SetInt("ADS_RATE", adsRate);
        PlayerPrefs.SetInt("ADS_CLICK_RATE", adsClickRate);
        PlayerPrefs.SetInt("FIRST_ADS", firstAds);
        AdsController.instance.SetModeActive (_modeActive);
        isConfiguredAds = true;
    }
    //---------------------------------------------------------
    void LateUpdate () {
        _loadingTime += Time.deltaTime;
        // At the five-second timeout the bar reaches 5/6, about 0.83. The scene loads half a
        // second later at about 0.92, so the bar never shows full.
        _imgBar.fillAmount = _loadingTime/(_maxTimeWait + 1);
        //-------
        if (isViewedAds && !isNextPage) {
            StartCoroutine(NextPage());
        }

        if(_loadingTime > _maxTimeWait && !isNextPage) {
            if(AdsController.instance != null) AdsController.instance.isShowInterstitial = false;
            StartCoroutine(NextPage());
        }
    }
    IEnumerator NextPage () {
        yield return new WaitForSeconds(0.5f);
        if (!isNextPage){
            isNextPage = true;
            LoadScene();
        }
    }
    //---------------------------------------------------------
    void LoadScene () {
        SceneManager.LoadScene (1);
    }

}
