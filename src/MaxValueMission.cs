/*
 * Keeps CurrentValue at the highest value entered, so a lower entry never reduces it.
 */
using UnityEngine;

public class MaxValueMission : BaseMission
{
    public override void EnterValue(int value)
    {
        CurrentValue = Mathf.Max(CurrentValue, value);
    }
}
