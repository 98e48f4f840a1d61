/*
 * Displays one upgrade tab. UpdateUI copies an UpgradeUserDetail into the texts and theme colors,
 * enables the button only when the owned amount covers the price and the upgrade is not maxed, and
 * then calls UpdateHighlight to pulse or reset the button color. A button tap raises OnUpgrade
 * with this tab. The highlight methods read UpgradeDetails, so UpdateUI must have run first.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;
using TMPro;

namespace GarnoNo.Upgrade
{
    public class TabDetail : RGMonoBehaviour
    {
        #region Fields

        [SerializeField]
        private Image tabLine;
        [SerializeField]
        private TextMeshProUGUI levelText;
        [SerializeField]
        private TextMeshProUGUI typeText;
        [SerializeField]
        private TextMeshProUGUI typeDescText;
        [SerializeField]
        private TextMeshProUGUI feeText;
        [SerializeField]
        private Button upgradeButton;

        #endregion

        #region Properties

        public UnityAction<TabDetail> OnUpgrade;

        public UpgradeUserDetail UpgradeDetails { get; set; }

        #endregion

        #region Public Functions

        public void UpdateUI(double currentOwned, UpgradeUserDetail upgradeDetails)
        {
            UpgradeDetails = upgradeDetails;
            tabLine.color = upgradeDetails.Setup.ThemeColor;
            upgradeButton.image.color = upgradeDetails.Setup.ThemeColor;
            typeText.text = string.Format("{0}", upgradeDetails.Setup.Name);
            // The description is used as a format string with one argument, the bonus in whole
            // percent: level 2 with powerIncreaseFactor 1.5 gives 2 × 0.5 × 100 = 100, and the
            // cast truncates any fraction.
            typeDescText.text = string.Format(upgradeDetails.Setup.Description, (int)(upgradeDetails.CurrentLevel * (upgradeDetails.Setup.powerIncreaseFactor - 1) * 100));
            ulong currentPrice = upgradeDetails.GetCurrentPrice();
            feeText.text = string.Format("{0}", !upgradeDetails.IsCompleted() ? RubyExtensionMethods.AbbrivateNum(upgradeDetails.GetCurrentPrice()) : "-");
            levelText.text = string.Format("{0}", !upgradeDetails.IsCompleted() ? "Level " + upgradeDetails.CurrentLevel : "MAX");
            // A maxed upgrade stays disabled whatever the balance.
            upgradeButton.interactable = currentOwned >= currentPrice && !upgradeDetails.IsCompleted();
            UpdateHighlight();
        }

        public void OnUpgradeButtonTap()
        {
            if (OnUpgrade != null)
            {
                OnUpgrade(this);
            }
        }

        public void UpdateHighlight()
        {
            if (upgradeButton.interactable)
            {
                StartHighlight();
            }
            else
            {
                StopHighlight();
            }
        }

        public void StartHighlight()
        {
            if (UpgradeDetails.Setup.HighlightEnabled)
            {
                // Stopping first keeps tweens from stacking when the highlight is restarted on
                // each UpdateUI.
                StopHighlight();
                // Ping-pongs between the theme color and its component-wise product with
                // HighlightColor, each leg taking HighlightSpeed seconds. iTween calls UpdateColor
                // by name with every value.
                iTween.ValueTo(gameObject,
                            new Hashtable()
                            {
                        { "name", "HighlightAnim" },
                        {"from", UpgradeDetails.Setup.ThemeColor},
                        {"to", UpgradeDetails.Setup.ThemeColor * UpgradeDetails.Setup.HighlightColor},
                        {"time", UpgradeDetails.Setup.HighlightSpeed},
                        {"easetype", UpgradeDetails.Setup.HighlightEaseType},
                        {"looptype", "pingPong"},
                        { "onUpdate", "UpdateColor" }
                    });
            }
        }

        void UpdateColor(Color color)
        {
            upgradeButton.image.color = color;
        }

        public void StopHighlight()
        {
            // When highlighting is disabled, nothing is stopped and the color is left as UpdateUI
            // set it.
            if (UpgradeDetails.Setup.HighlightEnabled)
            {
                iTween.StopByName(gameObject, "HighlightAnim");
                upgradeButton.image.color = UpgradeDetails.Setup.ThemeColor;
            }
        }
        #endregion
    }
}
