/*
 * Shows or hides the options window; the last instance to wake becomes the static Instance through
 * which other code reaches it.
 */
using UnityEngine;

namespace Solitaire
{
    public class OptionsController : MonoBehaviour
    {
        private static OptionsController instance;

        [Space]
        [SerializeField] private GameObject optionsWindowObject;

        public static OptionsController Instance { get => instance; set => instance = value; }
        public GameObject OptionsWindowObject { get => optionsWindowObject; set => optionsWindowObject = value; }

        private void Awake()
        {
            Instance = this;
        }

        public void EnableOptionsWindows(bool value)
        {
            OptionsWindowObject.SetActive(value);
        }
    }
}
