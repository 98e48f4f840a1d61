using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GarnoNo
{
    public class LoadingManager : MonoSingleton<LoadingManager>
    {
        #region Variables

        /// <summary>
        /// Name of the initial scene that will be loaded
        /// </summary>
        public string InitialScene = "Menu";

        /// <summary>
        /// Permanent scenes can never be unloaded but only can be loaded once from target scene
        /// </summary>
        public List<string> PermanentScenes;

        /// <summary>
        /// If there are any permanent scene it marks for scene list will be loaded
        /// </summary>
        public bool WillLoadPermanentScenes;

        /// <summary>
        /// Name of the previously loaded scene. It is needed for future unloading.
        /// </summary>
        public string PreviousScene = string.Empty;

        #endregion

        #region MonoBehavior Callbacks

        /// <summary>
        /// Caps the frame rate at 60 and keeps the screen from sleeping.
        /// </summary>
        protected void Awake()
        {
            Application.targetFrameRate = 60;
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }

        /// <summary>
        /// The initial scene is set up before the permanent scenes are loaded, so PreviousScene
        /// names the initial scene.
        /// </summary>
        protected void Start()
        {
            Initialize();
            if (WillLoadPermanentScenes)
            {
                LoadPermanentScenes();
            }
        }

        #endregion

        #region Helper Methods

        protected virtual void Initialize()
        {
            LoadInitialScene();
        }

        #endregion

        private void Update()
        {
        }


        /// <summary>
        /// Returns all pooled objects, unloads the previous scene and loads the given scene additively
        /// </summary>
        public virtual void LoadScene(string name)
        {
            // Pooled objects are reclaimed first so none stay parented inside the scene that is
            // about to be unloaded.
            ObjectPooler.CallAllPooledObjects();

            SceneManager.UnloadSceneAsync(LoadingManager.Instance.PreviousScene);
            SceneManager.LoadScene(name, LoadSceneMode.Additive);
            // Tracks only the last scene loaded here, so permanent scenes are never unloaded by
            // this.
            LoadingManager.Instance.PreviousScene = name;
        }

        public static void LoadInitialScene()
        {
            // When only one scene is open, the initial scene is loaded. Otherwise the scene at
            // index 1 is taken as current and nothing is loaded.
            if (SceneManager.sceneCount == 1)
            {
                SceneManager.LoadScene(Instance.InitialScene, LoadSceneMode.Additive);
                Instance.PreviousScene = Instance.InitialScene;
            }
            else
            {
                Instance.PreviousScene = SceneManager.GetSceneAt(1).name;
            }
        }

        /// <summary>
        /// Each listed scene is loaded additively once.
        /// </summary>
        private void LoadPermanentScenes()
        {
            foreach (var scene in PermanentScenes)
            {
                SceneManager.LoadScene(scene, LoadSceneMode.Additive);
            }
        }
    }
}
