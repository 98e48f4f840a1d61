/*
 * Stretches a rope sprite from this object toward a pin, with a shadow kept 0.09 below it and
 * matched in size. The first connection tweens the length with iTween and tells the pin when the
 * tween finishes. Later calls set the length directly, and Hide collapses it to zero.
 */
using System.Collections;
using GarnoNo;
using UnityEngine;

public class Rope : RGMonoBehaviour {
    float animatedHeight;
    Pin pinToConnect;

    [SerializeField]
    SpriteRenderer ropeShadow;

    public void CalculateForPin(Pin pinToConnect, bool isFirst) {
        this.pinToConnect = pinToConnect;

        Vector3 target = pinToConnect.transform.position;
        Vector3 pinToRope = base.transform.position - target;
        // Distance is measured in the XY plane only; z is ignored.
        float distance = Mathf.Sqrt(pinToRope.x * pinToRope.x + pinToRope.y * pinToRope.y);

        if (isFirst)
            AnimateToPin(distance);
        else
            UpdateHeight(distance);

        float angle = Helper.AngleBetweenVector2(base.transform.position, target);
        // The 90 degree offset turns the sprite so its height axis, the one UpdateHeight
        // stretches, lies along the computed angle.
        base.transform.rotation = Quaternion.Euler(0f, 0f, angle - 90f);
    }

    public void Hide() {
        this.AnimateToCar();
    }

    public void AnimateToPin(float height) {
        this.animatedHeight = height;
        // Stopping by name first lets a new connection replace a running tween instead of stacking
        // another.
        iTween.StopByName(base.gameObject, "RopeSizeAnimation");
        // Tweens from the current length to height over 0.08 seconds. onUpdate and oncomplete are
        // looked up by method name, so renaming UpdateHeight or OnPinAttached breaks the
        // animation.
        iTween.ValueTo(base.gameObject, new Hashtable {
            {
                "name",
                "RopeSizeAnimation"
            },
            {
                "from",
                this.spriteRenderer.size.y
            },
            {
                "to",
                height
            },
            {
                "time",
                0.08f
            },
            {
                "easetype",
                iTween.EaseType.easeOutSine
            },
            {
                "onUpdate",
                "UpdateHeight"
            },
            {
                "oncomplete",
                "OnPinAttached"
            }
        });
    }

    void Update() {
        ropeShadow.transform.position = transform.position + Vector3.down * 0.09f;
    }

    public void OnPinAttached() {
        this.pinToConnect.RopeConnected();
    }

    public void AnimateToCar() {
        // Stopping the tween also keeps OnPinAttached from firing after the rope is hidden.
        iTween.StopByName(base.gameObject, "RopeSizeAnimation");
        UpdateHeight(0f);
    }

    public void UpdateHeight(float height) {
        // SpriteRenderer.size changes the drawn size only in sliced or tiled draw mode.
        spriteRenderer.size = new Vector2(spriteRenderer.size.x, height);
        ropeShadow.size = spriteRenderer.size;
    }

    public void ChangeSortingLayer(string sortingLayer) {
        this.spriteRenderer.sortingLayerName = sortingLayer;
        this.ropeShadow.sortingLayerName = sortingLayer;
    }
}
