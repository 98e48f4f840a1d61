/*
 * Slides the restart banner in. The text object is activated, then the banner moves to local x
 * -100 and scales to y 1 over a quarter second, then drifts to x 8 over two seconds. Pressing T in
 * Update runs the same sequence.
 */
using UnityEngine;
using TMPro;
using GarnoNo;

namespace GarnoNo
{
    public class TapToRestart : RGMonoBehaviour
    {
        [SerializeField] TextMeshProUGUI restartText;
        [SerializeField] iTween.EaseType appearEase;
        [SerializeField] iTween.EaseType showEase;
        [SerializeField] iTween.EaseType hideEase;

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.T))
            {

                CommentThrow();
            }
        }

        public void CommentThrow()
        {
            // animation time of come
            restartText.gameObject.SetActive(true);
            PlayAppearAnimation();
        }

        void PlayAppearAnimation()
        {
            // This move's oncomplete chains into OnAppearComplete, while the scale tween runs
            // alongside it with no callback.
            iTween.MoveTo(gameObject, iTween.Hash(
            "name", "Appear",
            "time", 0.25f,
            "easeType", appearEase,
            "x", -100f,
            "islocal", true,
            "oncomplete", "OnAppearComplete"
        ));
            iTween.ScaleTo(gameObject, iTween.Hash(
            "name", "AppearS",
            "time", 0.25f,
            "easeType", appearEase,
            "y", 1f,
            "islocal", true
            ));
        }

        void OnAppearComplete()
        {
            iTween.MoveTo(gameObject, iTween.Hash(
                "name", "Show",
                "time", 2.0f,
                "easeType", showEase,
                "x", 8f,
                "islocal", true
            ));
        }
    }
}
