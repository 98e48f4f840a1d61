using UnityEngine;

/// <summary>
/// One road level: its colours, and the point count the player must pass to move into it.
/// </summary>
[System.Serializable]
public class RoadLevelDetails
{
    public Color BackgroundColor;
    public Color TextColor;
    public int PointToChange;
}
