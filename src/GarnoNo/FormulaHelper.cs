/*
 * Computes growth values: exponential as base times multiplier to the power of level, and linear
 * as initial value times level times multiplier.
 */
using UnityEngine;

namespace GarnoNo
{
    public static class FormulaHelper
    {
        public static ulong CalculateValue(double baseValue, float multiplier, int level)
        {
            // The result is truncated to ulong: base 100, multiplier 1.5 and level 2 give 225.
            return (ulong) (baseValue * Mathf.Pow(multiplier, level));
        }

        public static double CalculateValuePrecise(double baseValue, float multiplier, int level)
        {
            return (baseValue * Mathf.Pow(multiplier, level));
        }

        public static double CalculateLinearValue(double initialValue, int level, float multiplier = 1f)
        {
            return ((initialValue * level) * multiplier);
        }
    }
}
