using UnityEngine;

/// <summary>
/// Sits on the camera and sets its clear colour, either at once or blended over changeTime.
/// </summary>
public class BackgroundHandler : MonoBehaviour
{
    [SerializeField]
    private float changeTime = 1f;

    [SerializeField]
    private iTween.EaseType easeType = iTween.EaseType.easeInOutSine;

    private Camera cam;

    private Camera Cam
    {
        get { return cam != null ? cam : (cam = GetComponent<Camera>()); }
    }

    public void ChangeBackgroundColor(Color color, bool animated)
    {
        // A new colour replaces any blend still running, so the last request always wins.
        iTween.StopByName(gameObject, "BackgroundColor");

        if (!animated || changeTime <= 0f)
        {
            Cam.backgroundColor = color;
            return;
        }

        iTween.ValueTo(gameObject, iTween.Hash(
            "name", "BackgroundColor",
            "from", Cam.backgroundColor,
            "to", color,
            "time", changeTime,
            "easetype", easeType,
            "onupdate", "OnBackgroundColorUpdate"));
    }

    void OnBackgroundColorUpdate(Color color)
    {
        Cam.backgroundColor = color;
    }
}
