/*
 * Tracks one upgrade's level, saved in PlayerPrefs under the setup's SaveKey, and caches its price
 * and power from EconomyHelper. The level loads lazily on the first CurrentLevel read or on Init.
 * Each write saves the level and marks both caches dirty, so the next price or power call
 * recomputes. Setup must be assigned before any level access.
 */
using UnityEngine;

namespace GarnoNo.Economy
{
    [System.Serializable]
    public class UpgradeableItem<T> where T : UpgradeableItemSetup
    {
        public T Setup;

        private bool isLoaded = false;

        [SerializeField, ReadOnly] protected int currentLevel;
        
        [SerializeField, ReadOnly] protected double currentPower;
        
        [SerializeField, ReadOnly] protected ulong currentPrice;

        protected bool isDirtyPower = true;
        
        protected bool isDirtyPrice = true;

        public int CurrentLevel {
            get {
                if (!isLoaded) {
                    // Goes through the private setter, so the loaded or default level is written
                    // straight back to PlayerPrefs.
                    CurrentLevel = PlayerPrefs.GetInt(Setup.SaveKey, Setup.DefaultLevel);
                    isLoaded = true;
                    isDirtyPower = true;
                    isDirtyPrice = true;
                }

                return currentLevel;
            }
            private set {
                currentLevel = value;
                isDirtyPower = true;
                isDirtyPrice = true;
                PlayerPrefs.SetInt(Setup.SaveKey, currentLevel);
            }
        }

        public void IncreaseLevel() {
            CurrentLevel++;
        }

        public void ResetLevel() {
            CurrentLevel = 0;
        }

        /// <summary>
        /// Reads the field rather than CurrentLevel, so it does not load the level; Init or a
        /// CurrentLevel read must come first. The cache is not keyed by index, so another index
        /// gets the cached value until the level changes or Init runs.
        /// </summary>
        public virtual ulong GetCurrentPrice(int index) {
            if (isDirtyPrice) {
                currentPrice = MonoSingleton<EconomyHelper>.Instance.GetPriceForLevel(index, this.currentLevel);
                isDirtyPrice = false;
            }
            return currentPrice;
        }

        public virtual double GetCurrentPower(int index) {
            if (isDirtyPower) {
                // Reading CurrentLevel here may load the level first. Level -1 passes 0, which
                // EconomyHelper turns into formula level 1. Passing -1 directly would give 0.
                // Level 2 passes 2 and gives formula level 3.
                currentPower = CurrentLevel != -1 ?
                    MonoSingleton<EconomyHelper>.Instance.GetPowerForLevel(index, this.currentLevel) :
                    MonoSingleton<EconomyHelper>.Instance.GetPowerForLevel(index, this.currentLevel + 1);
                
                isDirtyPower = false;
            }
            return currentPower;
        }

        public bool IsCompleted() {
            return CurrentLevel >= Setup.MaxLevel;
        }

        /// <summary>
        /// Loads without writing back to PlayerPrefs, and marks both caches dirty even when already
        /// loaded.
        /// </summary>
        public void Init() {
            if (!isLoaded) {
                this.currentLevel = PlayerPrefs.GetInt(Setup.SaveKey, Setup.DefaultLevel);
                this.isLoaded = true;
            }

            isDirtyPower = true;
            isDirtyPrice = true;
        }
    }
}
