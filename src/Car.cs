using System.Collections.Generic;
using UnityEngine;
using GarnoNo;

/// <summary>
/// The player car. Once the run starts it drives along its up axis; while the screen is held it
/// ropes onto the active pin and circles it at the radius it had when attaching. On release it
/// drives on along the tangent and the drift is judged against the pin road's perfect band.
/// Movement is kinematic: the transform is moved each frame.
/// </summary>
public class Car : RGMonoBehaviour
{
    private enum TutorialStep { None, TapAndHold, Hold, Release }

    [Header("Parts")]
    [SerializeField]
    private Rope rope;

    [SerializeField]
    private SpriteRenderer bodyRenderer;

    /// <summary>
    /// Drawn over the body in fever mode, showing the same car tinted with the car trail colour.
    /// </summary>
    [SerializeField]
    private SpriteRenderer perfectBodyRenderer;

    [SerializeField]
    private TrailRenderer carTrail;

    /// <summary>
    /// Emit only while the car drifts around a pin.
    /// </summary>
    [SerializeField]
    private List<TrailRenderer> tireTrails;

    [Header("Driving")]
    [SerializeField]
    private float minSpeed = 8f;

    /// <summary>
    /// Reached as GameManager.GlobalDifficulty reaches 1.
    /// </summary>
    [SerializeField]
    private float maxSpeed = 12f;

    /// <summary>
    /// Speed factor over the level changer stretch, from its first piece to its mid piece.
    /// </summary>
    [SerializeField]
    private float transitionSpeedFactor = 1.5f;

    /// <summary>
    /// How fast, per second, the speed factor moves toward its target.
    /// </summary>
    [SerializeField]
    private float speedFactorChangeRate = 1f;

    /// <summary>
    /// Keeps the angular speed finite when the rope is thrown from right next to the pin.
    /// </summary>
    [SerializeField]
    private float minRopeRadius = 0.5f;

    [SerializeField]
    private string wallTag = "Wall";

    /// <summary>
    /// A new user sees the hints while InitialGameCount is below this.
    /// </summary>
    [Header("Tutorial")]
    [SerializeField]
    private int tutorialGameCount = 2;

    /// <summary>
    /// Hints stop once the run's score reaches this many turns.
    /// </summary>
    [SerializeField]
    private int tutorialTurnCount = 3;

    /// <summary>
    /// "Tap and hold" shows when the active pin is at most this far ahead along the car's heading.
    /// </summary>
    [SerializeField]
    private float tutorialHoldHintDistance = 2f;

    /// <summary>
    /// Player time multiplier while a hint waits for the user to hold or release.
    /// </summary>
    [Range(0.05f, 1f)]
    [SerializeField]
    private float tutorialSlowMotion = 0.35f;

    private bool isAttached;
    private Pin attachedPin;
    private RoadObject attachedRoad;
    private float ropeRadius;
    /// <summary>
    /// 1 circles the pin counter-clockwise, -1 clockwise.
    /// </summary>
    private float orbitDirection;
    private DriftingPoint driftingPoint;

    private bool isInTransition;
    private RoadObject transitionRoad;
    private float speedFactor = 1f;
    private float targetSpeedFactor = 1f;

    private Color carTrailColor = Color.white;
    private CarSetup selectedCar;

    private bool isTutorialActive;
    private TutorialStep tutorialStep;
    /// <summary>
    /// The pin last let go of; no "tap and hold" hint is shown for it again.
    /// </summary>
    private Pin releasedPin;

    public Color CurrentTrailColor { get; set; }

    public bool HasActiveRopeConnection
    {
        get { return isAttached; }
    }

    private float Speed
    {
        get
        {
            return Mathf.Lerp(minSpeed, maxSpeed, GameManager.Instance.GlobalDifficulty) * speedFactor;
        }
    }

