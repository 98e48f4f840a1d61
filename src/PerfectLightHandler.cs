/*
 * Fades this object's image to yellow with Light and back to the colour it had at Start with Dim.
 * Each fade lasts 0.5s and runs through OnColorUpdate.
 */
using GarnoNo;
using UnityEngine;
using UnityEngine.UI;

public class PerfectLightHandler : RGMonoBehaviour
{
    Color initialColor;

    private void Start()
    {
        initialColor = image.color;
    }

    public void Light()
    {
        // The fade starts from the current colour, so a Dim that interrupts a Light continues from
        // wherever the colour has reached.
        iTween.ValueTo(gameObject, iTween.Hash("from", image.color, "to", Color.yellow, "time", 0.5f, "easetype", iTween.EaseType.easeOutCirc, "onupdate", nameof(OnColorUpdate)));
         
    }

    public void Dim()
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", image.color, "to", initialColor, "time", 0.5f, "easetype", iTween.EaseType.easeOutCirc, "onupdate", nameof(OnColorUpdate)));
    }

    void OnColorUpdate(Color col)
    {
        image.color = col;
    }
}
