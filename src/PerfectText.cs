/*
 * Shows a "Perfect xN" label, where N is one more than the current perfect streak. The label
 * scales from zero up to ScaleSize in 0.25s. When the scale finishes, it fades out over 0.75s.
 */
using GarnoNo;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PerfectText : RGMonoBehaviour {

    private TextMeshProUGUI _text;
    private TextMeshProUGUI text {
        get {
            // The text component is looked up once on first use and then cached.
            return _text ?? (_text = GetComponent<TextMeshProUGUI>());
        }
    }
    public float ScaleSize = 1f;

    public void ShowRoutine()
    {
        
        text.text = $"Perfect <size=80%>x<size=100%>{GameManager.Instance.PerfectStreak + 1}";

        iTween.Stop(gameObject);
        transform.localScale = Vector3.zero;
        // Passing 0 gives full alpha, so a label faded out by a previous showing becomes visible
        // again.
        OnFadeUpdate(0);

        iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one * ScaleSize, "time", 0.25f, "easetype", iTween.EaseType.easeOutBack, "oncomplete", nameof(OnScaleComplete)));
    }

    void OnScaleComplete()
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.75f, "easetype", iTween.EaseType.easeInCirc, "onupdate", nameof(OnFadeUpdate)));
    }

    void OnFadeUpdate(float val)
    {
        // The tween value runs from 0 to 1, and InverseLerp(1, 0, val) turns that into alpha from
        // 1 down to 0.
        var alpha = Mathf.InverseLerp(1f, 0f, val);
        text.color = text.color.ChangeAlpha(alpha);
    }
    
}
