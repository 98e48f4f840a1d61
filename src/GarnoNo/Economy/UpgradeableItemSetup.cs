/*
 * Asset holding the PlayerPrefs key, the starting level (-1 unless set) and the level cap for an
 * UpgradeableItem.
 */
using UnityEngine;

namespace GarnoNo.Economy
{
    [System.Serializable]
    public class UpgradeableItemSetup : ScriptableObject
    {
        public string SaveKey;

        [Header("Settings")] public int DefaultLevel = -1;

        public int MaxLevel = 10;
    }
}
