using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using MiniJSON;
using UnityEngine;
using UnityEngine.Networking;

class HTTPControllerScript
{
    public static string urlRequest;

    public static string deviceID;
    public static string gameID;
    public static string modeID;
    public static string modeNightID;
    /// <summary>
    /// Sent as the os query value; SetUrl sets it to 0.
    /// </summary>
    static int _idOS = 0;

    public static void SetUrl()
    {
        // The fields are filled only while urlRequest is null or empty.
        if (string.IsNullOrEmpty(urlRequest))
        {
            urlRequest = "";

            deviceID = SystemInfo.deviceUniqueIdentifier;
            gameID = GameSetting._gameIDServer;
            modeID = GameSetting._modeIDServer;
            _idOS = 0;
        }
    }


    public static IEnumerator getTopScore(int score, string _name, int localModeID, Action<string> result)
    {
        // The name is URL-escaped as UTF-8 so spaces or '&' cannot split the query. The hash comes
        // from the score through StringCipher. The trailing random t value makes otherwise
        // identical URLs differ between calls.
        var url = urlRequest + "/api/services/topscore?deviceid=" + deviceID + "&gameid=" + gameID +
                  "&score=" + score + "&name=" + WWW.EscapeURL(_name, System.Text.Encoding.UTF8) + "&modeid=" +
                  localModeID + "&hash=" + StringCipher.GetMd5Hash(score) + "&t=" + UnityEngine.Random.value;

        var www = new WWW(url);

        // Control returns here once the request finishes, whether it succeeded or failed.
        yield return www;
        Debug.Log(url);
        if (!String.IsNullOrEmpty(www.error))
        {
            result(null);
        }
        else
        {
            result(www.text);
        }

        // Disposed after the callback runs, so the callback should copy whatever text it needs.
        www.Dispose();
    }


    public static IEnumerator SubmitScore(int score, string _name, int localModeID, Action<string> result)
    {
        // Same query shape as getTopScore, sent to the userscore path.
        var url = urlRequest + "/api/services/userscore?deviceid=" + deviceID + "&gameid=" + gameID +
                  "&score=" + score + "&name=" + WWW.EscapeURL(_name, System.Text.Encoding.UTF8) + "&modeid=" +
                  localModeID + "&hash=" + StringCipher.GetMd5Hash(score) + "&t=" + UnityEngine.Random.value;
		Debug.Log (url);
        var www = new WWW(url);

        yield return www;
        if (!String.IsNullOrEmpty(www.error))
        {
            result(null);
        }
        else
        {
            result(www.text);
        }

        www.Dispose();
    }


    public static IEnumerator GetRank(int score, string _name, int localModeID, Action<string> result)
    {
        // Same parameters again, sent to the getrank path.
        var url = urlRequest + "/api/services/getrank?deviceid=" + deviceID + "&gameid=" + gameID +
                  "&score=" + score + "&name=" + WWW.EscapeURL(_name, System.Text.Encoding.UTF8) + "&modeid=" +
                  localModeID + "&hash=" + StringCipher.GetMd5Hash(score) + "&t=" + UnityEngine.Random.value;

        var www = new WWW(url);

        yield return www;
        if (!String.IsNullOrEmpty(www.error))
        {
            result(null);
        }
        else
        {
            result(www.text);
        }

        www.Dispose();
    }

    public static IEnumerator GetListBanner(Action<string> result)
    {
		string url = "";
        Debug.Log(url);
        // Unlike the score calls, this sends a POST form asking for up to 3 entries for the
        // current modeID.
        WWWForm form = new WWWForm();
        form.AddField("modeid", modeID);
        form.AddField("limit", 3);
        WWW www = new WWW(url, form);
        yield return www;
        if (!String.IsNullOrEmpty(www.error))
        {
            result(null);
        }
        else
        {
            result(www.text);
        }

        www.Dispose();
    }

    /// <summary>
    /// A POST that reports a banner action. It has no callback, and its response and errors are
    /// ignored.
    /// </summary>
    public static IEnumerator LogViewBanner(int _typeAction, string _idGame)
    {
		string url = "";
        Debug.Log(url);
        WWWForm form = new WWWForm();
        form.AddField("modeid", _idGame);
        // The shown game goes in modeid, and this game's own modeID goes in modeidfrom.
        form.AddField("modeidfrom", modeID);
        form.AddField("deviceid", deviceID);
        form.AddField("type", _typeAction);
        WWW www = new WWW(url, form);
        yield return www;
        www.Dispose();
    }


    public static IEnumerator GetAdsConfig(Action<string> result)
    {
        // Same endpoint and parameters as GetAdsRate; this one also logs the body on success.
        string url = urlRequest + "/api/services/mediation?gameid=" + gameID + "&os=" + _idOS + "&t=" +
                     UnityEngine.Random.value;
        WWW www = new WWW(url);
        yield return www;
        if (!String.IsNullOrEmpty(www.error))
        {
            result(null);
        }
        else
        {
            Debug.Log("Config result " + www.text);
            result(www.text);
        }

        www.Dispose();
    }

    public static IEnumerator GetAdsRate(Action<string> result)
    {
        string url = urlRequest + "/api/services/mediation?gameid=" + gameID + "&os=" + _idOS + "&t=" + UnityEngine.Random.value;
        WWW www = new WWW(url);
        yield return www;
        if (!String.IsNullOrEmpty(www.error))
        {
            result(null);
        }
        else
        {
            result(www.text);
        }

        www.Dispose();
    }

    public static IEnumerator ChangeName(string name, int localModeId, Action<string> result)
    {
        // Unlike the score calls, no hash is sent.
        var url = urlRequest + "/api/services/changename?deviceid=" + deviceID + "&gameid=" + gameID+ "&name=" +  WWW.EscapeURL(name, System.Text.Encoding.UTF8) + "&modeid=" + localModeId +"&t=" + UnityEngine.Random.value;

        var www = new WWW(url);

        yield return www;
        if (!String.IsNullOrEmpty(www.error))
        {
            result(null);
        }
        else
        {
            result(www.text);
        }

        www.Dispose();
    }
}