    private void Start()
    {
        TimeManager.PlayerTimeMultiplier = 1f;
        speedFactor = targetSpeedFactor = 1f;

        // The transform is driven here; the body only serves the pin's joint and trigger contacts.
        if (rigidbody2d != null)
        {
            rigidbody2d.isKinematic = true;
        }

        SetTireTrailsEmitting(false);
        rope.Hide();
        if (perfectBodyRenderer != null)
        {
            perfectBodyRenderer.enabled = false;
        }

        GameManager.Instance.UpdateSelectedCar();

        isTutorialActive = GameManager.Instance.Tutorial != null
            && CarUserDataManager.Instance.IsNewUser
            && CarUserDataManager.Instance.InitialGameCount < tutorialGameCount;
        tutorialStep = TutorialStep.None;
    }

    private void OnDestroy()
    {
        // The multiplier is static, so a slowed hint must not outlive the scene.
        TimeManager.PlayerTimeMultiplier = 1f;
    }

    private void Update()
    {
        var gameManager = GameManager.Instance;
        if (gameManager == null || !gameManager.IsStarted || gameManager.IsFinished)
        {
            return;
        }

        float deltaTime = TimeManager.PlayerDeltaTime;

        speedFactor = Mathf.MoveTowards(speedFactor, targetSpeedFactor, speedFactorChangeRate * deltaTime);

        HandleRopeInput();

        if (isAttached)
        {
            Orbit(deltaTime);
        }
        else
        {
            DriveStraight(deltaTime);
        }

        UpdateTutorial();
    }

    private void HandleRopeInput()
    {
        bool isHolding = InputManager.ScreenTouching;

        if (isHolding && !isAttached)
        {
            var factory = MonoSingleton<RoadFactory>.Instance;
            Pin pin = factory.GetActivePin();
            if (pin != null)
            {
                Attach(pin, factory.GetActiveRoad());
            }
        }
        else if (!isHolding && isAttached)
        {
            Detach(true);
            MonoSingleton<RoadFactory>.Instance.UpdateActivePin();
        }
    }

    private void Attach(Pin pin, RoadObject road)
    {
        isAttached = true;
        attachedPin = pin;
        attachedRoad = road;

        Vector2 radial = transform.position - pin.transform.position;
        ropeRadius = Mathf.Max(radial.magnitude, minRopeRadius);

        // The pin on the left of the heading is circled counter-clockwise, on the right clockwise.
        Vector2 counterClockwiseTangent = new Vector2(-radial.y, radial.x);
        orbitDirection = Vector2.Dot(transform.up, counterClockwiseTangent) >= 0f ? 1f : -1f;

        pin.AttachToJoint(rigidbody2d);

        rope.CalculateForPin(pin, true);

        SoundManager.PlayTireScreech();

        UpdateTireTrailColors(CurrentTrailColor);
        SetTireTrailsEmitting(true);

        driftingPoint = MonoSingleton<ObjectPooler>.Instance.GetPooledObject<DriftingPoint>();
        if (driftingPoint != null)
        {
            driftingPoint.Step(transform.position);
        }
    }

    /// <summary>
    /// Judging is skipped when the run ends or the car is revived, since CompleteEndGame already
    /// fails the perfect streak.
    /// </summary>
    private void Detach(bool judge)
    {
        isAttached = false;

        if (attachedPin != null)
        {
            attachedPin.DetachFromJoint();
        }

        rope.Hide();
        SoundManager.StopTireScreech();
        SetTireTrailsEmitting(false);

        if (driftingPoint != null)
        {
            driftingPoint.EndDrifting();
            driftingPoint = null;
        }

        if (judge)
        {
            JudgeDrift();
        }

        releasedPin = attachedPin;
        attachedPin = null;
        attachedRoad = null;

        HideTutorial();
    }

