/*
 * Defines a mission as a ScriptableObject whose progress and status flags are read from
 * PlayerPrefs on first access and written back on every change. CurrentValue is stored under
 * SaveKey only when IsPersistent is true. The completed, skipped and claimed flags are always
 * stored, as 1 or 0, under SaveKey plus a suffix. Initialize is meant to run before progress
 * arrives: it zeroes non-persistent progress and pins completed missions at Target. EnterValue
 * feeds progress, CompletionCheck compares it with Target, and the Complete, Skip and Claim
 * methods set the flags.
 */
using UnityEngine;
using GarnoNo;
using System;

public class BaseMission : ScriptableObject
{
    public string Name;
    public string Description;
    public MissionsType Type;
    public bool IsPersistent;
    public bool IsAdditive;
    public int Target;
    public string SaveKey;
    public int Reward;

    /// <summary>
    /// Makes the CurrentValue getter read PlayerPrefs only once per instance.
    /// </summary>
    private bool isCurrentValueLoaded;
    private int currentValue;
    /// <summary>
    /// Read from MissionsManager on every access, so the price can change between display and
    /// purchase.
    /// </summary>
    public int SkipPrice => MonoSingleton<MissionsManager>.Instance.CurrentSkipPrice;
    public int CurrentValue
    {
        get
        {
            // Non-persistent missions never touch PlayerPrefs, so their value starts at 0 and
            // lasts only in memory.
            if (IsPersistent && !isCurrentValueLoaded)
            {
                isCurrentValueLoaded = true;
                currentValue = PlayerPrefs.GetInt(SaveKey, 0);
            }

            return currentValue;
        }
        protected set
        {
            currentValue = value;

            if (IsPersistent)
            {
                PlayerPrefs.SetInt(SaveKey, value);
            }
        }
    }

    private bool isCompletedLoaded;
    private bool isCompleted;
    public bool IsCompleted
    {
        get
        {
            if (!isCompletedLoaded)
            {
                isCompletedLoaded = true;
                // For example, SaveKey "Kill" reads the key "KillCompleted".
                isCompleted = PlayerPrefs.GetInt(string.Format("{0}Completed", SaveKey), 0) == 1;
            }

            return isCompleted;
        }
        private set
        {
            isCompleted = value;
            PlayerPrefs.SetInt(string.Format("{0}Completed", SaveKey), value ? 1 : 0);
        }
    }

    private bool isSkippedLoaded;
    private bool isSkipped;
    public bool IsSkipped
    {
        get
        {
            if (!isSkippedLoaded)
            {
                isSkippedLoaded = true;
                isSkipped = PlayerPrefs.GetInt(string.Format("{0}Skipped", SaveKey), 0) == 1;
            }

            return isSkipped;
        }
        private set
        {
            isSkipped = value;
            PlayerPrefs.SetInt(string.Format("{0}Skipped", SaveKey), value ? 1 : 0);
        }
    }

    private bool isClaimedLoaded;
    private bool isClaimed;
    public bool IsClaimed
    {
        get
        {
            if (!isClaimedLoaded)
            {
                isClaimedLoaded = true;
                isClaimed = PlayerPrefs.GetInt(string.Format("{0}Claimed", SaveKey), 0) == 1;
            }

            return isClaimed;
        }
        private set
        {
            isClaimed = value;
            PlayerPrefs.SetInt(string.Format("{0}Claimed", SaveKey), value ? 1 : 0);
        }
    }

    public void Initialize()
    {
        if (!IsPersistent)
            CurrentValue = 0;

        // Forcing progress to Target keeps CompletionCheck true; for a persistent mission this
        // also writes Target to PlayerPrefs.
        if (IsCompleted)
            CurrentValue = Target;
    }

    // Adds to current value or sets current value if the mission is not additive
    public virtual void EnterValue(int value)
    {
        // Additive inputs of 3 then 2 give 5; non-additive inputs give 2.
        if (IsAdditive)
            CurrentValue += value;
        else
            CurrentValue = value;
    }

    public void SkipMission()
    {
        // The flag changes only when SpendCurrency reports success, so a failed purchase leaves
        // the mission unskipped.
        if (MonoSingleton<GameManager>.Instance.SpendCurrency(SkipPrice))
        {
            IsSkipped = true;
        }
    }

    public void CompleteMission()
    {
        // Skips the PlayerPrefs write when the flag is already set.
        if(!IsCompleted)
        {
            IsCompleted = true;
        }
    }

    public void ClaimReward()
    {
        IsClaimed = true;
    }

    public virtual bool CompletionCheck()
    {
        // Overshooting counts as done: with Target 10, a value of 12 returns true.
        return CurrentValue >= Target;
    }

    /// <summary>
    /// Because of 'new', this hides object.ToString instead of overriding it, so calls through an
    /// object-typed reference return the default text.
    /// </summary>
    public new string ToString()
    {
        return Name;
    }
}
