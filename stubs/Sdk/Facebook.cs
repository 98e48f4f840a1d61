// Stand-in for the Facebook SDK (Facebook.Unity.FB): plain, Init completes at once; it and app activations are logged.
namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public sealed class FB
    {
        private FB()
        {
        }

        public static bool IsInitialized { get; private set; }

        internal static void ResetStandIn()
        {
            IsInitialized = false;
        }

        public static void Init(InitDelegate onInitComplete = null)
        {
            if (IsInitialized) UnityEngine.Debug.LogWarning("FB.Init() has already been called");
            IsInitialized = true;
            UnityEngine.Debug.Log("Facebook: initialised");
            onInitComplete?.Invoke();
        }

        public static void ActivateApp()
        {
            if (!IsInitialized)
            {
                UnityEngine.Debug.LogError("FB.ActivateApp: FB.Init() has not been called");
                return;
            }
            UnityEngine.Debug.Log("Facebook: app activated");
        }
    }
}