    /// <summary>
    /// Perfect when the release lies inside the road's band around its pivot and close enough to
    /// its perfect point.
    /// </summary>
    private void JudgeDrift()
    {
        var gameManager = GameManager.Instance;
        bool isPerfect = false;

        if (attachedRoad != null && attachedRoad.GetPivotPoint() != null && attachedRoad.GetPerfectPoint() != null)
        {
            Vector2 position = transform.position;

            float pivotDistance = Vector2.Distance(position, attachedRoad.GetPivotPoint().position);
            bool isInBand = pivotDistance >= attachedRoad.GetInnerPerfectRadius()
                && pivotDistance <= attachedRoad.GetOuterPerfectRadius();

            float endDistance = Vector2.Distance(position, attachedRoad.GetPerfectPoint().position);
            bool isNearEnd = endDistance <= gameManager.GameSettings.PerfectEndPointDistance;

            isPerfect = isInBand && isNearEnd;
        }

        if (isPerfect)
        {
            gameManager.PerfectSuccess();
            SoundManager.PlaySound(AudioTypes.Perfect);
        }
        else
        {
            gameManager.PerfectFail();
        }
    }

    private void Orbit(float deltaTime)
    {
        Vector2 center = attachedPin.transform.position;
        Vector2 radial = (Vector2)transform.position - center;
        if (radial.sqrMagnitude < 0.0001f)
        {
            radial = -(Vector2)transform.right;
        }

        float step = orbitDirection * Speed * deltaTime / ropeRadius;
        float cos = Mathf.Cos(step);
        float sin = Mathf.Sin(step);
        radial = new Vector2(radial.x * cos - radial.y * sin, radial.x * sin + radial.y * cos).normalized * ropeRadius;

        Vector2 heading = new Vector2(-radial.y, radial.x) * orbitDirection;

        transform.position = new Vector3(center.x + radial.x, center.y + radial.y, transform.position.z);
        transform.rotation = Quaternion.Euler(0f, 0f, HeadingAngle(heading));

        rope.CalculateForPin(attachedPin, false);

        if (driftingPoint != null)
        {
            driftingPoint.Step(transform.position);
        }
    }

    private void DriveStraight(float deltaTime)
    {
        if (isInTransition && transitionRoad != null)
        {
            CorrectTowardRoad(deltaTime);
        }

        transform.position += transform.up * Speed * deltaTime;
    }

    /// <summary>
    /// Over the level changer stretch the car is eased onto the road's centre line and heading.
    /// </summary>
    private void CorrectTowardRoad(float deltaTime)
    {
        float correction = Mathf.Clamp01(GameManager.Instance.GameSettings.LevelUpTransitionCorrectionSpeed * deltaTime);
        Transform road = MonoSingleton<RoadFactory>.Instance.LastEnteredRoad.transform;

        float angle = Mathf.LerpAngle(HeadingAngle(transform.up), HeadingAngle(road.up), correction);
        transform.rotation = Quaternion.Euler(0f, 0f, angle);

        float sideOffset = Vector3.Dot(transform.position - road.position, road.right);
        transform.position -= road.right * sideOffset * correction;
    }

    /// <summary>
    /// Z rotation that points the car's up axis along the direction.
    /// </summary>
    private static float HeadingAngle(Vector2 direction)
    {
        return Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90f;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        var gameManager = GameManager.Instance;
        if (gameManager == null || !gameManager.IsStarted || gameManager.IsFinished)
        {
            return;
        }

        var pointCollider = other.GetComponent<PointCollider>();
        if (pointCollider != null)
        {
            PassPoint(pointCollider);
            return;
        }

        var ruby = other.GetComponent<RubyItem>();
        if (ruby != null)
        {
            CollectRuby(ruby);
            return;
        }

        if (other.CompareTag(wallTag))
        {
            HitWall(other);
        }
    }

