/*
 * Game-wide time scaling. DeltaTime is Unity's frame delta times GeneralTimeMultiplier, and the
 * player and enemy deltas multiply that again by their own factor. For example, delta 0.02,
 * general 0.5 and player 2 give a player delta of 0.02. The static multipliers are shared by all
 * callers and read each time a property is read.
 */
namespace GarnoNo
{
public class TimeManager {

    protected static TimeManager _instance;

    public static float GeneralTimeMultiplier = 1f;
    public static float EnemyTimeMultiplier = 1f;
    public static float PlayerTimeMultiplier = 1f;

    protected TimeManager() {
    }

    public static float DeltaTime {
        get {
            return UnityEngine.Time.deltaTime * GeneralTimeMultiplier;
        }
    }

    public static float PlayerDeltaTime {
        get {
            return DeltaTime * PlayerTimeMultiplier;
        }
    }

    public static float EnemyDeltaTime {
        get {
            return DeltaTime * EnemyTimeMultiplier;
        }
    }

    /// <summary>
    /// Lazily creates the single instance on first access; the protected constructor keeps other
    /// code from creating more.
    /// </summary>
    protected static TimeManager instance {
        get {
            if (_instance == null) {
                _instance = new TimeManager();
            }

            return _instance;
        }
    }
}
}
