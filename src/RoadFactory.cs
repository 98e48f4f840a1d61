/*
 * Builds and recycles an endless chain of pooled road pieces, each placed at the end point of the
 * one before. Start lays out an opening and fills the chain to poolCount. After that, each time
 * the car enters a piece near the end of the list, CarEntered returns the oldest piece to the pool
 * and PickARandomRoad adds a new one. PickARandomRoad picks a type from heading counters that
 * IncreaseAddedCount keeps in 0 to 2. SpawnWithType numbers turns as points and, once the point
 * count passes the next level's threshold, inserts a run of straight transition pieces whose flags
 * CarEntered later turns into car, UI and background changes.
 */
using DG.Tweening;
using UnityEngine;
using GarnoNo;
using System.Linq;
using System.Collections.Generic;

public class RoadFactory : MonoSingleton<RoadFactory>
{
    [SerializeField]
    private LevelChangerUIHandler levelUIHandler;

    [SerializeField]
    SpeedParticle speedParticle;

    [SerializeField]
    BackgroundHandler camBackground;

    [SerializeField]
    ReorderableListLevel roadLevels;

    [SerializeField]
    Transform roadsParent;

    /// <summary>
    /// Number of pieces Start builds; recycling swaps one old piece for one new, so the chain stays
    /// near this length.
    /// </summary>
    [SerializeField]
    int poolCount;

    [SerializeField]
    HighScoreLine highScoreLine;

    [SerializeField]
    Car currentCar;

    /// <summary>
    /// Pieces in spawn order, oldest at index 0; list indices drive recycling, the pin lookup and
    /// the straight-road search.
    /// </summary>
    List<RoadObject> activeRoads;

    /// <summary>
    /// End point of the newest piece; SetupRoad places the next piece at its position and rotation,
    /// and null means nothing has been placed yet.
    /// </summary>
    Transform lastRoad;

    /// <summary>
    /// Piece whose pin is currently enabled; UpdateActivePin compares its list index with the
    /// entered piece's index to decide when to move on.
    /// </summary>
    RoadObject lastActivePinRoad;

    /// <summary>
    /// Length of a transition run; SpawnWithType derives the flag positions from it: begin at 1,
    /// mid at this value minus 3, end at this value.
    /// </summary>
    public int transitionRoadCount = 10;

    public RoadObject LastEnteredRoad { get; private set; }

    public int SpawnedRoadCount { get; set; }

    public int PointCount { get; set; }

    /// <summary>
    /// Level whose content is being spawned; it advances when the last transition piece is built,
    /// ahead of the car, while currentColorLevel advances only when the car reaches the mid piece,
    /// so the two can differ.
    /// </summary>
    public int currentRoadLevel;
    int currentColorLevel;

    bool isInTransition;

    /// <summary>
    /// Pieces spawned since the current transition began, counted from 1; it keeps its final value
    /// after the run ends.
    /// </summary>
    int spawnedAfterTransitionStart;
    /// <summary>
    /// Pieces spawned outside a transition since the last one ended; a new transition needs more
    /// than 5.
    /// </summary>
    int spawnedAfterTransitionEnd;

    /// <summary>
    /// Set to 1 after every turn so the next pick is straight; SpawnStraightRoad decrements it, so
    /// it can go below zero, and only values above 0 matter.
    /// </summary>
    int forceToSpawnStraightCount;
    /// <summary>
    /// Net left and right bias, each kept in 0 to 2: a left half turn raises reverseTurnCount and
    /// lowers turnCount, and PickARandomRoad stops offering turns toward a side whose count is
    /// high.
    /// </summary>
    int reverseTurnCount;
    int turnCount;
    int straightCount;
    /// <summary>
    /// Cleared by full turns and set by half and back turns; back turns are offered only while it
    /// is true.
    /// </summary>
    bool canAddBackTurn;

    /// <summary>
    /// Toggled by each back turn; new pieces go on the OverRoad layer while true and on the Road
    /// layer otherwise.
    /// </summary>
    bool isRoadHigh;

