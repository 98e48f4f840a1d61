/*
 * Slides a menu button horizontally with iTween and keeps its y position. Showing moves it to x =
 * 50 or -50, and hiding moves it to a given x. It also shows or hides a notification badge and
 * toggles the Button's interactable flag. Every slide goes through OnMoveButton, and each call
 * first stops running tweens so it restarts from the current position.
 */
using GarnoNo;
using UnityEngine;
using UnityEngine.UI;

public class MenuButtonItem : RGMonoBehaviour
{
    [SerializeField]
    private GameObject notificationIcon;

    /// <summary>
    /// delay holds back the start of the 0.2 second slide, and easeOutBack overshoots the target
    /// slightly before settling.
    /// </summary>
    public void ShowLeft(float delay)
    {
        iTween.Stop(gameObject);
        iTween.ValueTo(gameObject,
            iTween.Hash("from", rectTransform.anchoredPosition,
                "to", new Vector2(50, rectTransform.anchoredPosition.y),
                "time", 0.2f,
                "delay", delay, "easetype", iTween.EaseType.easeOutBack, "islocal", true,
                "onupdate", nameof(OnMoveButton)));
    }

    public void ShowRight(float delay)
    {
        iTween.Stop(gameObject);
        iTween.ValueTo(gameObject,
            iTween.Hash("from", rectTransform.anchoredPosition,
                "to", new Vector2(-50, rectTransform.anchoredPosition.y),
                "time", 0.2f,
                "delay", delay, "easetype", iTween.EaseType.easeOutBack, "islocal", true,
                "onupdate", nameof(OnMoveButton)));
    }

    public void ShowNotification()
    {
        if (notificationIcon == null)
        {
            return;
        }

        // The badge is activated before scaling so the tween runs on a visible object; a missing
        // badge makes both notification methods do nothing.
        notificationIcon.SetActive(true);

        iTween.Stop(notificationIcon);

        // Scales the badge to full size with a small overshoot, from whatever scale it currently
        // has.
        iTween.ScaleTo(notificationIcon,
            iTween.Hash("scale", Vector3.one,
                "time", 0.25f, "islocal", true, "easetype", iTween.EaseType.easeOutBack));
    }

    public void HideNotification()
    {
        if (notificationIcon == null)
        {
            return;
        }

        // Stopping before deactivating ends any scale tween still running on the badge.
        iTween.Stop(notificationIcon);
        notificationIcon.SetActive(false);
    }

    /// <summary>
    /// easeInBack pulls slightly back before moving out to destX, the reverse of the show slides.
    /// </summary>
    public void Hide(float delay, float destX)
    {
        iTween.Stop(gameObject);
        iTween.ValueTo(gameObject,
            iTween.Hash("from", rectTransform.anchoredPosition, "to", new Vector2(destX, rectTransform.anchoredPosition.y),
                "time", 0.2f,
                "delay", delay, "easetype", iTween.EaseType.easeInBack, "islocal", true,
                "onupdate", nameof(OnMoveButton)));
    }

    private void OnMoveButton(Vector2 position)
    {
        rectTransform.anchoredPosition = position;
    }

    public void DisableButton()
    {
        // Looks the Button up on every call, so this object needs a Button component.
        GetComponent<Button>().interactable = false;
    }

    public void EnableButton()
    {
        GetComponent<Button>().interactable = true;
    }
}
