/*
 * Asset holding a base value and per-index doubles that EconomyHelper passes to
 * FormulaHelper.CalculateValue.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GarnoNo.Economy
{
    [System.Serializable]
    public class EconomyDetail : ScriptableObject
    {
        public float BaseValue;
        
        public List<double> EconomyValues;
    }
}
