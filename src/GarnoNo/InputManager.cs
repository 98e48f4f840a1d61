/*
 * A singleton component that polls the input axes and screen touches each frame, or the mouse when
 * not on Android. It stores the results in public reading fields, and static properties expose
 * them through Instance so other code needs no reference. Update runs the axis pass before the
 * touch pass. The on-screen joystick can replace axis values, and TouchOverride lets other code
 * claim touch positions so they are ignored. Touch flags are reset at the start of every touch
 * pass, so they describe only the current frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GarnoNo
{
    public class InputManager : MonoSingleton<InputManager>
    {
        #region Variables

        #region Input Value Readings

        /// <summary>
        /// The joystick's output replaces the Input axes only when this is true and the joystick is
        /// assigned and either active or still smoothing.
        /// </summary>
        [Header("Input Toggles")] public bool IsScreenJoystickActive;

        public OnScreenJoystick OnScreenJoystick;

        [Header("Input Values")] public float HorizontalReading;

        public float VerticalReading;

        [Space(5)] public float HorizontalRawReading;

        public float VerticalRawReading;

        [Header("Touch Area Values")] public bool LeftSideTouchingReading;

        public bool RightSideTouchingReading;

        public bool LeftSideTouchDownReading;

        public bool RightSideTouchDownReading;

        public Vector2 DragDeltaReading;

        /// <summary>
        /// Pixel coordinates of the first touch; they stay at zero when there is no usable touch
        /// this frame.
        /// </summary>
        public Vector2 TouchPosReading;

        #endregion

        #region Axis Toggles

        /// <summary>
        /// When an axis is disabled its readings are not updated, so they keep their last values
        /// rather than dropping to zero.
        /// </summary>
        [Header("Axis Toggles")] public bool IsHorizontalActive = true;

        public bool IsVerticalActive = true;


        #endregion

        #endregion

        #region Properties

        public static float Horizontal
        {
            get { return Instance.HorizontalReading; }
        }

        public static float Vertical
        {
            get { return Instance.VerticalReading; }
        }

        public static float HorizontalRaw
        {
            get { return Instance.HorizontalRawReading; }
        }

        public static float VerticalRaw
        {
            get { return Instance.VerticalRawReading; }
        }

        public static bool LeftSideTouching
        {
            get { return Instance.LeftSideTouchingReading; }
        }

        public static bool RightSideTouching
        {
            get { return Instance.RightSideTouchingReading; }
        }

        public static bool LeftSideTouchDown
        {
            get { return Instance.LeftSideTouchDownReading; }
        }

        public static bool RightSideTouchDown
        {
            get { return Instance.RightSideTouchDownReading; }
        }

        public static bool ScreenTouchDown
        {
            get { return LeftSideTouchDown || RightSideTouchDown; }
        }

        public static bool ScreenTouching
        {
            get { return LeftSideTouching || RightSideTouching; }
        }


        public static Vector2 DragDelta
        {
            get { return Instance.DragDeltaReading; }
        }


        public static Vector2 TouchPos
        {
            get { return Instance.TouchPosReading; }
        }

        public static Vector2 TouchPosRate
        {
            // Normalizes the position to 0..1 of the screen: (540, 960) on a 1080x1920 screen
            // gives (0.5, 0.5).
            get
            {
                var posRate = TouchPos;
                posRate.x /= Screen.width;
                posRate.y /= Screen.height;
                return posRate;
            }
        }

        #endregion

        private Vector2 previousMousePos;

        private bool IsScreenJoystickAvailable
        {
            get { return OnScreenJoystick != null && (OnScreenJoystick.IsJoystickActive || OnScreenJoystick.IsSmoothing); }
        }

        #region Touch Override

        /// <summary>
        /// Return true for a screen position that should not count as a touch. Such touches are
        /// skipped for side detection, and when the first touch is claimed, drag delta and position
        /// stay zero.
        /// </summary>
        public delegate bool TouchOverrideCheck(Vector2 touchPos);
        public TouchOverrideCheck TouchOverride;

        #endregion

        #region MonoBehavior Callbacks

        protected void Awake()
        {
        }

        private void Start()
        {
            LeftSideTouchingReading = LeftSideTouchDownReading =
                RightSideTouchingReading = RightSideTouchDownReading = LeftSideTouchDownReading = false;

            // The coroutine clears the touch-down flags once more at the end of the first frame.
            StartCoroutine(InputReset());
        }

        IEnumerator InputReset()
        {
            yield return new WaitForEndOfFrame();

            LeftSideTouchDownReading = RightSideTouchDownReading = LeftSideTouchDownReading = false;
        }

        private void Update()
        {
            // Axis handling runs before touch handling, and the two passes write separate fields.
            HandleHorizontalVerticalInput();
            HandleRightLeftSideTouch();
        }

        #endregion

        private void HandleHorizontalVerticalInput()
        {
            if (IsHorizontalActive)
            {
                HorizontalReading = Input.GetAxis("Horizontal");
                HorizontalRawReading = Input.GetAxisRaw("Horizontal");

                if (IsScreenJoystickActive && IsScreenJoystickAvailable)
                {
                    HorizontalReading = OnScreenJoystick.Horizontal;
                    HorizontalRawReading = OnScreenJoystick.HorizontalRaw;
                }
            }

            if (IsVerticalActive)
            {
                VerticalReading = Input.GetAxis("Vertical");
                VerticalRawReading = Input.GetAxisRaw("Vertical");

                if (IsScreenJoystickActive && IsScreenJoystickAvailable)
                {
                    VerticalReading = OnScreenJoystick.Vertical;
                    VerticalRawReading = OnScreenJoystick.VerticalRaw;
                }
            }
        }

        private void HandleRightLeftSideTouch()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                // Every flag, the drag delta and the position are cleared first, so a frame with
                // no touches reports nothing.
                LeftSideTouchDownReading = false;

                LeftSideTouchingReading = RightSideTouchingReading = LeftSideTouchDownReading = RightSideTouchDownReading =
                    false;

                DragDeltaReading = Vector2.zero;
                TouchPosReading = Vector2.zero;
                if (Input.touchCount > 0)
                {
                    // A ratio above 0.5 means the right half: x 700 on a 1080-wide screen gives
                    // about 0.65, which is the right side.
                    int screenWidth = Screen.width;
                    foreach (Touch touch in Input.touches)
                    {
                        if (TouchOverride != null && TouchOverride(touch.position))
                            continue;

                        // Touches over UI elements of the current EventSystem are ignored, so
                        // tapping a button does not register as a side touch.
                        if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(touch.fingerId))
                        {
                            float posRate = touch.position.x / screenWidth;
                            if (posRate > 0.5f) // Right Side
                            {
                                RightSideTouchingReading = true;
                                // This is plain assignment, so with several touches on one side
                                // the last one processed decides the down flag. The flag is true
                                // only in the Began phase.
                                RightSideTouchDownReading = (touch.phase == TouchPhase.Began);
                                continue;
                            }
                            else // Left Side
                            {
                                LeftSideTouchingReading = true;
                                LeftSideTouchDownReading = (touch.phase == TouchPhase.Began);
                            }
                        }
                    }

                    // Assume that only left human finger is there to check drag delta
                    Touch screenTouch = Input.touches[0];

                    if (TouchOverride != null && TouchOverride(screenTouch.position))
                        return;

                    if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(screenTouch.fingerId))
                    {
                        // deltaPosition is the movement of touches[0] in pixels since the previous
                        // frame.
                        DragDeltaReading = screenTouch.deltaPosition;
                        TouchPosReading = screenTouch.position;
                    }
                }
            }
            else
            {
                LeftSideTouchDownReading = false;

                LeftSideTouchingReading = RightSideTouchingReading = LeftSideTouchDownReading = RightSideTouchDownReading =
                    false;

                DragDeltaReading = Vector2.zero;
                TouchPosReading = Vector2.zero;

                var screenWidth = Screen.width;

                // Off Android the mouse stands in for a touch. Holding button 0 sets both the
                // touching and down flags on every frame it is held, not only the first. Drag
                // delta and position stay zero on this path.
                if (Input.GetMouseButton(0))
                {
                    // Uses the same half-screen split as touches: x 300 in a 1080-wide window is
                    // about 0.28, which is the left side.
                    var posRate = Input.mousePosition.x / screenWidth;
                    if (posRate > 0.5f) // Right Side
                    {
                        RightSideTouchingReading = true;
                        RightSideTouchDownReading = true;
                    }
                    else // Left Side
                    {
                        LeftSideTouchingReading = true;
                        LeftSideTouchDownReading = true;
                    }
                }
            }
        }
    }
}
