/*
 * Zooms the assigned camera by tweening its orthographic size with iTween. It zooms out to 10.5
 * over one second when a transition starts, back to 8.5 when it ends, and to any size over two
 * seconds on request. Every tween feeds its values through OnCameraSizeUpdate. Each entry point
 * does nothing without a camera.
 */
using GarnoNo;
using UnityEngine;

public class LevelChangerUIHandler : RGMonoBehaviour
{
    [SerializeField]
    private Camera currentCamera;

    public void TransitionStart()
    {
        if (currentCamera == null)
        {
            return;
        }

        // Stopping first cancels a zoom still in progress, so the new tween starts from whatever
        // size the camera has reached instead of two tweens fighting.
        iTween.Stop(gameObject);
        iTween.ValueTo(gameObject,
            iTween.Hash("from", currentCamera.orthographicSize,
                "to", 10.5f,
                "time", 1f,
                "easetype", iTween.EaseType.easeOutSine, "onUpdate", nameof(OnCameraSizeUpdate)));

        // The throw comment is sent only when that singleton exists; the fever update below runs
        // either way.
        if (MonoSingleton<ThrowCommentHandler>.Instance)
        {
            MonoSingleton<ThrowCommentHandler>.Instance.CommentThrow(ThrowComment.Perfect, string.Empty);
        }

        MonoSingleton<GameManager>.Instance.UpdateFeverValues();
    }

    public void TransitionEnd()
    {
        if (currentCamera == null)
        {
            return;
        }

        iTween.Stop(gameObject);
        iTween.ValueTo(gameObject,
            iTween.Hash("from", currentCamera.orthographicSize,
                "to", 8.5f,
                "time", 1f,
                "easetype", iTween.EaseType.easeInSine, "onUpdate", nameof(OnCameraSizeUpdate)));
    }

    public void AnimateToZoom(float size)
    {
        if (currentCamera == null)
        {
            return;
        }

        iTween.Stop(gameObject);
        iTween.ValueTo(gameObject,
            iTween.Hash("from", currentCamera.orthographicSize,
                "to", size,
                "time", 2f,
                "easetype", iTween.EaseType.easeOutSine, "onUpdate", nameof(OnCameraSizeUpdate)));
    }

    /// <summary>
    /// iTween calls this by name with each interpolated size; the null check covers a camera that
    /// has gone missing mid-tween.
    /// </summary>
    private void OnCameraSizeUpdate(float size)
    {
        if (currentCamera == null)
        {
            return;
        }

        currentCamera.orthographicSize = size;
    }
}