    /// <summary>
    /// Awake runs before Start, so the background shows the first level's color before any road
    /// exists.
    /// </summary>
    void Awake()
    {
        SetBackgroundColor();
    }

    public void SetBackgroundColor()
    {
        camBackground.ChangeBackgroundColor(roadLevels.List.ElementAt(currentColorLevel).BackgroundColor, false);
    }

    public Color GetCurrentLevelColor() {
        return roadLevels.List.ElementAt(currentColorLevel).BackgroundColor;
    }

    void Start()
    {
        isRoadHigh = false;
        activeRoads = new List<RoadObject>();

        // The opening is four straights and then one half turn in a random direction.
        SpawnWithType(RoadTypes.Straight);
        SpawnWithType(RoadTypes.Straight);
        SpawnWithType(RoadTypes.Straight);
        SpawnWithType(RoadTypes.Straight);
        SpawnWithType((Random.Range(0, 2) == 1) ? RoadTypes.RightHalfTurn : RoadTypes.LeftHalfTurn);

        // The count is taken once, so the loop adds poolCount minus the opening pieces; a smaller
        // poolCount adds nothing.
        int count = activeRoads.Count;
        for (int i = 0; i < (poolCount - count); i++)
        {
            PickARandomRoad();
        }

        // Index 2 is the third opening straight, used as the piece the car starts on.
        LastEnteredRoad = activeRoads.ElementAt(2);
    }

    public void HandlePerfectRoads()
    {
        // Does nothing before Start has created the list.
        if (activeRoads != null)
        {
            foreach (RoadObject road in activeRoads)
            {
                road.HandlePerfectRoad();
            }
        }
    }

    private void PickARandomRoad()
    {
        // During a transition, or while a straight is owed after a turn, the type is fixed to
        // Straight.
        if (isInTransition || forceToSpawnStraightCount > 0)
        {
            SpawnWithType(RoadTypes.Straight);
        }
        else
        {
            // Candidates are gathered and one is drawn uniformly. Example: reverseTurnCount 1,
            // turnCount 0, straightCount 0 and no back turns give LeftHalfTurn, RightHalfTurn,
            // RightFullTurn and Straight, each with a 1 in 4 chance.
            var possiblePathTypes = new List<RoadTypes>();

            // Back turns need an earlier half or back turn, a level above 0 and a 1-in-3 roll; the
            // int overload of Random.Range excludes 3.
            if (canAddBackTurn && currentRoadLevel > 0 && Random.Range(0, 3) == 1)
            {
                if (reverseTurnCount < 1)
                    possiblePathTypes.Add(RoadTypes.RightBackTurn);
                if (turnCount < 1)
                    possiblePathTypes.Add(RoadTypes.LeftBackTurn);
            }
            if (reverseTurnCount < 2)
            {
                possiblePathTypes.Add(RoadTypes.LeftHalfTurn);
                if (reverseTurnCount < 1)
                    possiblePathTypes.Add(RoadTypes.LeftFullTurn);

            }
            if (turnCount < 2)
            {
                possiblePathTypes.Add(RoadTypes.RightHalfTurn);
                if (turnCount < 1)
                    possiblePathTypes.Add(RoadTypes.RightFullTurn);
            }
            // Straight is offered while fewer than 3 straights ran in a row, and also as a
            // fallback so the list is never empty.
            if (straightCount < 3 || possiblePathTypes.Count == 0)
                possiblePathTypes.Add(RoadTypes.Straight);

            RoadTypes pickedType = possiblePathTypes.ElementAt(Random.Range(0, possiblePathTypes.Count));

            SpawnWithType(pickedType);
        }
    }

