using GarnoNo.Economy;
using UnityEngine;

namespace GarnoNo.Upgrade
{
    /// <summary>
    /// How an upgrade is shown: its theme, texts, power step and the pulse used while it can be
    /// bought.
    /// </summary>
    [System.Serializable]
    public class UpgradeUserSetup : UpgradeableItemSetup
    {
        public Color ThemeColor = Color.white;
        public string Name;

        /// <summary>
        /// A format string; {0} gets the total bonus in percent.
        /// </summary>
        public string Description;

        public float powerIncreaseFactor = 1f;

        [Header("Highlight")]
        public bool HighlightEnabled;
        public Color HighlightColor = Color.white;
        public float HighlightSpeed = 0.5f;
        public iTween.EaseType HighlightEaseType = iTween.EaseType.easeInOutSine;
    }
}
