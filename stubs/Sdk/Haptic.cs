// Stand-in for the iOS haptic engine plug-in (GarnoNo.Haptic.iOSHapticFeedback): a plain device that records each feedback type triggered and logs it.
using System.Collections.Generic;
using UnityEngine;

namespace GarnoNo.Haptic
{
    public class iOSHapticFeedback : MonoBehaviour
    {
        public enum iOSFeedbackType
        {
            SelectionChange,
            ImpactLight,
            ImpactMedium,
            ImpactHeavy,
            Success,
            Warning,
            Failure
        }

        private static iOSHapticFeedback s_Instance;

        private readonly List<iOSFeedbackType> m_Triggered = new List<iOSFeedbackType>();

        /// <summary>The device in the scene, or a lasting one made on first use.</summary>
        public static iOSHapticFeedback Instance
        {
            get
            {
                if (s_Instance == null) s_Instance = FindObjectOfType<iOSHapticFeedback>();
                if (s_Instance == null)
                {
                    var device = new GameObject("iOSHapticFeedback");
                    DontDestroyOnLoad(device);
                    s_Instance = device.AddComponent<iOSHapticFeedback>();
                }
                return s_Instance;
            }
        }

        /// <summary>Not plug-in API: the feedback types triggered on this device, in order.</summary>
        public IReadOnlyList<iOSFeedbackType> TriggeredTypes => m_Triggered;

        private void Awake()
        {
            if (s_Instance == null) s_Instance = this;
        }

        public void Trigger(iOSFeedbackType feedbackType)
        {
            m_Triggered.Add(feedbackType);
            Debug.Log("haptic: " + feedbackType);
        }
    }
}
