using GarnoNo;
using UnityEngine;

/// <summary>
/// A pooled ruby on the road. Collecting it turns off its trigger and plays the collect state,
/// whose exit (RubyCollectAnimation) hands it back to the pool.
/// </summary>
public class RubyItem : PoolableObject
{
    [SerializeField]
    private string collectTrigger = "Collect";

    private Collider2D trigger;

    public bool IsCollected { get; private set; }

    private Collider2D Trigger
    {
        get { return trigger != null ? trigger : (trigger = GetComponent<Collider2D>()); }
    }

    public override void Init()
    {
        IsCollected = false;

        if (Trigger != null)
        {
            Trigger.enabled = true;
        }
    }

    public override void CleanUp()
    {
    }

    public void Collect()
    {
        if (IsCollected)
        {
            return;
        }

        IsCollected = true;

        if (Trigger != null)
        {
            Trigger.enabled = false;
        }

        // Without an animator there is no exit state to return it, so it goes back at once.
        if (animator != null)
        {
            animator.SetTrigger(collectTrigger);
        }
        else
        {
            Deactivate();
        }
    }
}
