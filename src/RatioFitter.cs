/*
 * Fits the attached camera to a 0.5625 (9:16) portrait target aspect when the component starts, in
 * edit mode as well as play mode. Method picks between widening the orthographic size so the
 * target width fits and letterboxing the view through the camera's viewport rect.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RatioFitter : MonoBehaviour
{
    public enum AdjustMethod
    {
        Rect,
        Scale
    }

    public AdjustMethod Method;

    void Start()
    {
        AdjustCamera();
    }

    void AdjustCamera()
    {
        switch (Method)
        {
            case AdjustMethod.Rect:
                AdjustCameraRect();
                break;
            case AdjustMethod.Scale:
                AdjustCameraSize();
                break;
        }
    }

    void AdjustCameraSize()
    {
        // Target
        float _targetAspect = 0.5625f;
        // Orthographic size used when the screen is at least as wide as the target.
        float _targetSize = 5.12f;

        // Device
        float _deviceAspect = (float)Screen.width / (float)Screen.height;

        // Calculations
        float _cameraSize = (_targetAspect * _targetSize) / _deviceAspect;
        // Example: a 1080x2340 screen (aspect about 0.4615) gives 0.5625 * 5.12 / 0.4615, about
        // 6.24, enlarging the view so the target width still fits. On wider screens the size stays
        // at 5.12.
        if (_targetAspect < _deviceAspect)
            _cameraSize = _targetSize;

        Camera _camera = GetComponent<Camera>();
        _camera.orthographicSize = _cameraSize;

    }

    void AdjustCameraRect()
    {
        float _targetAspect = 0.5625f;
        float _deviceAspect = (float)Screen.width / (float)Screen.height;

        Camera _camera = GetComponent<Camera>();
        _camera.rect = new Rect(0, 0, 1.0f, 1.0f);

        // Screens wider than the target keep the full viewport. Example: aspect 0.4615 gives a
        // scale of about 0.82, so the view uses height 0.82, centred with y about 0.09.
        if (_deviceAspect > _targetAspect)
            return;

        float _scale = _deviceAspect / _targetAspect;
        if (_scale < 1.0f)
        {
            Rect _rect = _camera.rect;
            _rect.width = 1.0f;
            _rect.height = _scale;
            _rect.x = 0;
            _rect.y = (1.0f - _scale) / 2.0f;

            _camera.rect = _rect;
        }
        else
        {
            float _factor = 1.0f / _scale;

            Rect _rect = _camera.rect;
            _rect.width = _factor;
            _rect.height = 1.0f;
            _rect.x = (1.0f - _factor) / 2.0f;
            _rect.y = 0;

            _camera.rect = _rect;
        }
    }
}
