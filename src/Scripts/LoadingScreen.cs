/*
 * A persistent loading overlay that loads the next scene in the background and holds it until a
 * minimum display time has passed. Load starts the asynchronous load with activation blocked.
 * Update counts AnimationTime down and, once the load reaches 0.9 progress, schedules Activate
 * after DestroyTime. Activate lets Unity switch scenes and plays the closing animation, and
 * OnSceneLoaded then points the canvas at the new scene's camera. The Loading flag ties these
 * steps together.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Solitaire
{
    public class LoadingScreen : MonoBehaviour
    {
        #region Static fields
        private static LoadingScreen instance = null;
        #endregion

        #region Other fields
        private AsyncOperation asyncLoading = null;

        [Space]
        [SerializeField]
        private Canvas canvas = null;

        [Space]
        [SerializeField]
        private Animator animator = null;
        [Space]
        [SerializeField]
        private float animationTime = 2.5f;
        [SerializeField]
        private float destroyTime = 0.25f;

        [Space]
        [SerializeField]
        private bool loading = false;

        [Space]
        [SerializeField]
        private GameObject loadingObject = null;
        #endregion

        #region Properties
        public static LoadingScreen Instance
        {
            get
            {
                return instance;
            }
            set
            {
                instance = value;
            }
        }
        public AsyncOperation AsyncLoading
        {
            get
            {
                return asyncLoading;
            }
            set
            {
                asyncLoading = value;
            }
        }
        public Canvas Canvas
        {
            get
            {
                return canvas;
            }
            set
            {
                canvas = value;
            }
        }
        public Animator Animator
        {
            get
            {
                return animator;
            }
            set
            {
                animator = value;
            }
        }
        public float AnimationTime
        {
            get
            {
                return animationTime;
            }
            set
            {
                animationTime = value;
            }
        }
        public float DestroyTime
        {
            get
            {
                return destroyTime;
            }
            set
            {
                destroyTime = value;
            }
        }
        public bool Loading
        {
            get
            {
                return loading;
            }
            set
            {
                loading = value;
            }
        }
        public GameObject LoadingObject
        {
            get
            {
                return loadingObject;
            }
            set
            {
                loadingObject = value;
            }
        }
        #endregion

        #region Unity methods
        void Awake()
        {
            Instance = this;

            // Subscribed once here. Because the object survives scene loads, the handler runs for
            // every later scene.
            SceneManager.sceneLoaded += OnSceneLoaded;
            ScenesController.LoadingScreen = this;
       
            DontDestroyOnLoad(gameObject);
        }
        void Update()
        {
            if (Loading)
            {
                if (AnimationTime > 0)
                {
                    AnimationTime -= Time.deltaTime;
                }
                else
                {
                    // With allowSceneActivation false, Unity holds progress at 0.9, so this is the
                    // ready point. IsInvoking keeps a new Invoke from being queued on each frame
                    // of the DestroyTime delay.
                    if (AsyncLoading.progress >= 0.9f && Loading && !IsInvoking("Activate"))
                    {
                        Invoke("Activate", DestroyTime);
                    }
                }
            }
        }
        #endregion

        #region Main methods
        public void Load(string value = null)
        {
            // Calls made while a load is already in progress are ignored.
            if (!Loading)
            {
                Loading = true;

                LoadingObject.SetActive(true);

                AsyncLoading = SceneManager.LoadSceneAsync(value);
                AsyncLoading.allowSceneActivation = false;
               
                // Read before activation, so this still names the scene being left.
                ScenesController.LastActiveScene = ScenesController.GetActiveSceneName();
            }
        }
        public void Activate()
        {
            // Refills the minimum wait for the next load, so every load after the first waits 3
            // seconds instead of the inspector value.
            AnimationTime = 3f;

            Animator.Play("Disabled");
            AsyncLoading.allowSceneActivation = true;

            Loading = false;
        }
        #endregion

        #region Event methods
        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            // The canvas persists across scenes, so it is re-attached to the new scene's main
            // camera. Assets the old scene no longer uses are then released.
            Canvas.worldCamera = Camera.main;
            Resources.UnloadUnusedAssets();
        }
        #endregion
    }
}
