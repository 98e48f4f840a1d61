/*
 * Shows a Good, Great or Perfect banner after a throw by activating the matching text and sliding
 * this object through a chain of iTween moves. It moves in to x -100 while scaling y to 1, drifts
 * to x 100 over two seconds, then moves out to x 640 while scaling y to 0. The last callback hides
 * all three texts and parks the object at x -640 for the next call. The L, K and J keys trigger
 * each comment from Update.
 */
using UnityEngine;
using TMPro;
using GarnoNo;

public enum ThrowComment { Good, Great, Perfect };
public class ThrowCommentHandler : MonoSingleton<ThrowCommentHandler>
{
    [SerializeField] TextMeshProUGUI perfectText;
    [SerializeField] TextMeshProUGUI greatText;
    [SerializeField] TextMeshProUGUI goodText;
    [SerializeField] iTween.EaseType appearEase;
    [SerializeField] iTween.EaseType showEase;
    [SerializeField] iTween.EaseType hideEase;

    void Awake()
    {
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.L))
            CommentThrow(ThrowComment.Perfect);
        if (Input.GetKeyDown(KeyCode.K))
            CommentThrow(ThrowComment.Great);
        if (Input.GetKeyDown(KeyCode.J))
            CommentThrow(ThrowComment.Good);
    }

    /// <summary>
    /// Only Good uses the custom text. An empty string keeps Good's current text, and Great and
    /// Perfect ignore the argument.
    /// </summary>
    public void CommentThrow(ThrowComment comment, string text = "")
    {
        // animation time of come
        switch (comment)
        {
            case ThrowComment.Good:
                goodText.gameObject.SetActive(true);
                CommentAnimation();
                if (text != string.Empty)
                {
                    goodText.text = text;
                }
                break;
            case ThrowComment.Great:
                greatText.gameObject.SetActive(true);
                CommentAnimation();
                break;
            case ThrowComment.Perfect:
                perfectText.gameObject.SetActive(true);
                CommentAnimation();
                break;
        }
    }

    /// <summary>
    /// A call made mid-animation activates another text while the earlier one stays visible, until
    /// OnHideComplete hides all three.
    /// </summary>
    void CommentAnimation()
    {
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
            "x", 100f,
            "islocal", true,
            "oncomplete", "OnShowComplete"
        ));
    }

    void OnShowComplete()
    {
        iTween.MoveTo(gameObject, iTween.Hash(
            "name", "Hide",
            "time", 0.25f,
            "easeType", hideEase,
            "x", 640f,
            "islocal", true,
            "oncomplete", "OnHideComplete"
        ));
        iTween.ScaleTo(gameObject, iTween.Hash(
            "name", "HideS",
            "time", 0.25f,
            "easeType", hideEase,
            "y", 0f,
            "islocal", true
        ));
    }

    void OnHideComplete()
    {
        goodText.gameObject.SetActive(false);
        greatText.gameObject.SetActive(false);
        perfectText.gameObject.SetActive(false);

        var localPosition = transform.localPosition;
        // Parks the object at the off-screen left start, so the next appear tween slides in from x
        // -640 to -100.
        localPosition.x = -640;
        transform.localPosition = localPosition;
    }
}
