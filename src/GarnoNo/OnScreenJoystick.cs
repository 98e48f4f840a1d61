/*
 * Floating on-screen joystick read from mouse button 0. A press moves the base to the pointer and
 * makes that point the center. While the button is held, each frame turns the pointer's offset
 * from that center into Horizontal/Vertical values of length at most 1, and drags the base along
 * when the pointer strays far enough. On release the raw values drop to zero at once while
 * Horizontal/Vertical ease back to zero. Update skips all of this while IsJoystickEnabled is
 * false.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace GarnoNo
{
public class OnScreenJoystick : MonoBehaviour {

    public bool IsJoystickEnabled = true;
    public Image JoystickHead;
    private RectTransform _rt;
    private RectTransform rt { get { if (_rt == null) { _rt = GetComponent<RectTransform>(); } return _rt; } }

    public Vector2 StartPosition;
    public float MovementRange = 50;
    [Range(1.0f, 5.0f)]
    public float JoystickFollowRate = 1.5f;
    public bool IsJoystickActive;

    public Vector2 LastReading = Vector2.zero;
    public bool IsSmoothing;
    public float SmoothingSpeed = 1;

    public float HorizontalRaw;
    public float VerticalRaw;

    public float Horizontal;
    public float Vertical;

    void Start () {
		
	}

    void Update()
    {
        if (IsJoystickEnabled)
        {
            ProcessJoystick();
        }
    }

    void ProcessJoystick()
    {
        if (Input.GetMouseButtonDown(0))
        {
            IsJoystickActive = true;
            HandleInput();
        }
        // Release: the last raw reading seeds the smoothing and the raw axes are zeroed, so raw
        // input stops at once while the smoothed axes decay.
        if (!Input.GetMouseButton(0) && IsJoystickActive)
        {
            IsJoystickActive = false;
            IsSmoothing = true;

            LastReading = new Vector2(HorizontalRaw, VerticalRaw);
            VerticalRaw = HorizontalRaw = 0;
        }

        if (IsJoystickActive)
        {
            HandleJoystickHead();
        }
        else
        {
            HandleSmoothing();
        }

        var baseImage = GetComponent<Image>();
        JoystickHead.enabled = IsJoystickActive;
        baseImage.enabled = IsJoystickActive;
    }

    void HandleSmoothing()
    {
        if (IsSmoothing)
        {
            // Each frame closes the fraction PlayerDeltaTime*SmoothingSpeed of the gap to zero;
            // once both axes are below 0.01 the reading snaps to zero and smoothing stops.
            LastReading = Vector2.Lerp(LastReading, Vector2.zero, TimeManager.PlayerDeltaTime * SmoothingSpeed);
            if (Mathf.Abs(LastReading.x) < 0.01f && Mathf.Abs(LastReading.y) < 0.01f)
            { 
                IsSmoothing = false;
                LastReading = Vector2.zero;
            }

            Horizontal = LastReading.x;
            Vertical = LastReading.y;
        }
    }

    void HandleJoystickHead()
    {
        float squaredMovementRange = MovementRange * MovementRange;

        Vector2 currentPosition = Input.mousePosition.xy();//Make Vector2
        Vector2 directionVector = currentPosition - StartPosition;
        Vector2 direction = directionVector.normalized;

        if (directionVector.sqrMagnitude > squaredMovementRange)
        {
            // E.g. MovementRange 50 and JoystickFollowRate 1.5 give a threshold of 75; a pointer
            // 100 away moves the base 25 toward it, leaving the pointer 75 from the new center.
            if (directionVector.sqrMagnitude > squaredMovementRange * JoystickFollowRate * JoystickFollowRate)
            {
                //if the head went outside the abalibility zone, drag the abilit zone
                Vector2 remaining_caught = direction * (directionVector.magnitude - MovementRange * JoystickFollowRate);
                rt.position += remaining_caught.xy0();
                StartPosition = rt.position;
            }

            directionVector = direction * MovementRange;
        }
        else
        {
            // Inside the range the length scales linearly: a pointer 25 away with range 50 gives
            // 0.5.
            direction *= directionVector.magnitude / MovementRange;
        }

        Horizontal = direction.x;
        HorizontalRaw = Horizontal;
        Vertical = direction.y;
        VerticalRaw = Vertical;

        //to visualize how it moves, only for debugging
        JoystickHead.transform.localPosition = directionVector;
    }

    void HandleInput()
    {
        Vector3 pointerPosition = Input.mousePosition;

        //for debug
        JoystickHead.transform.position = pointerPosition;

        rt.position = pointerPosition;
        StartPosition = pointerPosition;
    }
}
}
