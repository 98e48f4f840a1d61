/*
 * Pulses the text's alpha between its starting value and 0.3 without end, beginning in Start.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using GarnoNo;

namespace GarnoNo
{
    public class TapToStart : RGMonoBehaviour
    {

        [SerializeField] TextMeshProUGUI text;

        // Use this for initialization
        void Start()
        {
            StartAnimation();
        }

        void StartAnimation()
        {
            // The pingPong loop plays the 2-second fade back and forth forever. The from color is
            // captured once, so alpha swings between the initial value and 0.3, for example from 1
            // down to 0.3 and back.
            iTween.ValueTo(gameObject, new Hashtable() {
            { "from", text.color},
            { "to", new Color(text.color.r, text.color.g, text.color.b, 0.3f)},
            { "time", 2.0f},
            { "easetype", iTween.EaseType.easeInOutSine},
            { "loopType", "pingPong"},
            { "onupdate", "OnColorUpdated"}
            }
            );
        }

        void OnColorUpdated(Color color)
        {
            text.color = color;
        }
    }
}
