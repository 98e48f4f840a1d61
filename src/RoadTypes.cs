/// <summary>
/// Road piece shapes: straight, left or right turns of several sizes, and clockwise or counter
/// variants.
/// </summary>
public enum RoadTypes
{
    Straight,
    LeftHalfTurn,
    RightHalfTurn,
    LeftFullTurn,
    RightFullTurn,
    LeftBackTurn,
    RightBackTurn,
    Full_CW,
    Full_CCW,
    BackClock,
    BackCounter
}
