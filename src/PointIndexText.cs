using DG.Tweening;
using GarnoNo;
using TMPro;
using UnityEngine;

/// <summary>
/// Draws a point's number as world-space text. Setting Index rewrites the text. LightText makes the
/// label fully opaque and plays a short pulse, and ChangeSortingLayer moves the text onto another
/// sorting layer.
/// </summary>
public class PointIndexText : RGMonoBehaviour
{
    [SerializeField]
    private TextMeshPro text;

    private float initialAlpha;
    private int index;
    public int Index
    {
        get
        {
            return index;
        }

        set
        {
            index = value;
            text.text = index.ToString();
        }
    }


    private void Awake()
    {
        initialAlpha = text.color.a;
    }

    public void Reset()
    {
        iTween.Stop(gameObject);
    }

    public void SetColor(Color color)
    {
        text.color = color;
    }

    public void LightText()
    {
        // Any running tween is stopped first, so the scale captured next is where the pulse
        // returns to.
        iTween.Stop(gameObject);

        text.color = text.color.ChangeAlpha(1f);

        var currentScale = transform.localScale;
        // The scale jumps up by 25% and then eases back to the captured scale over 0.25s.
        transform.localScale *= 1.25f;

        iTween.ScaleTo(gameObject, new System.Collections.Hashtable
        {
            {"x",currentScale.x },
            {"y",currentScale.y },
            {"time",0.25f},
            {"easetype",iTween.EaseType.easeInSine}
        });
    }

    public void ChangeSortingLayer(string sortingLayer)
    {
        // The layer is set on the text's renderer by name.
        text.renderer.sortingLayerName = sortingLayer;

    }



}
