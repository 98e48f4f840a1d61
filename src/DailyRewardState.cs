/// <summary>
/// The integer value is the "State" parameter of the reward button's animator.
/// </summary>
public enum DailyRewardState
{
    Waiting,
    Ready,
    Claimed
}
