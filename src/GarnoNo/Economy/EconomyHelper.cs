/*
 * Singleton that turns an index and an item level into a ulong power or price, using one list
 * entry and the base value of the matching EconomyDetail.
 */
using UnityEngine;

namespace GarnoNo.Economy
{
    public class EconomyHelper : MonoSingleton<EconomyHelper>
    {
        [SerializeField] private EconomyDetail powerDetails;
        [SerializeField] private EconomyDetail priceDetails;

        /// <summary>
        /// Shifts the level up by one and clamps it at zero: the default level -1 becomes 0, and
        /// level 3 becomes 4.
        /// </summary>
        public ulong GetPowerForLevel(int index, int level) {
            return this.GetValue(index, this.powerDetails, Mathf.Max(level + 1, 0));
        }

        public ulong GetPriceForLevel(int index, int level) {
            return this.GetValue(index, this.priceDetails, Mathf.Max(level + 1, 0));
        }

        /// <summary>
        /// ElementAt throws if index is outside EconomyValues.
        /// </summary>
        public ulong GetValue(int index, EconomyDetail detail, int level) {
            return FormulaHelper.CalculateValue(System.Linq.Enumerable.ElementAt(detail.EconomyValues, index), detail.BaseValue, level);
        }
    }
}
