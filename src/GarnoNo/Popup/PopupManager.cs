/*
 * Manages popups under a shared parent, giving each a pop-in scale animation and an optional blur
 * or dark backdrop chosen by bgType. Show records the popup in activePopups right away, hooks its
 * OnClose event and starts StartAnimation as a coroutine on the manager. The backdrop fades in
 * through an iTween value tween running on the manager's own object, and is hidden only when the
 * last tracked popup closes. Awake must run before Show, since it creates the list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GarnoNo.Popup
{
    public class PopupManager : MonoSingleton<PopupManager>
    {
        #region Variables        
        [SerializeField]
        private Transform parent;
        [SerializeField]
        private RawImage blurImage;
        [SerializeField]
        private UnityEngine.UI.Image darkBackground;

        public PopupBackgroundType bgType;
        /// <summary>
        /// Popups shown and not yet closed; the backdrop stays visible while this holds any entry.
        /// </summary>
        List<PopupBase> activePopups;
        #endregion

        #region Runtime Calls
        void Start()
        {

        }

        void Awake()
        {
            activePopups = new List<PopupBase>();
        }
        #endregion

        #region Public Functions
        public void Show(PopupBase popup, float delay = 0)
        {
            activePopups.Add(popup);
            // A new handler is attached on every Show call; it removes the closing popup and, once
            // none remain, hides whichever backdrop bgType names at that moment.
            popup.OnClose += delegate (PopupBase sender)
            {
                activePopups.Remove(sender);

                if (activePopups.Count == 0)
                {
                    switch (bgType)
                    {
                        case PopupBackgroundType.None:
                            break;
                        case PopupBackgroundType.WithBlur:
                            blurImage.gameObject.SetActive(false);
                            break;
                        case PopupBackgroundType.WithDarkBG:
                            darkBackground.gameObject.SetActive(false);
                            break;
                        default:
                            break;
                    }
                }
            };
            StartCoroutine(StartAnimation(popup, delay));
        }

        /// <summary>
        /// Runs after the optional delay. It parents the popup with worldPositionStays false so it
        /// sits at the parent's origin, then grows it from 0.001 to full scale over 0.25 s with
        /// easeOutBack, which overshoots slightly before settling.
        /// </summary>
        IEnumerator StartAnimation(PopupBase popup, float delay)
        {
            // Show prefab (disabled at default)
            if (delay > 0)
            {
                yield return new WaitForSeconds(delay);
            }
            popup.gameObject.SetActive(true);
            popup.transform.SetParent(parent, false);
            popup.transform.localPosition = Vector3.zero;
            popup.transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
            float animationDuration = 0.25f;

            // Show Popup Animation
            iTween.Stop(popup.gameObject);

            // Earlier tweens on the popup were stopped just above so they cannot fight this scale
            // tween.
            iTween.ScaleTo(popup.gameObject, iTween.Hash("scale", Vector3.one, "time", animationDuration, "islocal", true, "easetype", iTween.EaseType.easeOutBack));

            // Set Background color
            switch (bgType)
            {
                case PopupBackgroundType.None:
                    break;
                case PopupBackgroundType.WithBlur:
                    ShowBlur(animationDuration);
                    break;
                case PopupBackgroundType.WithDarkBG:
                    ShowDarkBackground(animationDuration);
                    break;
                default:
                    break;
            }
            yield break;
        }
        #endregion

        #region Private Functions
        void ShowDarkBackground(float duration)
        {
            // Only starts the fade when the backdrop is hidden, so a second popup opening over the
            // first does not restart it from transparent.
            if (!darkBackground.gameObject.activeInHierarchy)
            {
                iTween.Stop(gameObject);
                darkBackground.gameObject.SetActive(true);
                darkBackground.color = darkBackground.color.ChangeAlpha(0f);
                // The tween runs on the manager object, and iTween sends each value to
                // OnBackgroundColorUpdate by name, taking alpha from 0 to 0.8 over the popup's
                // 0.25 s.
                iTween.ValueTo(gameObject, iTween.Hash("from", 0.0f, "time", duration, "to", 0.8f, "onupdate", "OnBackgroundColorUpdate"));
            }
        }

        void OnBackgroundColorUpdate(float val)
        {
            darkBackground.color = darkBackground.color.ChangeAlpha(val);
        }

        void ShowBlur(float duration)
        {
            if (!blurImage.gameObject.activeInHierarchy)
            {
                iTween.Stop(gameObject);
                blurImage.gameObject.SetActive(true);
                blurImage.color = blurImage.color.ChangeAlpha(0f);
                // Starts from the image's color after ChangeAlpha(0f) and ends at opaque light
                // gray (0.7, 0.7, 0.7, 1), with OnBlurColorUpdate applying each step.
                iTween.ValueTo(gameObject, iTween.Hash("from", blurImage.color, "time", duration, "to", new Color(0.7f, 0.7f, 0.7f, 1f), "onupdate", "OnBlurColorUpdate"));
            }
        }

        void OnBlurColorUpdate(Color value)
        {
            blurImage.color = value;
        }
        #endregion
    }
}
