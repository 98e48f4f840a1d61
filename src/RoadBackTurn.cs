/*
 * Back-turn road piece whose reported type depends on whether it is flipped, with a fixed base
 * radius of 3.305. Changing its sorting layer also rotates its enter and exit road pieces. The
 * high-score line is placed above the piece and then rotated around the pivot point.
 */
using UnityEngine;

public class RoadBackTurn : RoadTurn
{
    [SerializeField]
    private Transform EnterRoad;
    
    [SerializeField]
    private Transform ExitRoad;
    
    [SerializeField]
    private Transform PerfectPoint;

    public override RoadTypes GetRoadType()
    {
        return (!isFlipped ? RoadTypes.BackClock : RoadTypes.BackCounter);
    }

    public override float GetBaseRadius()
    {
        return 3.305f;
    }

    public override void ShowRubies(int count)
    {
    }

    public override Transform GetPerfectPoint()
    {
        return PerfectPoint;
    }

    public override void ChangeSortLayer(string sortingLayer)
    {
        // Only the exact name "OverRoad" rotates the pieces to 270° and 90° about z; any other
        // name resets them. The same string is also looked up as a layer name.
        if (sortingLayer == "OverRoad")
        {
            EnterRoad.localRotation = Quaternion.Euler(0f, 0f, 270f);
            ExitRoad.localRotation = Quaternion.Euler(0f, 0f, 90f);
        }
        else
        {
            EnterRoad.localRotation = Quaternion.Euler(0f, 0f, 0f);
            ExitRoad.localRotation = Quaternion.Euler(0f, 0f, 0f);
        }

        gameObject.layer = LayerMask.NameToLayer(sortingLayer);
    }

    public override void ShowHighScoreLine(HighScoreLine line)
    {
        line.gameObject.SetActive(true);

        line.transform.rotation = transform.rotation;
        line.transform.position = transform.position + (transform.up * 4.25f * 1.278f);
        // The offset above is 4.25 * 1.278 = 5.4315 units. The rotation direction follows the sign
        // of localScale.x: a scale x of -1 turns the line +150° about the pivot, and 1 turns it
        // -150°.
        line.transform.RotateAround(GetPivotPoint().position, Vector3.forward, -transform.localScale.x * 150);
    }
}
