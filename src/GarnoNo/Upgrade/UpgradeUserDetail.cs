using GarnoNo.Economy;
using UnityEngine;

namespace GarnoNo.Upgrade
{
    /// <summary>
    /// An upgrade the player levels up; its prices come from the economy values at economyIndex.
    /// </summary>
    [System.Serializable]
    public class UpgradeUserDetail : UpgradeableItem<UpgradeUserSetup>
    {
        [SerializeField]
        private int economyIndex;

        public ulong GetCurrentPrice()
        {
            return GetCurrentPrice(economyIndex);
        }
    }
}
