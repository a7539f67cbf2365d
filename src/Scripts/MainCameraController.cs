/*
 * Caches the Camera on its own GameObject and turns that camera off while the application lacks
 * focus.
 */
using UnityEngine;

namespace Solitaire
{
    public class MainCameraController : MonoBehaviour
    {
        #region Fields
        [SerializeField]
        private Camera currentCamera = null;
        #endregion

        #region Properties
        public Camera CurrentCamera
        {
            get
            {
                return currentCamera;
            }
            private set
            {
                currentCamera = value;
            }
        }
        #endregion

        #region Unity methods
        private void Awake()
        {
            // Replaces any camera assigned in the inspector with this GameObject's own Camera;
            // GetComponent returns null if there is none.
            CurrentCamera = gameObject.GetComponent<Camera>();
        }
        private void OnApplicationFocus(bool focus)
        {
            // Unity passes false when focus is lost, which stops rendering, and true when focus
            // returns.
            CurrentCamera.enabled = focus;
        }
        #endregion
    }
}
