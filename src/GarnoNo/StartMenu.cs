/*
 * Fades the start menu's canvas group out over half a second and closes the menu buttons, then
 * deactivates the menu and tells GameManager to start the game. isAnimating guards Hide, so
 * repeated presses of the start button begin only one fade. Each time the menu is enabled it also
 * shows the rate panel if BaseService asks for it.
 */
using System.Collections;
using UnityEngine;
using Facebook.Unity;
using GarnoNo;

namespace GarnoNo
{
    public class StartMenu : RGMonoBehaviour
    {
        [SerializeField] CanvasGroup canvasGroup;
        [SerializeField] MenuButtons menuButton;
        bool isAnimating;
        [SerializeField] GameObject _ratePanel;

        private void OnEnable()
        {
            if (BaseService._instance.isShowRatePopup())
            {
                _ratePanel.SetActive(true);
            }
        }

        // Use this for initialization
        void Start()
        {
            isAnimating = false;
        }

        public void Hide()
        {
            // isAnimating is cleared only in Start, so any call after the first one returns here
            // without fading.
            if (isAnimating) return;

            isAnimating = true;
            menuButton.Close();
            iTween.ValueTo(gameObject, new Hashtable()
            {
                {"from", 1.0f},
                {"to", 0.0f},
                {"time", .5f},
                {"easetype", iTween.EaseType.linear},
                {"onUpdate", "OnAlphaUpdate"},
                {"oncomplete", "OnCloseCompleted"}
            });
        }

        // Update is called once per frame
        public void Update()
        {
        }

        public void BtnStart()
        {
            Hide();
        }

        void OnAlphaUpdate(float value)
        {
            canvasGroup.alpha = value;
        }

        void OnCloseCompleted()
        {
            gameObject.SetActive(false);
            MonoSingleton<GameManager>.Instance.StartGame();
        }
    }
}
