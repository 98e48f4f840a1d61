using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using GarnoNo.Popup;

namespace GarnoNo
{
    /// <summary>
    /// Stores the last-seen UTC time and the unpaid earnings in PlayerPrefs, and pays
    /// rubiesPerSecond for each offline second, capped at maximumSecondsAllowed. Callers configure
    /// it through the chained Add/Set methods before calling ShowOfflineEarnings.
    /// </summary>
    public class OfflineEarningsHandler : MonoBehaviour
    {
        private static readonly string TimestampKey = "Timestamp";  // Key to save Timestamp
        private static readonly string AccruedEarningsKey = "AccruedEarnings";  // Key to save AccruedEarnings

        #region properties

        private bool isTimestampLoaded;
        private DateTime timestamp;
        public DateTime Timestamp
        {
            get
            {
                if (!isTimestampLoaded)
                {
                    // On first run nothing is saved, so the default is "now" and the elapsed
                    // offline time comes out as zero instead of the full span since the file-time
                    // epoch.
                    string timestampString = PlayerPrefs.GetString(TimestampKey, DateTime.UtcNow.ToFileTimeUtc().ToString());
                    long fileTime = Convert.ToInt64(timestampString);

                    // The value is read from PlayerPrefs only once per instance. After that the
                    // cached field is used, and the setter keeps it in step.
                    isTimestampLoaded = true;
                    timestamp = DateTime.FromFileTimeUtc(fileTime);
                }

                return timestamp;
            }

            set
            {
                // The value is stored as a FILETIME tick count in string form, because PlayerPrefs
                // has no 64-bit integer type. It has to be written as UTC to match FromFileTimeUtc
                // in the getter.
                PlayerPrefs.SetString(TimestampKey, value.ToFileTimeUtc().ToString());
                timestamp = value;
            }
        }

        private bool isAccruedEarningsLoaded;
        private ulong accruedEarnings;
        public ulong AccruedEarnings
        {
            get
            {
                if (!isAccruedEarningsLoaded)
                {
                    isAccruedEarningsLoaded = true;
                    // A ulong goes through a string for the same reason: PlayerPrefs.SetInt would
                    // truncate it to 32 bits.
                    string accruedEarningsString = PlayerPrefs.GetString(AccruedEarningsKey, "0");
                    accruedEarnings = Convert.ToUInt64(accruedEarningsString);
                }

                return accruedEarnings;
            }

            set
            {
                // A ulong is never below zero, so this check always keeps the value as it is.
                accruedEarnings = value >= 0 ? value : 0;
                PlayerPrefs.SetString(AccruedEarningsKey, accruedEarnings.ToString());
            }
        }

        /// Do not directly serialze this, use Instantiate instead
        [SerializeField]
        private PopupOfflineEarnings offlineEarningsPopUpTemplate;
        [SerializeField]
        private Image RubyPosition;

        private CanvasGroup _cg;
        /// <summary>
        /// The null-coalescing cache works because the field starts as a true null. GetComponent is
        /// called again only while nothing has been stored yet.
        /// </summary>
        private CanvasGroup cg { get { return _cg ?? (_cg = GetComponent<CanvasGroup>());} }

        [SerializeField]
        private float AnimTime = 2f;
        #endregion

        private ulong rubiesToCollect;
        private ulong maximumSecondsAllowed;
        private ulong rubiesPerSecond;
        private ulong minimumSecondsToShowPanel;

        /// <summary>
        /// Initialized to null. Use <code>AddOnClick()</code> set this.
        /// Pass in the function with rubies to collect initialized in CollectPressed
        /// </summary>
        private UnityAction<ulong> OnCollectButtonPress;
        private UnityAction<ulong> OnCalculationFinish;
        private UnityAction<ulong> OnShortTermEarnings;
        /// <summary>
        /// This nested delegate hides the UnityEngine.Events.UnityAction name inside this class.
        /// The unparameterised UnityAction here is a bool-returning predicate, not the Unity event
        /// type.
        /// </summary>
        public delegate bool UnityAction();
        /// <summary>
        /// This is a multicast delegate. When several handlers are added, only the last handler's
        /// return value decides.
        /// </summary>
        private UnityAction ShortTermOverride;
        public delegate ulong UnityAction_ulong(ulong value);
        /// <summary>
        /// With several handlers chained, only the last one's return value is used. Each handler
        /// gets the original result, not the previous handler's output.
        /// </summary>
        private UnityAction_ulong CalculationModify;

        /// <summary>
        /// Sets the callback function to be invoked upon pressing the collect button
        /// </summary>
        /// <param name="callback">Function to invoke</param>
        public OfflineEarningsHandler AddOnCollectButtonPress(UnityAction<ulong> callback)
        {
            OnCollectButtonPress += callback;
            return this;
        }

        /// <summary>
        /// Sets the callback function to be invoked when the offline
        /// period is so short it triggers the Short Term Earnings Popup
        /// Use this OnCollectButtonPress if triggers popup
        /// </summary>
        /// <param name="callback">Function to invoke</param>
        public OfflineEarningsHandler AddOnShortTermEarnings(UnityAction<ulong> callback)
        {
            OnShortTermEarnings += callback;
            return this;
        }

        /// <summary>
        /// Sets the callback function to be invoked when calculations are done
        /// </summary>
        /// <param name="callback">Function to invoke</param>
        public OfflineEarningsHandler AddOnCalculationFinish(UnityAction<ulong> callback)
        {
            OnCalculationFinish += callback;
            return this;
        }