    private void SpawnWithType(RoadTypes type)
    {
        RoadObject road;

        // In a transition run the requested type is ignored and every piece is straight, and the
        // first call spawns an extra unflagged straight before it. With transitionRoadCount 10 the
        // counter runs 1 to 10: piece 1 is flagged begin, pieces 1 to 8 get force arrows and
        // rubies, piece 7 is flagged mid and piece 10 ends the run.
        if (isInTransition && spawnedAfterTransitionStart < transitionRoadCount)
        {
            if (spawnedAfterTransitionStart == 0)
                SpawnStraightRoad();

            spawnedAfterTransitionStart++;
            road = SpawnStraightRoad();
            if (spawnedAfterTransitionStart == 1)
                road.IsLevelChangerBegin = true;

            if (spawnedAfterTransitionStart < transitionRoadCount - 1)
            {
                (road as RoadStraight).AddForce(0);
                // Ruby count grows with the level, from 3 up to a cap of 6.
                road.ShowRubies(Mathf.Min(3 + currentRoadLevel, 6));
            }
        }
        else
        {
            
            switch (type)
            {
                case RoadTypes.LeftHalfTurn:
                    road = SpawnTurnRoad(isLeft: true);
                    // Every turn type sets the owed-straight flag, so the next pick is a straight.
                    forceToSpawnStraightCount = 1;
                    break;
                case RoadTypes.RightHalfTurn:
                    road = SpawnTurnRoad(isLeft: false);
                    forceToSpawnStraightCount = 1;
                    break;
                case RoadTypes.LeftFullTurn:
                    road = SpawnFullTurnRoad(isLeft: true);
                    forceToSpawnStraightCount = 1;
                    break;
                case RoadTypes.RightFullTurn:
                    road = SpawnFullTurnRoad(isLeft: false);
                    forceToSpawnStraightCount = 1;
                    break;
                case RoadTypes.LeftBackTurn:
                    road = SpawnBackRoad(isLeft: true);
                    // The layer switch comes after SetupRoad, so the back turn keeps the old layer
                    // and the pieces after it take the other one.
                    SwitchRoadLevel();
                    forceToSpawnStraightCount = 1;
                    break;
                case RoadTypes.RightBackTurn:
                    road = SpawnBackRoad(isLeft: false);
                    SwitchRoadLevel();
                    forceToSpawnStraightCount = 1;
                    break;
                default:
                    road = SpawnStraightRoad();
                    break;
            }
        }

        // Transition pieces neither count here nor earn points below; the end piece also counts as
        // a transition piece because the flag is cleared further down.
        if (!isInTransition) spawnedAfterTransitionEnd++;

        if (!isInTransition && type != RoadTypes.Straight)
        {
            // Points number the non-straight pieces. Example: with a high score of 12 above the
            // default, the piece numbered 13 gets the high-score line.
            PointCount++;
            road.SetPointIndex(PointCount, roadLevels.List.ElementAt(currentRoadLevel).TextColor);
            if (CarUserDataManager.Instance.HighScore > CarUserDataManager.Instance.DefaultHighscore
                && PointCount == (int)CarUserDataManager.Instance.HighScore + 1)
            {
                road.ShowHighScoreLine(highScoreLine);
            }
        }

        // This check runs after the piece is built, so the transition starts with the next spawn.
        // Example: a next level with PointToChange 20 triggers once PointCount reaches 21 and at
        // least 6 pieces have come since the last transition; the last level never triggers.
        if (spawnedAfterTransitionEnd > 5 && !isInTransition && currentRoadLevel < roadLevels.List.Count - 1)
        {
            if (PointCount > roadLevels.List.ElementAt(currentRoadLevel + 1).PointToChange)
            {
                spawnedAfterTransitionEnd = 0;
                isInTransition = true;
                spawnedAfterTransitionStart = 0;
            }
        }

        if (spawnedAfterTransitionStart == transitionRoadCount - 3)
        {
            road.IsLevelChangerMid = true;
        }
        if (isInTransition && spawnedAfterTransitionStart >= transitionRoadCount)
        {
            road.IsLevelChangerEnd = true;
            isInTransition = false;
            // The level advances at spawn time; the car reaches this piece later.
            currentRoadLevel++;
        }

        // Transition pieces arrive here as Straight, so they extend the straight run.
        IncreaseAddedCount(type);
    }

