/*
 * Bobs the logo endlessly between its start height and 0.2 units below it, and can fade its image
 * out and disable it.
 */
using GarnoNo;
using UnityEngine;
using UnityEngine.UI;

public class Logo : RGMonoBehaviour
{
    public Image sprite;

    private void Start()
    {
        // pingPong runs down and back up, three seconds per leg.
        var moveToHash = iTween.Hash("y", transform.position.y - 0.2f,
            "time", 3f, "looptype", "pingPong", "easetype", iTween.EaseType.easeInOutQuad);
        iTween.MoveTo(gameObject, moveToHash);
    }

    /// <summary>
    /// Tweens only the alpha to zero over 0.2 seconds, keeping RGB, then OnColorCompleted disables
    /// the image.
    /// </summary>
    public void HideText()
    {
        var hash = iTween.Hash();
        hash.Add("from", sprite.color);
        hash.Add("to", new Color(sprite.color.r, sprite.color.g, sprite.color.b, 0));
        hash.Add("time", 0.2f);
        hash.Add("onupdate", "OnColorUpdated");
        hash.Add("oncomplete", "OnColorCompleted");
        iTween.ValueTo(gameObject, hash);
    }

    void OnColorUpdated(Color color)
    {
        sprite.color = color;
    }

    void OnColorCompleted()
    {
        sprite.enabled = false;
    }
}
