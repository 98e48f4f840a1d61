/*
 * Holds one entry of a list that PopupAskExit fills for up to three game nodes. SetData resets the
 * entry's labels and link fields, and the install button opens a store page through
 * Application.OpenURL.
 */
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ItemMoreGameScript : MonoBehaviour
{
	/// <summary>
	/// Empties both labels and every link string, then points both local file paths at
	/// Application.persistentDataPath, using an empty string if that is null.
	/// </summary>
	internal void SetData(JSONNode _node)
	{
		this._txtName.text = "";
		this._txtScript.text = "";
		this._linkIconGame = "";
		this._idGame = "";
		this._linkBanner = "";
		this._androidLink = "";
		this._iosLink = "";
		this._linkFileIcon = (Application.persistentDataPath ?? "");
		this._linkFileBanner = (Application.persistentDataPath ?? "");
	}

	private void Start()
	{
	}

	private IEnumerator LoadIconGame()
	{
		yield break;
	}

	private IEnumerator LoadBannerGame()
	{
		yield break;
	}

	private IEnumerator ConvertIcon()
	{
		yield break;
	}

	private IEnumerator ConvertBanner()
	{
		yield break;
	}

	/// <summary>
	/// Bound to the install button: it writes a log tag, then has the platform open a fixed store
	/// address.
	/// </summary>
	public void ClickedInstall()
	{
		Debug.Log("IMO-moregame-1");
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.moregame");
	}

	[SerializeField]
	private Image _iconImg;

	[SerializeField]
	private Image _mainImg;

	[SerializeField]
	private Text _txtName;

	[SerializeField]
	private Text _txtScript;

	private Texture2D _iconTexture;

	private Texture2D _imgTexture;

	private string _linkIconGame;

	private string _idGame;

	private string _linkBanner;

	private string _androidLink;

	private string _iosLink;

	private string _linkFileIcon;

	private string _linkFileBanner;
}