    /// <summary>
    /// Half turns move each counter by 1; full turns move them by 2 and disable back turns; back
    /// turns set one counter to a fixed value; each straight after the third in a row lowers both
    /// by 1.
    /// </summary>
    private void IncreaseAddedCount(RoadTypes type)
    {
        switch (type)
        {
            case RoadTypes.LeftHalfTurn:
                canAddBackTurn = true;
                reverseTurnCount++;
                straightCount = 0;
                turnCount--;
                break;
            case RoadTypes.RightHalfTurn:
                canAddBackTurn = true;
                reverseTurnCount--;
                straightCount = 0;
                turnCount++;
                break;
            case RoadTypes.LeftFullTurn:
                reverseTurnCount += 2;
                straightCount = 0;
                turnCount -= 2;
                canAddBackTurn = false;
                break;
            case RoadTypes.RightFullTurn:
                reverseTurnCount -= 2;
                straightCount = 0;
                turnCount += 2;
                canAddBackTurn = false;
                break;
            case RoadTypes.RightBackTurn:
                canAddBackTurn = true;
                reverseTurnCount++;
                straightCount = 0;
                turnCount = 1;
                break;
            case RoadTypes.LeftBackTurn:
                canAddBackTurn = true;
                reverseTurnCount = 1;
                straightCount = 0;
                turnCount++;
                break;
            default:
                straightCount++;
                if (straightCount > 3)
                {
                    reverseTurnCount--;
                    turnCount--;
                }

                break;
        }

        // Example: two left half turns give reverseTurnCount 2, so left turns are no longer
        // offered until a right turn or a long straight run lowers it.
        reverseTurnCount = Mathf.Min(Mathf.Max(reverseTurnCount, 0), 2);
        turnCount = Mathf.Min(Mathf.Max(turnCount, 0), 2);
    }

    private RoadObject SpawnStraightRoad()
    {
        var road = ObjectPooler.Instance.GetPooledObject<RoadStraight>();

        SetupRoad(road);

        // Every straight, transition pieces included, uses up the owed straight.
        forceToSpawnStraightCount--;

        return road;
    }

    private RoadObject SpawnTurnRoad(bool isLeft)
    {
        var road = ObjectPooler.Instance.GetPooledObject<RoadTurn>();

        SetupRoad(road);

        road.SetFlip(isLeft);

        return road;
    }

    private RoadObject SpawnFullTurnRoad(bool isLeft)
    {
        var road = ObjectPooler.Instance.GetPooledObject<FullTurnRoad>();

        SetupRoad(road);

        road.SetFlip(isLeft);

        return road;
    }

    private RoadObject SpawnBackRoad(bool isLeft)
    {
        var road = ObjectPooler.Instance.GetPooledObject<RoadBackTurn>();

        SetupRoad(road);

        road.SetFlip(isLeft);

        return road;
    }

    private void SetupRoad(RoadObject road)
    {
        // Pieces chain end to start: the new piece copies the previous end point's world position
        // and rotation, while the first piece goes to a fixed start position and keeps its current
        // rotation.
        if (lastRoad != null)
        {
            road.SetPosition(lastRoad.position);
            road.SetRotation(lastRoad.rotation);
        }
        else
        {
            road.SetPosition(new Vector3(0, -8.5f, 0));
        }

        road.transform.SetParent(roadsParent);

        if (isRoadHigh) road.ChangeSortLayer("OverRoad");
        else road.ChangeSortLayer("Road");

        // Unsubscribed in CarEntered after the first entry; a piece the car never entered drops it
        // in CleanUp when it goes back to the pool.
        road.OnCarEntered += CarEntered;

        // Read after placement, so it reflects where this piece now lies.
        lastRoad = road.GetEndPoint();
        activeRoads.Add(road);

        SpawnedRoadCount++;
    }

