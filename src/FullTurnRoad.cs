/*
 * Full-turn road piece that reports its road type from isFlipped and places the high-score line
 * and rubies along its arc.
 */
using UnityEngine;

public class FullTurnRoad : RoadTurn
{
    public override RoadTypes GetRoadType()
    {
        return isFlipped ? RoadTypes.Full_CCW : RoadTypes.Full_CW;
    }

    public override void ShowHighScoreLine(HighScoreLine line)
    {
        line.gameObject.SetActive(true);
        line.transform.rotation = transform.rotation;
        line.transform.position = transform.position;
        line.transform.RotateAround(GetPivotPoint().position, Vector3.forward, -transform.localScale.x * 70);
    }

    public override void ShowRubies(int count)
    {
        float spaceBetween = 10;
        float radius = 3.305f;

        // Rubies sit 10 degrees apart on a circle of radius 3.305 centred at (3.305, 0). For count
        // 3, a random draw of 100 gives a start angle of 10, so the angles are 10, 0 and -10.
        float startAngle = Mathf.Max(Random.Range((count - 1) * spaceBetween, 170), 5) - 90;

        for (int i = 0; i < count; i++)
        {
            float x = radius - radius * Mathf.Sin(Mathf.Deg2Rad * startAngle);
            float y = radius * Mathf.Cos(Mathf.Deg2Rad * startAngle);
            SpawnRuby(new Vector3(x, y));
            startAngle -= spaceBetween;
        }
    }

    public override float GetBaseRadius()
    {
        return 3.305f;
    }
}
