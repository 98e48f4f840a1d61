/*
 * Non-generic, serializable ReorderableList of UpgradeUserDetail entries.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace GarnoNo.Upgrade
{
    [Serializable]
    public class ReorderableUpgradeList : ReorderableList<UpgradeUserDetail>
    {
        
    }
}
