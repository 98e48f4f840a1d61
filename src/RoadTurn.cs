/*
 * Half-turn road piece, mirrored on x for one direction, that carries a point-number text and a
 * 4.575 radius used for the perfect band.
 */
using UnityEngine;
using GarnoNo;
using DG.Tweening;

public class RoadTurn : RoadObject
{
    [ReadOnly]
    [SerializeField]
    protected bool isFlipped;

    [SerializeField]
    PointIndexText RoadIndexText;

    public override void CleanUp()
    {
        RoadIndexText.Reset();
        base.CleanUp();
    }

    public override RoadTypes GetRoadType()
    {
        return (isFlipped) ?  RoadTypes.RightHalfTurn : RoadTypes.LeftHalfTurn;
    }

    public void SetFlip(bool isFlipped)
    {
        this.isFlipped = isFlipped;
        // A negative x scale mirrors the piece and everything parented to it.
        this.transform.localScale = new Vector3((!isFlipped) ? 1f : -1f, 1, 1);
    }

    public override void ShowHighScoreLine(HighScoreLine line)
    {
        line.gameObject.SetActive(true);
        line.transform.rotation = this.transform.rotation;
        line.transform.position = this.transform.position;
        // The line is turned about the pivot on z by -35 degrees when unflipped and +35 when
        // flipped, because the sign follows the x scale.
        line.transform.RotateAround(GetPivotPoint().position, Vector3.forward, -this.transform.localScale.x * 35);
    }

    public override void ShowRubies(int count)
    {
        float angleStep = 10;
        float r = 4.575f;
        // Rubies step 10 degrees along a circle of radius 4.575 centred on local (4.575, 0). The
        // start angle is drawn so the last ruby stays at or above 0 degrees, with a floor of 5:
        // for 3 rubies it lies between 20 and 80, for example 50, 40, 30.
        float rubyAngle = Mathf.Max(Random.Range((count-1) * angleStep, 80) , 5);
        for (int i = 0; i < count; i++)
        {
            float x = r - r * Mathf.Sin(Mathf.Deg2Rad * rubyAngle);
            float y = r * Mathf.Cos(Mathf.Deg2Rad * rubyAngle);
            SpawnRuby(new Vector3(x, y, 0));

            rubyAngle += -angleStep;
        }
    }

    public override void SetPointIndex(int index, Color textColor)
    {
        RoadIndexText.Index = index;
        RoadIndexText.transform.rotation = Quaternion.identity;
        // The text takes the road's x scale and is tinted with the level color at alpha 0.3.
        RoadIndexText.transform.localScale = this.transform.localScale;
        RoadIndexText.SetColor(textColor.ChangeAlpha(0.3f));
    }

    public override float GetBaseRadius() {
        return 4.575f;
    }

    public override void ChangeSortLayer(string sortingLayer) {
        base.ChangeSortLayer(sortingLayer);
        RoadIndexText.ChangeSortingLayer(sortingLayer);
    }
}
