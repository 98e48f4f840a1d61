/*
 * Shows a leaderboard popup. When enabled, it animates in, loads the stored player name, clears
 * any existing rows and starts LoadData. LoadData submits the local high score and name for the
 * server mode and passes the response text to ReadData. ReadData trims the text, parses its "data"
 * entries into reusable rows and fills the player's own panel. UpdateName renames the player's row
 * and saves the name; closing shrinks the border, hides the own-rank widgets and calls Close.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using GarnoNo;
using GarnoNo.Popup;
using SimpleJSON;
using TMPro;
using UnityEngine;
using UnityEngine.UI;





public class LeaderboardController : PopupBase
{
    [SerializeField] Transform _myBorder;
    [SerializeField] private Text _txtLoading;
    [SerializeField] GameObject _changeNamePopup;
    [SerializeField] Button _changeNameBtn;
    [SerializeField] Sprite[] _imgCups;
    [SerializeField] Text _myRankTxt;
    [SerializeField] Text _myNameTxt;
    [SerializeField] Text _myScoreTxt;
    [SerializeField] TMP_InputField _changeNameField;
    /// <summary>
    /// Holds at most ten rows; rows are created on demand in ReadData and reused on later openings.
    /// </summary>
    private ItemLeaderboard[] _listItems= new ItemLeaderboard[10];
    private int modeID;
    private string _myName;
    private int _myScore;
    public GameObject parentItem;
    private int highScore;
    private int meRank;
    private string meScore;
    
    [SerializeField] GameObject _itemPrefabs;
    private GameObject _newRowObject;
    private int topScore;


    private void OnEnable()
    {
        BaseService._instance.ShowAds(true, false, false);
        _changeNamePopup.SetActive(false);
        _myBorder.localScale = Vector3.one * 0.5f;
        _myBorder.DOScale(1, 0.3f).SetEase(Ease.OutBack);
        _myName = PlayerPrefsController.GetStringData("USER_NAME", "Guest");
        // A name longer than 15 characters is decrypted, its first seven characters are dropped,
        // and the shorter result is saved back.
        if (_myName.Length > 15)
        {
            _myName = StringCipher.Decrypt(_myName).Substring(7);
            PlayerPrefsController.SetStringData("USER_NAME", _myName);
        }
        
        _changeNameField.text = _myName;
        highScore = (int) MonoSingleton<RGUserDataManager>.Instance.HighScore;
        _myScore = MonoSingleton<GameManager>.Instance.Score;
        _txtLoading.text = "Loading data...";
        // Only rows that already exist are blanked, so stale entries are not shown while loading.
        for (int i = 0; i < _listItems.Length; i++)
        {
            if (_listItems[i] != null)
            {
                _listItems[i]._txtName.text = string.Empty;
                _listItems[i]._txtRank.text = string.Empty;
                _listItems[i]._txtScore.text = string.Empty;
            }
        }

        BaseService.LogEvent("Leaderboard");
        StartCoroutine(LoadData());
    }

    private void OnDisable()
    {
        BaseService._instance.ShowAds(true, true, false);
    }

    

    public IEnumerator LoadData()
    {
        // int.Parse throws if the mode setting is not numeric.
        modeID = int.Parse(GameSetting._modeIDServer);
        // Waits for SubmitScore to finish; its callback passes the response text, possibly empty,
        // to ReadData.
        yield return StartCoroutine(HTTPControllerScript.SubmitScore(highScore, _myName, modeID, result =>
        {
            ReadData(result);
        }));
    }

    internal void ReadData(string data)
    {
        // On an empty response the rows stay blank and only the error text shows.
        if (string.IsNullOrEmpty(data))
        {
            _txtLoading.text = "Data error!";
            return;
        }

        _txtLoading.text = string.Empty;
        // Drops the first character and the second-to-last one: for example, "a{}bc" becomes
        // "{}bc" and then "{}c".
        data = data.Remove(0, 1);
        data = data.Remove(data.Length - 2, 1);
        
        
        var response = JSON.Parse(data);
        JSONArray data_list = response["data"].AsArray;
        int i = 0;
        foreach (JSONNode entry in data_list.Children)
        {
            // The entry flagged as the player also fills the separate own-rank panel. Its rank and
            // score string are kept so UpdateName can find the player's row.
            if (entry["me"].AsBool)
            {
                _changeNameBtn.gameObject.SetActive(true);
                _myRankTxt.gameObject.SetActive(true);
                _myNameTxt.gameObject.SetActive(true);
                _myScoreTxt.gameObject.SetActive(true);
                
                int serverScore = entry["score"].AsInt;
                _myRankTxt.text = "Ranke Me: "+entry["stt"].Value; 
                meRank = entry["stt"].AsInt;
                meScore = serverScore.ToString();
                _myNameTxt.text = entry["name"].Value;
                _myScoreTxt.text = entry["score"].Value;

                // The server score replaces the local high score whenever they differ, including
                // when it is lower.
                if (serverScore != highScore)
                {
                    PlayerPrefs.SetFloat("HighScore", serverScore);
                    MonoSingleton<RGUserDataManager>.Instance.HighScore = serverScore;
                }
            }
            // Reparenting keeps world scale by default, so the new row's local scale is reset to
            // one afterwards.
            if (_listItems[i] == null)
            {
                _newRowObject = Instantiate(_itemPrefabs);
                _newRowObject.transform.SetParent(parentItem.transform);
                _newRowObject.transform.localScale = Vector3.one;
                _listItems[i] = _newRowObject.GetComponent<ItemLeaderboard>();
                _listItems[i].SetIndex(i);

            }

            _listItems[i].SetData(entry["stt"].AsInt, entry["name"].Value, entry["score"].Value, entry["me"].AsBool);
            i++;
        }
        
    }

    /// <summary>
    /// An id of 0 opens the rename popup and 1 closes with the shrink animation; other ids do
    /// nothing.
    /// </summary>
    public void BtnClick(int id)
    {
        if (id == 0)
        {
            _changeNamePopup.SetActive(true);
        }
        else if (id == 1)
        {
            _myBorder.DOScale(0.3f, 0.3f).SetEase(Ease.InOutBack).OnComplete(DeactivePopup);
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            _myBorder.DOScale(0.3f, 0.3f).SetEase(Ease.InOutBack).OnComplete(DeactivePopup);
        }
    }

    public void UpdateName()
    {
        string newName = _changeNameField.text;
        _myNameTxt.text = newName;
        foreach (var listItem in _listItems)
        {
            if (listItem == null)
            {
                continue;
            }
            // Rows are matched by the rank and score string stored in ReadData, not by name.
            if (listItem.rankItem == meRank && listItem.scoreItem == meScore)
            {
                listItem._txtName.text = newName;
            }
        }
        // A saved name longer than 15 characters will go through the decrypt branch on the next
        // OnEnable.
        PlayerPrefsController.SetStringData("USER_NAME", newName);
        _changeNamePopup.SetActive(false);
    }

    private void DeactivePopup()
    {
        // Hides the own-rank widgets so they stay hidden on the next opening until a player entry
        // arrives.
        _changeNameBtn.gameObject.SetActive(false);
        _myRankTxt.gameObject.SetActive(false);
        _myNameTxt.gameObject.SetActive(false);
        _myScoreTxt.gameObject.SetActive(false);
        
        Close(0);
    }
}
