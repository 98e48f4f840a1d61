// Stand-in for the Facebook SDK (Facebook.Unity.FB): plain, Init completes at once and app activations are counted; both are logged.
namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public sealed class FB
    {
        private FB()
        {
        }

        public static bool IsInitialized { get; private set; }

        /// <summary>Not SDK API: how many app activations were sent.</summary>
        public static int ActivationCount { get; private set; }

        internal static void ResetStandIn()
        {
            IsInitialized = false;
            ActivationCount = 0;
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
            ActivationCount++;
            UnityEngine.Debug.Log("Facebook: app activated");
        }
    }
}
