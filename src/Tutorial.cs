/*
 * Shows one of three tutorial panels at a time and fades the canvas group in or out over a quarter
 * second, ignoring time scale. Each Show call hides the other panels first. Hide fades out and
 * then deactivates every panel through ResetPanels.
 */
using UnityEngine;
using GarnoNo;

public class Tutorial : RGMonoBehaviour
{
    [SerializeField] GameObject tapAndHold, hold, release;
    CanvasGroup _cg;
    CanvasGroup cg
    {
        get { return _cg ?? (_cg = GetComponent<CanvasGroup>()); }
    }

    public void ShowTapAndHold()
    {
        ResetPanels();
        tapAndHold.SetActive(true);
        FadeIn();
    }

    public void ShowHold()
    {
        ResetPanels();
        hold.SetActive(true);
        FadeIn();
    }

    public void ShowRelease()
    {
        ResetPanels();
        release.SetActive(true);
        FadeIn();
    }

    public void Hide()
    {
        FadeOut();
    }

    void ResetPanels()
    {
        hold.SetActive(false);
        release.SetActive(false);
        tapAndHold.SetActive(false);
    }

    void FadeIn()
    {
        // Stopping first lets the fade reverse from the current alpha. It also cancels a pending
        // fade-out, so that fade's ResetPanels does not hide the newly shown panel.
        iTween.Stop(gameObject);
        iTween.ValueTo(gameObject, iTween.Hash("from", cg.alpha,
         "to", 1f, "time", 0.25f, "ignoretimescale", true, "onupdate", "OnFadeUpdate"));
    }

    void FadeOut()
    {
        iTween.Stop(gameObject);
        iTween.ValueTo(gameObject, iTween.Hash("from", cg.alpha,
         "to", 0f, "time", 0.25f, "ignoretimescale", true, "onupdate", "OnFadeUpdate",
          "oncomplete", "ResetPanels"));
    }

    void OnFadeUpdate(float val)
    {
        cg.alpha = val;
    }
}
