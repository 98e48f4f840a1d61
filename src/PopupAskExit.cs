/*
 * Shows a popup that scales in when enabled and lists up to three entries parsed from the JSON
 * string BaseService holds. OnEnable reads that data, then sizes the scroll view and places the
 * items from _numberItem. A page-change event recolours the three page dots. Button 0 or Escape
 * shrinks the border and deactivates the object once the tween completes, and button 1 ends the
 * process.
 */
using System.Diagnostics;
using DG.Tweening;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class PopupAskExit : MonoBehaviour
{
	private void Start()
	{
		// The event parameter is cast straight to int as the page index.
		this.RegisterListener(EventID.DragScrollViewCompleted, delegate(Component sender, object param)
		{
			this.OnDragScrollViewCompleted((int)param);
		});
	}

	private void ReadDataLoaded()
	{
		// Parsing runs only while _dataLoaded is empty, so once a non-empty string is cached,
		// later enables keep the earlier _numberItem.
		if (string.IsNullOrEmpty(this._dataLoaded))
		{
			this._numberItem = 0;
			this._dataLoaded = BaseService._instance._dataMoreGame;
			if (string.IsNullOrEmpty(this._dataLoaded))
			{
				return;
			}
			JSONNode response = JSON.Parse(this._dataLoaded);
			// When "return" is false, _numberItem stays 0.
			if (response["return"].AsBool)
			{
				JSONArray games = response["data"].AsArray;
				this._numberItem = 0;
				for (int i = 0; i < games.Count; i++)
				{
					// At most three entries are kept, one for each _itemsMoreGame slot. For
					// example, with five entries where the second has no linkandroid, the slots
					// get entries 0, 2 and 3.
					if (this._numberItem < 3 && this.isValid(games[i]))
					{
						this._itemsMoreGame[this._numberItem].SetData(games[i]);
						this._numberItem++;
					}
				}
			}
		}
	}

	private bool isValid(JSONNode _node)
	{
		// An entry counts only if its linkandroid field is non-empty.
		return !string.IsNullOrEmpty(_node["linkandroid"].Value);
	}

	private void OnDragScrollViewCompleted(int idPage)
	{
		// The dot of the current page turns grey and the others white.
		this._imgCircles[0].color = ((idPage == 0) ? Color.gray : Color.white);
		this._imgCircles[1].color = ((idPage == 1) ? Color.gray : Color.white);
		this._imgCircles[2].color = ((idPage == 2) ? Color.gray : Color.white);
	}

	private void OnEnable()
	{
		this.ReadDataLoaded();
		this._myBorder.localScale = Vector3.one * 0.5f;
		this._myBorder.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
		this.OnDragScrollViewCompleted(0);
		// This runs after ReadDataLoaded because every size and position below depends on
		// _numberItem.
		this._scrollSnap.SetScreen(this._numberItem);
		this._imgCircles[1].gameObject.SetActive(this._numberItem > 1);
		this._imgCircles[2].gameObject.SetActive(this._numberItem > 2);
		// Content is one page wide per item. With widthScrollView 600 and two items it is 1200
		// wide, item 0 is centred at 300, item 1 at 900, and item 2 goes to 9999.
		this._transformScrollView.sizeDelta = new Vector2(this.widthScrollView * this._numberItem, 750f);
		this._itemsMoreGame[0].transform.localPosition = new Vector3(this.widthScrollView / 2, 0f);
		// Slots beyond _numberItem are moved to x 9999 so they lie outside the visible pages.
		this._itemsMoreGame[1].transform.localPosition = new Vector3((this._numberItem > 1) ? (this.widthScrollView * 3 / 2) : 9999, 0f);
		this._itemsMoreGame[2].transform.localPosition = new Vector3((this._numberItem > 2) ? (this.widthScrollView * 5 / 2) : 9999, 0f);
		Debug.Log("123");
	}

	/// <summary>
	/// Id 0 closes with the shrink animation, id 1 quits, and any other id does nothing.
	/// </summary>
	public void BtnClick(int id)
	{
		if (id == 0)
		{
			this._myBorder.DOScale(0.3f, 0.3f).SetEase(Ease.InOutBack).OnComplete(delegate
			{
				this.DeactivePopup();
			});
			return;
		}
		if (id != 1)
		{
			return;
		}
		this.QuitGame();
	}

	private void DeactivePopup()
	{
		base.gameObject.SetActive(false);
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			this._myBorder.DOScale(0.3f, 0.3f).SetEase(Ease.InOutBack).OnComplete(delegate
			{
				this.DeactivePopup();
			});
		}
	}

	/// <summary>
	/// Calls Dispose on each ProcessThread entry of the current process, then ends it at once with
	/// Kill instead of Application.Quit.
	/// </summary>
	internal void QuitGame()
	{
		ProcessThreadCollection threads = Process.GetCurrentProcess().Threads;
		foreach (ProcessThread thread in threads)
		{
			thread.Dispose();
		}
		Process.GetCurrentProcess().Kill();
	}

	[SerializeField]
	private Transform _myBorder;

	public ItemMoreGameScript[] _itemsMoreGame;

	/// <summary>
	/// ReadDataLoaded resets this to 0 before it parses.
	/// </summary>
	internal int _numberItem = 1;

	[SerializeField]
	private RectTransform _transformScrollView;

	[SerializeField]
	private Image[] _imgCircles;

	[SerializeField]
	private ScrollRectSnap _scrollSnap;

	/// <summary>
	/// Width of one page, used both for the content size and for item centres.
	/// </summary>
	[SerializeField]
	private int widthScrollView;

	private string _dataLoaded = string.Empty;
}
