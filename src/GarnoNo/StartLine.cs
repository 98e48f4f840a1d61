/*
 * When a collider tagged Car enters the trigger, starts the camera follow and fades out the start
 * marker with three iTween animations that ignore time scale. A float tween drives ColorUpdate to
 * fade the text and flag alpha from 1 to 0 over one second. The line shrinks to zero width in half
 * a second. A Vector2 tween grows the text's sizeDelta fivefold over 1.2 seconds, and when it
 * finishes OnAnimationComplete deactivates the whole object.
 */
using System.Collections;
using UnityEngine;
using TMPro;
using GarnoNo;

namespace GarnoNo
{
    public class StartLine : RGMonoBehaviour
    {
        [SerializeField] SpriteRenderer line;
        [SerializeField] Camera2DFollow cameraFollow;
        [SerializeField] TextMeshPro text;
        [SerializeField] SpriteRenderer flag;

        void OnTriggerEnter2D(Collider2D collision)
        {
            // Colliders with any other tag pass through with no effect.
            if (collision.CompareTag("Car"))
            {
                cameraFollow.StartFollowing();
                HideElements();
            }
        }

        void HideElements()
        {
            iTween.ValueTo(gameObject, new Hashtable() {
            { "from", 1.0f },
            { "to", 0.0f },
            { "time", 1.0f },
            { "easetype", iTween.EaseType.easeOutSine },
            { "onUpdate", "ColorUpdate" },
            { "onupdatetarget", gameObject },
            {"ignoretimescale", true}
            });

            iTween.ScaleTo(line.gameObject, new Hashtable() {
            { "x", 0 },
            { "y", 1.0f },
            { "time", 0.5f },
            { "easetype", iTween.EaseType.easeOutSine },
            {"ignoretimescale", true}
            });

            // The text ends at five times its starting size, for example 100x20 becomes 500x100.
            // Its oncomplete at 1.2 s fires after the other two tweens (1.0 s and 0.5 s) have
            // ended, so deactivating the object then cuts none of them short.
            iTween.ValueTo(text.gameObject, new Hashtable() {
            { "from", text.rectTransform.sizeDelta },
            { "to", text.rectTransform.sizeDelta * 5 },
            { "time", 1.2f },
            { "easetype", iTween.EaseType.easeOutSine },
            { "physics", true },
            { "onupdate", "OnTextSizeUpdate" },
            { "onupdatetarget", gameObject },
            { "oncomplete", "OnAnimationComplete" },
            { "oncompletetarget", gameObject },
            {"ignoretimescale", true}
            });
        }

        void OnTextSizeUpdate(Vector2 newSize)
        {
            text.rectTransform.sizeDelta = newSize;
        }

        void OnAnimationComplete()
        {
            gameObject.SetActive(false);
        }

        void ColorUpdate(float value)
        {
            text.color = text.color.ChangeAlpha(value);
            flag.color = flag.color.ChangeAlpha(value);
        }
    }
}
