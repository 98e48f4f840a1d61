using UnityEngine;

namespace GarnoNo
{
    /// <summary>
    /// Base for scene managers reached through Instance. Instance is the live object of T (a
    /// subclass counts), cached until it is destroyed, and null when there is none. Init runs once
    /// per object: on the first Instance read that finds it, or in Awake when the subclass declares
    /// no Awake of its own, whichever comes first.
    /// </summary>
    public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        private static T instance;

        private bool isInitialized;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();

                    if (instance != null)
                    {
                        instance.InitializeOnce();
                    }
                }

                return instance;
            }
        }

        public virtual void Init()
        {
        }

        private void Awake()
        {
            if (instance == null)
            {
                instance = (T)this;
            }

            InitializeOnce();
        }

        private void InitializeOnce()
        {
            if (isInitialized)
            {
                return;
            }

            isInitialized = true;
            Init();
        }
    }
}