    /// <summary>
    /// Runs once per piece, when the car first touches it.
    /// </summary>
    private void CarEntered(RoadObject road, Car car)
    {
        if (road == null)
            return;

        // Only one transition flag is acted on per piece, checked in begin, mid, end order.
        if (road.IsLevelChangerBegin)
        {
            if (speedParticle != null)
                speedParticle.StartEmitting(road.transform);

            car.TransitionStart(road);

            levelUIHandler.TransitionStart();

            var currentLevel = roadLevels.List.ElementAt(currentRoadLevel);

            var currentLevelChangerPointToChange = 0;
            if (roadLevels.List.Count > (currentRoadLevel + 1))
            {
                currentLevelChangerPointToChange = roadLevels.List.ElementAt(currentRoadLevel + 1).PointToChange;
            }
        }
        else if (road.IsLevelChangerMid)
        {
            // The color level moves only here, so the background changes when the car reaches the
            // mid piece.
            currentColorLevel++;

            if (speedParticle != null)
                speedParticle.StopEmitting();

            car.TransitionMid();
            camBackground.ChangeBackgroundColor(GetCurrentLevelColor(), true);
        }
        else if (road.IsLevelChangerEnd)
        {
            car.TransitionEnd();

            levelUIHandler.TransitionEnd();
        }

        // The previous piece moves to the DeactiveRoad layer.
        if (LastEnteredRoad != null)
        {
            LastEnteredRoad.OnCarExit();
        }

        LastEnteredRoad = road;

        // The pin moves on when no rope is attached, or, even with a rope attached, when the
        // pinned piece is a back turn.
        if (!car.HasActiveRopeConnection || lastActivePinRoad is RoadBackTurn)
        {
            UpdateActivePin();
        }

        // Recycles when fewer than 9 pieces lie ahead of the entered one: with 20 pieces, entering
        // index 11 or later drops index 0 and spawns one at the far end. Each entry replaces at
        // most one piece.
        int index = activeRoads.IndexOf(road);
        if (index > activeRoads.Count - 10)
        {
            RoadObject firstRoad = activeRoads.FirstOrDefault();
            if (firstRoad != null)
            {
                activeRoads.RemoveAt(0);

                firstRoad.Deactivate();

                PickARandomRoad();
            }
        }

        road.OnCarEntered -= CarEntered;
    }

    public void UpdateActivePin()
    {
        // Acts only when the pinned piece is behind the entered one or no longer in the list
        // (index -1). It then checks the entered piece and the next one and enables the first pin
        // found.
        int enteredIndex = activeRoads.IndexOf(LastEnteredRoad);
        int pinRoadIndex = activeRoads.IndexOf(lastActivePinRoad);

        if (pinRoadIndex < enteredIndex)
        {
            currentCar.PinChanged();

            if (pinRoadIndex > -1)
            {
                lastActivePinRoad.DeactivatePin();
                lastActivePinRoad = null;
            }

            for (int i = enteredIndex; i < Mathf.Min(enteredIndex + 2, activeRoads.Count); i++)
            {
                var road = activeRoads.ElementAt(i);
                if (road.Pin != null)
                {
                    road.ActivatePin();

                    lastActivePinRoad = road;
                    break;
                }
            }
        }
    }

    public Pin GetActivePin()
    {
        return lastActivePinRoad != null ? lastActivePinRoad.Pin : null;
    }

    public RoadObject GetActiveRoad()
    {
        return lastActivePinRoad != null ? lastActivePinRoad : null;
    }

    public RoadObject GetNextStraightRoad()
    {
        // Searches forward from the entered piece, itself included, for the first straight, and
        // returns the entered piece when none follows.
        RoadObject road = LastEnteredRoad;

        int index = activeRoads.IndexOf(LastEnteredRoad);
        for (int i = index; i < activeRoads.Count; i++)
        {
            var candidate = activeRoads[i];
            if (candidate != null && candidate.GetRoadType() == RoadTypes.Straight)
            {
                road = candidate;
                break;
            }
        }

        return road;
    }

    public void CleanAllRoads()
    {
        foreach (var road in activeRoads)
        {
            road.Deactivate();
            // Dropping the handler keeps returned pieces from calling back here.
            road.OnCarEntered -= CarEntered;
        }

        activeRoads.Clear();
    }

    private void SwitchRoadLevel()
    {
        isRoadHigh = !isRoadHigh;
    }
}
