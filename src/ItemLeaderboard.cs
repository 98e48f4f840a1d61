/*
 * Shows one leaderboard row, with rank, name and score. It colours the row to mark the player's
 * own entry and the top three ranks.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemLeaderboard : MonoBehaviour {
	public int rankItem;
	public string nameItem;
	public string scoreItem;
	[SerializeField]
	internal Text _txtRank, _txtName, _txtScore;
	Color32 _1color = new Color32 (255, 221, 0, 255);
	Color32 _2color = new Color32 (254, 169, 228, 255);
	Color32 _3color = new Color32 (143, 251, 255, 255);
	Color32 _mecolor = new Color32 (255, 249, 163, 255);
	Color32 _defaultcolor = new Color32 (255, 131, 5, 255);

	internal void SetIndex(int index){
	}

	internal void SetData (int idRank, string _name, string _score, bool isMe) {
		// Names longer than 15 characters are treated as encrypted: they are decrypted and their
		// first 7 characters are dropped.
		if(_name.Length > 15){
			_name = StringCipher.Decrypt (_name).Substring(7);
		}
		_txtName.text = _name;
		_txtScore.text = _score;
		_txtRank.text = idRank.ToString ();

		rankItem = idRank;
		nameItem = _name;
		scoreItem = _score;
		if (isMe) {
			isMe = true;
			_txtRank.color = _mecolor;
			_txtName.color = _mecolor;
			_txtScore.color = _mecolor;
		} else {
			// Example: rank 2, not the player, colours all three texts (254, 169, 228).
			if (idRank == 1) {
				_txtRank.color = _1color;
			} else if (idRank == 2) {
				_txtRank.color = _2color;
			} else if (idRank == 3) {
				_txtRank.color = _3color;
			} else {
				_txtRank.color = _defaultcolor;
			}

			_txtName.color = _txtRank.color;
			_txtScore.color = _txtRank.color;
		}

	}
}
