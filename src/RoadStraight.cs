/*
 * Straight road piece that can show force arrows, a row of rubies along its length and a
 * high-score line at a random spot on it.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoadStraight : RoadObject
{
    [SerializeField]
    GameObject arrows;

    [SerializeField]
    List<SpriteRenderer> arrowSprites;

    /// <summary>
    /// Set by AddForce and cleared in Init together with the arrows.
    /// </summary>
    public bool HasForce { get; set; }

    public float Force { get; set; }

    public override RoadTypes GetRoadType()
    {
        return RoadTypes.Straight;
    }

    public override void Init()
    {
        base.Init();

        HasForce = false;
        arrows.SetActive(false);
    }

    public void AddForce(float force = 0)
    {
        Force = force;
        HasForce = true;

        arrows.SetActive(true);
    }

    public override void ShowHighScoreLine(HighScoreLine line)
    {
        line.gameObject.SetActive(true);
        line.transform.rotation = this.transform.rotation;
        line.transform.position = this.transform.position;
        line.transform.position += line.transform.up.normalized * Random.Range(0, 425) / 100f;
    }

    public override void ShowRubies(int count)
    {
        float distance = 0.65f;
        float x = 0;

        // Rubies are spaced 0.65 apart and centred on local y 2.2 for any count: for 3, first is
        // 0.45 + (350 - 130) / 200 = 1.55, giving 1.55, 2.2 and 2.85.
        var first = 0.45f + ((350 - ((count-1)*distance*100))/200f);

        for (int i = 0; i < count; i++)
        {
            var y = first + i * distance;
            SpawnRuby(new Vector3(x,y,0));
        }
    }

    public override void ChangeSortLayer(string sortingLayer) {
        base.ChangeSortLayer(sortingLayer);
        foreach(var arrow in arrowSprites) {
            arrow.sortingLayerName = sortingLayer;
        }
    }
}
