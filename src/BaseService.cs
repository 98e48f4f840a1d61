/*
 * Runs game-wide services from a persistent singleton: login counting, the ad-removal and
 * rate-popup state kept in PlayerPrefs, Facebook activation, and random gating of ad requests.
 * Awake starts the services and hooks AdsController events on the first instance only.
 * StartService reads saved flags into fields, and ShowAds and isShowRatePopup then use those
 * fields. Helpers download ad images into persistent storage and restore the player's name and
 * best score from a server response.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using System;
using SimpleJSON;
using System.Collections;
using DG.Tweening;
using Facebook.Unity;

public class BaseService : MonoBehaviour
{
    public GameObject _loadingAds;

    public static BaseService _instance;

    /// <summary>
    /// Decides, together with the RemoveAds key, whether ShowAds requests any ad.
    /// </summary>
    internal bool isHaveAds = true;
    public static bool isCheckedUpdate;
    public static bool isFirstTimePlayGame;

    public static bool isWatchingVideo;

    /// <summary>
    /// Counts down toward showing the rate popup and is saved after each change.
    /// </summary>
    internal int _count_Show_Rate = 5;
    internal bool _isShowRate = true;
    internal string _dataMoreGame = string.Empty;
    internal int _numberItemMoreGame = 0;

    public delegate void BaseServiceAction();

    public static bool isLog;

    public static event BaseServiceAction OnCompletedRewardVideo;

    void Awake()
    {
        // A second copy is destroyed before StartService, so services and event hooks run once.
        if (_instance)
        {
            DestroyImmediate(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
            _instance = this;
            StartService();
            AdsController.OnInterstitialOpening += DoNothing;
            AdsController.OnInterstitialClosed += DoNothing;
            // Rewarded completion is routed to a method that currently does nothing.
            AdsController.OnRewardedVideoComplete += CotinueGame;
        }
    }

    [HideInInspector]
    public int timeLoginGame;
    void Start()
    {
        // On the first launch 0 is stored but the field stays 0; each later launch adds one, so
        // the stored 0 becomes 1 on the second launch.
        if (PlayerPrefs.HasKey("timeLoginGame"))
        {
            timeLoginGame = PlayerPrefs.GetInt("timeLoginGame");
            timeLoginGame++;
            PlayerPrefs.SetInt("timeLoginGame", timeLoginGame);
        }
        else
        {
            PlayerPrefs.SetInt("timeLoginGame", 0);
        }
    }

    private static int modeID;
    internal Dictionary<string, Texture2D> _listTexture2D;
    private string _tempStr;
    private int highScore;
    private void StartService()
    {
        // Keeps the screen awake for the whole session.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        
        HTTPControllerScript.SetUrl();
        // A missing key marks a first play, and ads are enabled regardless of other saved data.
        if (!PlayerPrefs.HasKey("IS_FIRST_PLAY"))
        {
            isFirstTimePlayGame = true;
            isHaveAds = true;
            PlayerPrefsController.SetStringData("IS_FIRST_PLAY", "false");
        }
        else
        {
            // When a RemoveAds or Premium key exists, a missing IS_HAVE_ADS value falls back to
            // false instead of true; bool.Parse throws on any stored text other than true or
            // false.
            if (PlayerPrefs.HasKey("RemoveAds") || PlayerPrefs.HasKey("Premium"))
            {
                isHaveAds = bool.Parse(PlayerPrefsController.GetStringData("IS_HAVE_ADS", "false"));
            }
            else
            {
                isHaveAds = bool.Parse(PlayerPrefsController.GetStringData("IS_HAVE_ADS", "true"));
            }
        }

        _isShowRate = bool.Parse(PlayerPrefsController.GetStringData("IS_SHOW_RATE_POPUP", "true"));
        // int.Parse throws if the stored text is not an integer.
        _count_Show_Rate = int.Parse(PlayerPrefsController.GetStringData("COUNT_TIME_SHOW_RATE_POPUP", "5"));

        if (isFirstTimePlayGame)
        {
            CheckDataDeleted();
        }
        CrossAdsController.Load();
        // These are invoked by method name, so renaming ActiveFB or LoadBannerExit silently stops
        // these delayed calls (after 1 and 15 seconds).
        Invoke("ActiveFB", 1);
        Invoke("LoadBannerExit", 15);
    }

    private void ActiveFB()
    {
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
        }
        else
        {
            // When the SDK is not ready yet, activation waits for initialization to finish.
            FB.Init(() =>
            {
                FB.ActivateApp();
            });
        }
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // Check the pauseStatus to see if we are in the foreground
        // or background
        if (!pauseStatus)
        {
            // Runs only on resume (pauseStatus false), so each return to the foreground activates
            // the app again.
            ActiveFB();

        }
    }

    private void DoNothing()
    {
        //Do nothing
    }

    private void CotinueGame()
    {
        //Do nothing
    }

    private void LoadBannerExit()
    {
    }

    private bool isValid(JSONNode _node)
    {
        string androidLink = _node["linkandroid"].Value;
        // An entry without an Android link is rejected.
        if (string.IsNullOrEmpty(androidLink))
        {
            return false;
        }
        return true;
    }

    #region LOAD IMAGE IN MEMORY CACHE FROM URL
    private IEnumerator LoadIconBanner(string _idGame, bool isIcon, string _link)
    {
        // For example, game id "7" with isIcon true gives a file named icon7.png under
        // persistentDataPath.
        string _imageName = (isIcon ? "icon" : "banner") + _idGame;
        string _dataPath = Application.persistentDataPath + "/" + _imageName + ".png";
        // An existing file is never downloaded again, so a cached image stays even if the link
        // changes.
        if (!FileController.isHaveImg(_dataPath))
        {
            Texture2D _tempTexture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
            WWW www = new WWW(_link);
            yield return www;
            // A failed download saves nothing, so a later call tries again.
            if (string.IsNullOrEmpty(www.error))
            {
                www.LoadImageIntoTexture(_tempTexture);
                FileController.SaveTextureToFile(_tempTexture, _dataPath);
            }
        }
    }
    #endregion

    #region LOAD ListData MoreGame Exit Popup

    private void CheckDataDeleted()
    {
        Debug.Log("Checked");
    }

    private IEnumerator RecoveryDataDeleted()
    {
        yield return StartCoroutine(HTTPControllerScript.getTopScore(highScore, base.name, modeID, (string result) =>
        {
            if (string.IsNullOrEmpty(result))
            {
                PlayerPrefsController.SetStringData("USER_NAME", "Guest" + UnityEngine.Random.Range(1000, 9999));
            }
            else
            {
                // The first character and then the next-to-last character are cut before parsing;
                // for "A{x}BC" the parser receives "{x}C".
                result = result.Remove(0, 1);
                result = result.Remove(result.Length - 2, 1);
                SimpleJSON.JSONNode node = SimpleJSON.JSONNode.Parse(result);
                SimpleJSON.JSONArray results = node["data"].AsArray;
                foreach (SimpleJSON.JSONNode entry in results.Children)
                {
                    // Only entries flagged "me" are stored; if several match, the last one wins.
                    if (entry["me"].AsBool)
                    {
                        string tempName = entry["name"].Value;

                        // Names of 15 characters or more are decrypted, and the first seven
                        // characters of the result are dropped.
                        if (entry["name"].Value.Length < 15)
                        {
                            PlayerPrefsController.SetStringData("USER_NAME", tempName);
                        }
                        else
                        {
                            PlayerPrefsController.SetStringData("USER_NAME", StringCipher.Decrypt(tempName).Substring(7));
                        }
                        int bestScore = entry["score"].AsInt;
                        PlayerPrefsController.SetStringData("BEST_SCORE", "" + bestScore);
                    }
                }
            }
        }));
    }
    #endregion

    #region Method use main
    /// <summary>
    /// Choosing to continue restarts the countdown at 5; declining turns the popup off permanently.
    /// </summary>
    internal void PopupRateOptions(bool isContinueShowPopup)
    {

        if (isContinueShowPopup)
        {
            _isShowRate = true;
            PlayerPrefsController.SetStringData("IS_SHOW_RATE_POPUP", "true");
            _count_Show_Rate = 5;
            PlayerPrefsController.SetStringData("COUNT_TIME_SHOW_RATE_POPUP", "" + _count_Show_Rate);
        }
        else
        {
            _isShowRate = false;
            PlayerPrefsController.SetStringData("IS_SHOW_RATE_POPUP", "false");
        }
    }

    internal bool isShowRatePopup()
    {
        Debug.Log(_isShowRate + " || " + _count_Show_Rate);
        // From 5, calls one to four save 4, 3, 2, 1 and return false, and the fifth saves 0 and
        // returns true; later calls keep returning true until PopupRateOptions resets the count.
        if (_isShowRate)
        {
            _count_Show_Rate--;
            PlayerPrefsController.SetStringData("COUNT_TIME_SHOW_RATE_POPUP", "" + _count_Show_Rate);
            if (_count_Show_Rate <= 0)
            {
                return true;
            }
        }
        return false;
    }

    internal void ShowAds(bool isBanner, bool isVisible, bool isShowNow = false)
    {
        // Hiding is done before the ad checks, so a banner still hides after ads are removed.
        if (isBanner && !isVisible)
        {
            AdsController.instance.HideBanner();
        }

        if (!PlayerPrefs.HasKey("RemoveAds") && isHaveAds)
        {
            // Yields 0 to 99.
            int _ramdomAds = UnityEngine.Random.Range(0, 99999) % 100;
            Debug.Log("Base service show ads " + isHaveAds + " " + _ramdomAds);
            // With a rate of 1 the threshold is 50, so draws 0 to 50 pass; with a rate of 0 every
            // draw passes.
            if (_ramdomAds <= 100 / (1 + BeginScenceController._instance.GetCurrentAdsRate()))
            {
                if (isBanner)
                {
                    if (isVisible)
                    {
                        AdsController.instance.ShowBanner();
                    }
                    else
                    {
                        AdsController.instance.HideBanner();
                    }
                }
                else
                {
                    if (isVisible)
                    {
                        // A visible interstitial only turns on the loading object; no ad call is
                        // made here.
                        _loadingAds.SetActive(true);
                    }
                    else
                    {
                        // isShowNow is passed on to AdsController, which decides whether to show
                        // right after loading.
                        AdsController.instance.LoadInterstitial(isShowNow);
                    }
                }
            }
        }
    }
    #endregion

    internal void ShowRewardVideo()
    {
        AdsController.instance.ShowRewardVideo();
    }

    #region ASSETS
    public static void TakeScreenShot()
    {
        Debug.Log(Application.persistentDataPath);
        // The suffix is a random number from 0 to 1249, so a later capture may reuse a file name.
        ScreenCapture.CaptureScreenshot(Application.persistentDataPath + "/Screenshot" + UnityEngine.Random.Range(0, 1250) + ".png");
    }

    public static void RateMe()
    {
        Debug.Log("ZALDATO-moregame-3");
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.fingerdrift.mania");
    }

    public static void LogEvent(string _name)
    {
        
    }

    #endregion
}
