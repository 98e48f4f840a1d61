/*
 * Runs the change-name popup. It scales in with a tween when enabled and sends the typed name to
 * the server. On success it saves the name locally. It closes with a shrink tween, either after
 * success, on the close button or on Escape, and then hands control back to the leaderboard.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ChangeNameController : MonoBehaviour {
	[SerializeField]
	private Transform _myBorder;
	[SerializeField]
	private InputField _myInput;
	[SerializeField]
	private Text _myTxtMessage;
	[SerializeField]
	private LeaderboardController _myController;

	private string _newName;
	private int modeID;
	void OnEnable(){
		_myBorder.localScale = Vector3.one * 0.5f;
		_myBorder.DOScale (1f, 0.3f).SetEase (Ease.OutBack);
		_myTxtMessage.text = string.Empty;
	}
	/// <summary>
	/// Id 0 submits the name and id 1 closes the popup; any other id does nothing.
	/// </summary>
	public void BtnClick(int id){
		if(id == 0){
			_newName = _myInput.text;
			// Only null or empty text is rejected, so a whitespace-only name is still submitted.
			if(string.IsNullOrEmpty(_newName)){
				_myTxtMessage.text = "Please enter your name!";
			}
			else{
				StartCoroutine (SubmitName (_newName));
			}
		}
		else if(id == 1){
			_myBorder.DOScale (0.3f, 0.3f).SetEase(Ease.InOutBack).OnComplete(DeactivePopup);
		}
	}
	IEnumerator SubmitName(string newName){
		_myTxtMessage.text = "Submit your name...";
		// int.Parse throws a FormatException if GameSetting._modeIDServer is not a whole number. A
		// reply that is empty or contains "fail" counts as failure.
		yield return StartCoroutine (HTTPControllerScript.ChangeName(newName, int.Parse(GameSetting._modeIDServer), result => {
			
			if (string.IsNullOrEmpty (result) || result.Contains ("fail")) {
				_myTxtMessage.text = "Change name fail";
			} else {
				_myTxtMessage.text = "Change name successfully";
				PlayerPrefsController.SetStringData ("USER_NAME", newName);
				_myBorder.DOScale (0.3f, 0.3f).SetEase (Ease.InOutBack).OnComplete (DeactivePopup);
			}
		}));
	}
	void DeactivePopup(){
		_myController.gameObject.SetActive (true);
		gameObject.SetActive (false);
	}
	void Update(){
		if(Input.GetKeyDown(KeyCode.Escape)){
			_myBorder.DOScale (0.3f, 0.3f).SetEase (Ease.InOutBack).OnComplete (DeactivePopup);
		}
	}
	
}