        /// <summary>
        /// Allows outside class to force the popup to always be a short earnings
        /// Function should return true if a result always required
        /// </summary>
        /// <param name="callback">Function to invoke</param>
        /// <returns></returns>
        public OfflineEarningsHandler AddShortTermOverride(UnityAction callback)
        {
            ShortTermOverride += callback;
            return this;
        }

        /// <summary>
        /// Allows an outside class to modify the Calculations
        /// after they are finished
        /// </summary>
        /// <param name="callback">Function to invoke</param>
        /// <returns></returns>
        public OfflineEarningsHandler AddCalculationModify(UnityAction_ulong callback)
        {
            CalculationModify += callback;
            return this;
        }

        /// <summary>
        /// Sets the variable holding the time limit on offline earnings, in seconds
        /// </summary>
        public OfflineEarningsHandler SetMaximumSecondsAllowed(ulong seconds)
        {
            maximumSecondsAllowed = seconds;
            return this;
        }

        /// <summary>
        /// Sets the variable holding the per-second accumulation of rubies
        /// </summary>
        /// <param name="rps"></param>
        public OfflineEarningsHandler SetRubiesPerSecond(ulong rps)
        {
            rubiesPerSecond = rps;
            return this;
        }

        /// <summary>
        /// Sets the variable holding the time limit to show the offline + multiply ads panel or not,
        /// because it takes space and force to watch ads even though the earned rubies are so small, in seconds.
        /// Use this if you do not want to earn if it's over the minimumTime.
        /// </summary>
        public OfflineEarningsHandler SetMinimumSecondsToShowPanel(ulong seconds)
        {
            minimumSecondsToShowPanel = seconds;
            return this;
        }

        /// <summary>
        /// Get the position of the sprite that is being animated
        /// </summary>
        /// <returns></returns>
        public Transform GetRubyTransform()
        {
            return RubyPosition.transform;
        }

        /// <summary>
        /// The current elapsed seconds since the last running.
        /// Time is calculated using the Timestamp property, which is a DateTime serialized in Unity's PlayerPrefs.
        /// </summary>
        private ulong elapsedSeconds
        {
            get
            {
                DateTime saveTime = Timestamp;
                double secondsElapsed = (DateTime.UtcNow.Subtract(saveTime)).TotalSeconds;
                // If the device clock is behind the saved time, the difference is negative and
                // counts as zero offline seconds.
                ulong elapsed = secondsElapsed > 0 ? (ulong)secondsElapsed : 0;
                // This is the cap. For example, 10 hours away (36000 s) with a maximum of 7200
                // gives 7200 seconds.
                return elapsed <= maximumSecondsAllowed ? elapsed : maximumSecondsAllowed;
            }
        }

        // OnApplicationQuit is called when the player reallocates the game or exits the app.
        private void OnApplicationQuit()
        {
            // The timestamp is saved only here and in SetTimestamp. If the app is killed without a
            // quit callback, the previously saved time stays in effect.
            SetTimestamp();
        }

        /// <summary>
        /// Calculates how long the player is offline and ruby to collect, starts the popup for collection
        /// </summary>
        public void ShowOfflineEarnings()
        {
            // The seconds are read once so that the earnings and the panel threshold check both
            // use the same value.
            ulong seconds = elapsedSeconds;
            ulong resultRuby = CalculateEarnings(seconds);

            //Something is wrong if this is not invoked, warn.
            if (OnCalculationFinish != null) OnCalculationFinish(resultRuby);
            else Debug.Log("OnCalculationFinish not assigned!");

            //No popup, no multiply options, just benefit from the offline calculations by adding rubies, if it's so low
            if (seconds < minimumSecondsToShowPanel || (ShortTermOverride != null && ShortTermOverride()))
            {
                //Calculated immediately if it's so short or our game needs to
                if (OnShortTermEarnings != null) OnShortTermEarnings(resultRuby);
                else Debug.LogWarning("OnShortTermEarnings not assigned!");
            }
            else
            {
                // The amount is stored here because CollectPressed reports it later, after the
                // popup's button is tapped.
                rubiesToCollect = resultRuby;
                // A fresh copy of the template is made each time. The template itself is never
                // shown.
                var popup = GameObject.Instantiate(offlineEarningsPopUpTemplate);

                popup.OnButtonTap += CollectPressed;
                popup.AnimTime = AnimTime;

                // The popup is shown before Init, so Init runs on an instance the manager already
                // holds.
                MonoSingleton<PopupManager>.Instance.Show(popup, 0);
                popup.Init(rubiesToCollect);
            }
        }

        /// <summary>
        /// Calculates the ruby for the offline time
        /// Do not call this directly, use <code>ShowOfflineEarnings()</code>
        /// </summary>
        /// <param name="seconds">Elapsed seconds</param>
        /// <returns>Calculated Rubies to collect</returns>
        private ulong CalculateEarnings(ulong seconds)
        {
            // There is no overflow check. The ulong product wraps if the rate times the capped
            // seconds goes past 2^64.
            ulong result = rubiesPerSecond * seconds;

            // The modifier sees the capped, per-second total, for example 5 rps × 7200 s = 36000,
            // before any listener does.
            if (CalculationModify != null) result = CalculationModify(result);

            return result;
        }

        /// <summary>
        /// Invokes the function passed to AddOnCollectButtonPress,
        /// with the rubiesToCollect variable calculted already
        /// </summary>
        public void CollectPressed()
        {
            // The reported amount is whatever the last panel calculation stored. It stays 0 if the
            // panel never opened.
            if (OnCollectButtonPress != null) OnCollectButtonPress(rubiesToCollect);
            else Debug.LogWarning("OnCollectButtonPress not assigned!");
        }

        public void SetTimestamp()
        {
            Timestamp = DateTime.UtcNow;
        }
    }
}
