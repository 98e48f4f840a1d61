/*
 * Base for every pooled road piece: it holds the pin, end point, pivot, walls, rubies and two
 * sprite sets that crossfade between a normal and a perfect look. Init resets the transition flags
 * and the ruby list when a piece is taken from the pool. CleanUp undoes the entry state and
 * returns rubies before the piece goes back. When the car first touches a piece, OnTriggerEnter2D
 * turns on the walls, disables the entry collider and raises OnCarEntered. Subclasses supply the
 * type, ruby layout, high-score line and radius.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using GarnoNo;
using DG.Tweening;

public abstract class RoadObject : PoolableObject
{
    public Pin Pin;

    [SerializeField]
    protected Transform EndPoint;

    [SerializeField]
    protected Transform PivotPoint;

    [SerializeField]
    protected List<GameObject> Walls;

    [SerializeField]
    protected List<SpriteRenderer> normalRoads;

    [SerializeField]
    protected List<SpriteRenderer> perfectRoads;

    [SerializeField]
    protected BoxCollider2D enterCollider;

    /// <summary>
    /// Subscribed by the factory on each spawn and cleared in CleanUp, so a reused piece starts
    /// with no listeners.
    /// </summary>
    public UnityAction<RoadObject, Car> OnCarEntered;

    /// <summary>
    /// Rubies spawned on this piece; a new list is created in Init.
    /// </summary>
    protected List<RubyItem> activeRubies;

    public bool IsLevelChangerEnd { get; set; }
    public bool IsLevelChangerMid { get; set; }
    public bool IsLevelChangerBegin { get; set; }

    public abstract RoadTypes GetRoadType();

    public abstract void ShowRubies(int count);

    public abstract void ShowHighScoreLine(HighScoreLine line);

    private void OnDrawGizmos()
    {
        if (PivotPoint != null)
        {
            Gizmos.color = Color.blue.ChangeAlpha(0.5f);
            var innerR = GetInnerPerfectRadius();
            Gizmos.DrawWireSphere(PivotPoint.position, innerR);
            Gizmos.color = Color.red.ChangeAlpha(0.5f);
            var outerR = GetOuterPerfectRadius();
            Gizmos.DrawWireSphere(PivotPoint.position, outerR);

            Gizmos.color = Color.yellow.ChangeAlpha(0.5f);
            Gizmos.DrawWireSphere(GetPerfectPoint().position, GameManager.Instance.GameSettings.PerfectEndPointDistance);
        }
    }

    public override void CleanUp()
    {
        enterCollider.enabled = true;
        this.gameObject.layer = LayerMask.NameToLayer("Road");
        OnCarEntered = null;
        foreach (var w in Walls)
        {
            w.SetActive(false);
        }

        if (activeRubies != null)
        {
            foreach (var ruby in activeRubies)
            {
                // Only rubies still parented here are returned to the pool; a ruby moved under
                // another parent is skipped.
                if (ruby.transform.parent == this.transform)
                {
                    ruby.Deactivate();
                }
            }

            activeRubies.Clear();
        }

        // The transform is reset so the next placement starts from the origin with identity
        // rotation.
        SetPosition(Vector3.zero);
        SetRotation(Quaternion.identity);
    }

    public virtual Transform GetEndPoint()
    {
        return EndPoint;
    }

    public virtual Transform GetPerfectPoint()
    {
        return EndPoint;
    }

    public Transform GetPivotPoint()
    {
        return PivotPoint;
    }

    /// <summary>
    /// Zero on the base class, so a piece without an override gets a negative inner radius and an
    /// outer radius equal to the threshold.
    /// </summary>
    public virtual float GetBaseRadius()
    {
        return 0f;
    }

    public float GetInnerPerfectRadius()
    {
        // The perfect band is the base radius plus or minus the threshold; for example radius
        // 4.575 with threshold 0.5 gives 4.075 to 5.075.
        return GetBaseRadius() - GameManager.Instance.GameSettings.PerfectDistanceThreshold;
    }

    public float GetOuterPerfectRadius()
    {
        return GetBaseRadius() + GameManager.Instance.GameSettings.PerfectDistanceThreshold;
    }

    public virtual void SetPointIndex(int index, Color textColor)
    {

    }

    public override void Init()
    {
        IsLevelChangerEnd = false;
        IsLevelChangerBegin = false;
        IsLevelChangerMid = false;

        activeRubies = new List<RubyItem>();

        HandlePerfectRoad();
    }

    /// <summary>
    /// Crossfades the two sets by FeverDial: at 0.3 the perfect sprites get alpha 0.3 and the
    /// normal ones 0.7. A set whose alpha is 0.01 or less is disabled instead of drawn invisibly.
    /// </summary>
    public virtual void HandlePerfectRoad()
    {
        foreach (var spr in perfectRoads)
        {
            spr.color = spr.color.ChangeAlpha(GameManager.Instance.FeverDial);
            spr.enabled = spr.color.a > 0.01f;
        }
        foreach (var spr in normalRoads)
        {
            spr.color = spr.color.ChangeAlpha(1 - GameManager.Instance.FeverDial);
            spr.enabled = spr.color.a > 0.01f;
        }
    }

    public virtual void SetPosition(Vector3 position)
    {
        transform.position = position;
    }

    public virtual void SetRotation(Quaternion quaternion)
    {
        transform.rotation = quaternion;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Car"))
        {
            // The entry collider is disabled at once so it does not fire again until CleanUp turns
            // it back on; the walls stay up from entry on.
            enterCollider.enabled = false;
            foreach (var w in Walls)
            {
                w.SetActive(true);
            }

            if (OnCarEntered != null)
            {
                // The Car component is taken from the touching object and passed as found.
                OnCarEntered(this, other.GetComponent<Car>());
            }
        }
    }

    public void ActivatePin()
    {
        if (Pin != null)
        {
            Pin.Enable();
        }
    }

    public void DeactivatePin()
    {
        if (Pin != null)
        {
            Pin.Disable();
        }
    }

    public RubyItem SpawnRuby(Vector3 position)
    {
        var ruby = ObjectPooler.Instance.GetPooledObject<RubyItem>();
        // Rubies are parented to the piece and placed in its local space, so they follow its
        // placement and any mirroring.
        ruby.transform.SetParent(this.transform);
        ruby.transform.localPosition = position;
        ruby.transform.rotation = Quaternion.identity;

        activeRubies.Add(ruby);

        return ruby;
    }

    Vector3 RandomPointInBox(Vector2 center, Vector2 size)
    {
        return center + new Vector2((Random.value - 0.5f) * size.x, Random.value * size.y);
    }

    /// <summary>
    /// CleanUp moves the piece back to the Road layer.
    /// </summary>
    public virtual void OnCarExit() {
        this.gameObject.layer = LayerMask.NameToLayer("DeactiveRoad");
    }

    /// <summary>
    /// The same name is used as the sorting layer and the physics layer, so every name passed in
    /// must exist as both.
    /// </summary>
    public virtual void ChangeSortLayer(string sortingLayer) {
        foreach(var perfectRoad in perfectRoads)
        {
            perfectRoad.sortingLayerName = sortingLayer;
        }
        foreach(var normal in normalRoads)
        {
            normal.sortingLayerName = sortingLayer;
        }
        this.gameObject.layer = LayerMask.NameToLayer(sortingLayer);
    }

    public string GetSortingLayerName() {
        return spriteRenderer.sortingLayerName;
    }
}
