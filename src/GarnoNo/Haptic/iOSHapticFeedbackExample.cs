/*
 * Immediate-mode test panel: draws seven buttons stacked 60 pixels apart. Each button casts its
 * loop index to iOSFeedbackType and triggers that feedback.
 */
using UnityEngine;

namespace GarnoNo.Haptic
{
    public class iOSHapticFeedbackExample : MonoBehaviour
    {
        void OnGUI()
        {
            // show different vibrations
            for (var i = 0; i < 7; i++)
            {
                // The button label shows the enum name for i, or the bare number if no member has
                // that value.
                if (GUI.Button(new Rect(0, i * 60, 300, 50), "Trigger " + (iOSHapticFeedback.iOSFeedbackType) i))
                {
                    iOSHapticFeedback.Instance.Trigger((iOSHapticFeedback.iOSFeedbackType) i);
                }
            }
        }
    }
}
