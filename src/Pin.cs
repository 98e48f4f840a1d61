/*
 * Controls a pin's highlight and its hinge link to a car body. Enable tints the sprite white and
 * Disable dims it, in 0.12s tweens. RopeConnected plays a scale bounce. AttachToJoint and
 * DetachFromJoint set or clear the hinge's connected body.
 */
using UnityEngine;
using DG.Tweening;
using GarnoNo;

public class Pin : RGMonoBehaviour
{
    [SerializeField]
    private HingeJoint2D pinJoint;

    void Start()
    {
        Disable();
    }

    public void Enable()
    {
        ChangeColor(Color.white, iTween.EaseType.easeInSine);
    }

    public void Disable()
    {
        // Disable keeps the hue but sets saturation to 0.2 and value to 0.5, giving a greyed
        // version of the current colour.
        var colHSV = new ColorHSV(spriteRenderer.color);
        colHSV.v = 0.5f;
        colHSV.s = 0.2f;
        ChangeColor(colHSV, iTween.EaseType.easeOutSine);
    }

    void ChangeColor(Color color, iTween.EaseType easeType=iTween.EaseType.easeInSine)
    {
        // The tween is named, so any running highlight tween is stopped first and two colour
        // tweens never fight.
        iTween.StopByName(gameObject, "PinHighlightAnim");

        iTween.ValueTo(gameObject, new System.Collections.Hashtable
        {
            { "name", "PinHighlightAnim" },
            { "from", spriteRenderer.color },
            { "to", color },
            { "time", 0.12f },
            { "easetype", easeType },
            { "onUpdate",nameof (UpdateColor) }

        });
    }

    void UpdateColor(Color newColor)
    {
        spriteRenderer.color = newColor;
    }

    public void RopeConnected()
    {
        iTween.StopByName(gameObject, "PinConnectionAnimation");
        // The scale jumps to 1.2 and then settles back to 1 with an elastic ease.
        gameObject.transform.localScale = Vector3.one * 1.2f;

        iTween.ScaleTo(gameObject, new System.Collections.Hashtable
        {
            {"name","PinConnectionAnimation" },
            {"x",1f },
            {"y",1f },
            {"time",1f },
            {"easetype",iTween.EaseType.easeOutElastic }
        });
    }


    public void AttachToJoint(Rigidbody2D carBody)
    {
        pinJoint.connectedBody = carBody;
    }

    public void DetachFromJoint()
    {
        // With no connected body, a HingeJoint2D anchors to a fixed point in the world.
        pinJoint.connectedBody = null;
    }

}