    /// <summary>
    /// The score follows the turn's shown index, so crossing an old turn again (back turns pass over
    /// earlier road) adds nothing.
    /// </summary>
    private void PassPoint(PointCollider point)
    {
        if (point.PointIndex != null)
        {
            int index = point.PointIndex.Index;
            if (index > GameManager.Instance.Score)
            {
                GameManager.Instance.Score = index;
                point.PointIndex.LightText();
            }
        }

        if (point.IsSortChanger)
        {
            var road = point.GetComponentInParent<RoadObject>();
            if (road != null)
            {
                ChangeSortingLayer(road.GetSortingLayerName());
            }
        }
    }

    private void CollectRuby(RubyItem ruby)
    {
        if (ruby.IsCollected)
        {
            return;
        }

        ruby.Collect();
        GameManager.Instance.IncreaseCurrency();
        SoundManager.PlaySound(AudioTypes.GetItem);
    }

    /// <summary>
    /// Walls of a road the car has already left ("DeactiveRoad") are passed over.
    /// </summary>
    private void HitWall(Collider2D wall)
    {
        var road = wall.GetComponentInParent<RoadObject>();
        if (road != null && road.gameObject.layer == LayerMask.NameToLayer("DeactiveRoad"))
        {
            return;
        }

        Crash();
    }

    private void Crash()
    {
        if (isAttached)
        {
            Detach(false);
        }

        HideTutorial();

        var gameManager = GameManager.Instance;
        gameManager.CompleteEndGame(MonoSingleton<RGUserDataManager>.Instance.AddNewScore(gameManager.Score));

        SoundManager.PlaySound(AudioTypes.Explosion);
    }

    public void ReviveCar()
    {
        if (isAttached)
        {
            Detach(false);
        }

        HideTutorial();

        RoadObject road = MonoSingleton<RoadFactory>.Instance.GetNextStraightRoad();
        if (road != null)
        {
            transform.rotation = road.transform.rotation;
            // At the straight's start the car meets its enter trigger, so the pin moves on from the crashed turn.
            transform.position = road.transform.position;
            ChangeSortingLayer(road.GetSortingLayerName());
        }

        speedFactor = targetSpeedFactor = isInTransition ? transitionSpeedFactor : 1f;

        ClearTrails();
    }

    /// <summary>
    /// Called by the road factory whenever its active pin moves on.
    /// </summary>
    public void PinChanged()
    {
        if (!isAttached)
        {
            releasedPin = null;
            if (tutorialStep == TutorialStep.TapAndHold)
            {
                HideTutorial();
            }
        }
    }

    public void TransitionStart(RoadObject road)
    {
        isInTransition = true;
        transitionRoad = road;
        targetSpeedFactor = transitionSpeedFactor;
    }

    public void TransitionMid()
    {
        targetSpeedFactor = 1f;
    }

    public void TransitionEnd()
    {
        isInTransition = false;
        transitionRoad = null;
        targetSpeedFactor = 1f;
    }

    public void ChangeSelectedCar(CarSetup carSetup)
    {
        if (carSetup == null)
        {
            return;
        }

        selectedCar = carSetup;
        bodyRenderer.sprite = carSetup.Image;
        if (perfectBodyRenderer != null)
        {
            perfectBodyRenderer.sprite = carSetup.Image;
        }
    }

    public void SetPerfectCar()
    {
        if (perfectBodyRenderer != null)
        {
            if (selectedCar != null)
            {
                perfectBodyRenderer.sprite = selectedCar.Image;
            }
            perfectBodyRenderer.color = carTrailColor;
            perfectBodyRenderer.enabled = true;
        }
    }

    public void SetNormalCar()
    {
        if (perfectBodyRenderer != null)
        {
            perfectBodyRenderer.enabled = false;
        }
    }

    public void UpdateCarTrailColor(Color color)
    {
        carTrailColor = color;

        if (carTrail != null)
        {
            carTrail.startColor = color;
            carTrail.endColor = color.ChangeAlpha(0f);
        }

        if (perfectBodyRenderer != null)
        {
            perfectBodyRenderer.color = color;
        }
    }

