/*
 * Decides at scene start whether a comic should play and spawns at most one. Settings are checked
 * in list order, and the first whose world and level equal the profile's highest available pair,
 * and whose comic is not yet marked shown, is instantiated under Parent. If none matches,
 * EndComicsEvent fires at once, so listeners get the same signal whether a comic plays or not.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Solitaire
{
    public class ComicsController : MonoBehaviour
    {
        private static ComicsController instance = null;

        [Space][SerializeField] private List<ComicsSettings> comicsSettings;
        [Space][SerializeField] private GameObject parent = null;
        [Space][SerializeField] private UnityEvent endComicsEvent = null;

        public static ComicsController Instance
        {
            get { return instance; }
            set { instance = value; }
        }
        public List<ComicsSettings> ComicsSettings
        {
            get { return comicsSettings; }
            set { comicsSettings = value; }
        }
        public GameObject Parent
        {
            get { return parent; }
            set { parent = value; }
        }
        public UnityEvent EndComicsEvent
        {
            get { return endComicsEvent; }
            set { endComicsEvent = value; }
        }

        /// <summary>
        /// Instance is assigned in Awake so it is already set for other scripts' Start methods and
        /// for later calls such as Comics.Close.
        /// </summary>
        private void Awake()
        {
            Instance = this;
        }

        private void Start()
        {
            for (int i = 0; i < ComicsSettings.Count; i++)
            {
                if (ComicsSettings[i].Enable())
                {
                    Create(ComicsSettings[i].MainObject);
                    // Returning here keeps later matches from spawning a second comic and skips
                    // the end event, which the comic raises itself when it closes.
                    return;
                }
            }
            EndComicsEvent.Invoke();
        }

        private void Create(GameObject prefab)
        {
            GameObject newComics = Instantiate(prefab);
            // SetParent keeps the world position, so local scale and position are reset afterwards
            // to place the comic at the parent's origin at unit size.
            newComics.transform.SetParent(Parent.transform);
            newComics.transform.localScale = Vector3.one;
            newComics.transform.localPosition = Vector3.zero;
        }
    }

    [System.Serializable]
    public class ComicsSettings
    {
        [SerializeField] private int world;
        [SerializeField] private int level;
        [SerializeField] private GameObject mainObject = null;

        public int World
        {
            get { return world; }
            set { world = value; }
        }
        public int Level
        {
            get { return level; }
            set { level = value; }
        }
        public GameObject MainObject
        {
            get { return mainObject; }
            set { mainObject = value; }
        }

        /// <summary>
        /// MainObject must carry a Comics component, since its Index is the key for the shown flag
        /// checked here.
        /// </summary>
        public bool Enable()
        {
            int maximumWorld = ProfilesController.Instance.CurrentProfile.MaximumAvailableWorld;
            int maximumLevel = ProfilesController.Instance.CurrentProfile.MaximumAvailableLevel;
            return World == maximumWorld && Level == maximumLevel &&
                !ProfilesController.Instance.CurrentProfile.GetComicsShowedStateWithId(MainObject.GetComponent<Comics>().Index).Achieved;

        }
    }
}
