using GarnoNo;

/// <summary>
/// This game's LoadingManager. IsInitialLoad is true from start-up until the first daily reward
/// check clears it, so start-up-only prompts run once per session.
/// </summary>
public class CarLoadingManager : LoadingManager
{
    private bool isInitialLoad = true;

    public bool IsInitialLoad { get { return isInitialLoad; } set { isInitialLoad = value; } }

    public new static CarLoadingManager Instance
    {
        get { return MonoSingleton<LoadingManager>.Instance as CarLoadingManager; }
    }
}