    public void UpdateTireTrailColors(Color color)
    {
        if (tireTrails == null)
        {
            return;
        }

        foreach (var trail in tireTrails)
        {
            trail.startColor = color;
            trail.endColor = color.ChangeAlpha(0f);
        }
    }

    /// <summary>
    /// The length is the trail's lifetime in seconds.
    /// </summary>
    public void UpdateCarTrailLength(float length)
    {
        if (carTrail != null)
        {
            carTrail.time = length;
        }
    }

    private void SetTireTrailsEmitting(bool isEmitting)
    {
        if (tireTrails == null)
        {
            return;
        }

        foreach (var trail in tireTrails)
        {
            trail.emitting = isEmitting;
        }
    }

    private void ClearTrails()
    {
        if (carTrail != null)
        {
            carTrail.Clear();
        }

        if (tireTrails != null)
        {
            foreach (var trail in tireTrails)
            {
                trail.Clear();
            }
        }
    }

    private void ChangeSortingLayer(string sortingLayer)
    {
        bodyRenderer.sortingLayerName = sortingLayer;

        if (perfectBodyRenderer != null)
        {
            perfectBodyRenderer.sortingLayerName = sortingLayer;
        }

        if (carTrail != null)
        {
            carTrail.sortingLayerName = sortingLayer;
        }

        if (tireTrails != null)
        {
            foreach (var trail in tireTrails)
            {
                trail.sortingLayerName = sortingLayer;
            }
        }

        rope.ChangeSortingLayer(sortingLayer);
    }

    /// <summary>
    /// For a new user, each pin gets "tap and hold" as it comes up, "hold" while the rope is on and
    /// "release" once the car reaches the road's perfect point; time slows while a hint waits.
    /// </summary>
    private void UpdateTutorial()
    {
        if (!isTutorialActive)
        {
            return;
        }

        var gameManager = GameManager.Instance;
        if (gameManager.Score >= tutorialTurnCount)
        {
            HideTutorial();
            isTutorialActive = false;
            return;
        }

        var tutorial = gameManager.Tutorial;

        if (isAttached)
        {
            if (tutorialStep == TutorialStep.None || tutorialStep == TutorialStep.TapAndHold)
            {
                tutorial.ShowHold();
                tutorialStep = TutorialStep.Hold;
                SetTutorialSlowMotion(false);
            }
            else if (tutorialStep == TutorialStep.Hold && IsAtPerfectPoint())
            {
                tutorial.ShowRelease();
                tutorialStep = TutorialStep.Release;
                SetTutorialSlowMotion(true);
            }
        }
        else if (tutorialStep == TutorialStep.None)
        {
            Pin pin = MonoSingleton<RoadFactory>.Instance.GetActivePin();
            if (pin != null && pin != releasedPin)
            {
                float distanceAhead = Vector2.Dot(transform.up, pin.transform.position - transform.position);
                if (distanceAhead <= tutorialHoldHintDistance)
                {
                    tutorial.ShowTapAndHold();
                    tutorialStep = TutorialStep.TapAndHold;
                    SetTutorialSlowMotion(true);
                }
            }
        }
    }

    private bool IsAtPerfectPoint()
    {
        if (attachedRoad == null || attachedRoad.GetPerfectPoint() == null)
        {
            return false;
        }

        float endDistance = Vector2.Distance(transform.position, attachedRoad.GetPerfectPoint().position);
        return endDistance <= GameManager.Instance.GameSettings.PerfectEndPointDistance;
    }

    private void HideTutorial()
    {
        if (tutorialStep != TutorialStep.None)
        {
            var tutorial = GameManager.Instance.Tutorial;
            if (tutorial != null)
            {
                tutorial.Hide();
            }
            tutorialStep = TutorialStep.None;
        }

        SetTutorialSlowMotion(false);
    }

    private void SetTutorialSlowMotion(bool isSlow)
    {
        TimeManager.PlayerTimeMultiplier = isSlow ? tutorialSlowMotion : 1f;
    }
}
