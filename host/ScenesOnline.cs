/*
 * Builds the leaderboard popup in code. It holds a bordered panel with loading text, a row parent,
 * the player's own rank, name and score texts, change-name and close buttons, a row template and a
 * hidden change-name popup. The board reaches the change-name popup through its popup and name
 * field members. The change-name controller gets that popup's border, an input, a message text and
 * a back reference to the board. The whole popup is deactivated before it is returned.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Host.GameData;

namespace Host
{
    /// <summary>The leaderboard popup with its row prefab, and the change-name popup inside it.</summary>
    public sealed partial class Scenes
    {
        private LeaderboardController leaderboardPopup;

        private LeaderboardController BuildLeaderboardPopup()
        {
            var go = Ui("LeaderboardPopup", null);
            var board = go.AddComponent<LeaderboardController>();
            var border = Ui("Border", go.transform).transform;
            Set(board, "_myBorder", border);
            Set(board, "_txtLoading", Txt("Loading", border));
            board.parentItem = Ui("Rows", border);
            // Sets _myRankTxt, _myNameTxt and _myScoreTxt from texts named MyRank, MyName and
            // MyScore.
            foreach (var f in new[] { "Rank", "Name", "Score" }) Set(board, "_my" + f + "Txt", Txt("My" + f, border));
            Set(board, "_changeNameBtn", Btn("ChangeNameButton", border, () => board.BtnClick(0), "Change name"));
            Btn("CloseButton", border, () => board.BtnClick(1), "Close");

            // The row has no parent, so it stays a separate template outside the popup, handed to
            // the board as _itemPrefabs.
            var row = Ui("Row", null);
            var item = row.AddComponent<ItemLeaderboard>();
            foreach (var f in new[] { "Rank", "Name", "Score" }) Set(item, "_txt" + f, Txt(f, row.transform));
            Set(board, "_itemPrefabs", row);

            var popup = Hidden(Ui("ChangeNamePopup", go.transform));
            var change = popup.AddComponent<ChangeNameController>();
            Set(board, "_changeNamePopup", popup);
            // There are two name inputs: a TextMesh Pro field for the board's OK button and a
            // legacy InputField for the Send button. Each is limited to 15 characters.
            var nameField = Ui("NameField", popup.transform).AddComponent<TMP_InputField>();
            Set(nameField, "m_CharacterLimit", 15);
            Set(board, "_changeNameField", nameField);
            Btn("OkButton", popup.transform, board.UpdateName, "OK");
            Set(change, "_myBorder", popup.transform);
            var nameInput = Ui("NameInput", popup.transform).AddComponent<InputField>();
            Set(nameInput, "m_CharacterLimit", 15);
            Set(change, "_myInput", nameInput);
            Set(change, "_myTxtMessage", Txt("Message", popup.transform));
            Set(change, "_myController", board);
            Btn("SendButton", popup.transform, () => change.BtnClick(0), "Send");
            Btn("BackButton", popup.transform, () => change.BtnClick(1), "Back");
            go.SetActive(false);
            return board;
        }

        /// <summary>
        /// Adds a legacy UI Text to a new named child.
        /// </summary>
        private static Text Txt(string name, Transform parent) => Ui(name, parent).AddComponent<Text>();
    }
}
