/*
 * Runs the map screen, which switches between a worlds view and a levels view. Initalize shows the
 * first tutorial page whose IsAvailable returns true and then clears Game.OpenLevelsWindow, so the
 * levels view does not open over the page. With no page shown, a set flag opens the levels view
 * and is cleared, so this happens once per request. EnableLevels fills the levels view for the
 * profile's current world and always puts the worlds view in the opposite state. Awake publishes
 * the component through the static Instance.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

namespace Solitaire
{
    public class MapController : MonoBehaviour
    {
        private static MapController instance;

        [Space]
        [SerializeField] private GameObject worldsObject;
        [Space]
        [SerializeField] private GameObject levelsObject;

        [Space]
        [SerializeField] private List<MapWorld> worlds;
        [Space]
        [SerializeField] private List<MapLevel> levels;

        [Space]
        [SerializeField] private TMP_Text worldNameText;

        [Space]
        [SerializeField] private GameObject worldLockTextPanelObject;

        public static MapController Instance { get => instance; set => instance = value; }
        public GameObject WorldsObject { get => worldsObject; set => worldsObject = value; }
        public GameObject LevelsObject { get => levelsObject; set => levelsObject = value; }
        public List<MapWorld> Worlds { get => worlds; set => worlds = value; }
        public List<MapLevel> Levels { get => levels; set => levels = value; }
        public TMP_Text WorldNameText { get => worldNameText; set => worldNameText = value; }
        public GameObject WorldLockTextPanelObject { get => worldLockTextPanelObject; set => worldLockTextPanelObject = value; }

        private void Awake()
        {
            Instance = this;
        }

        public void Initalize()
        {           
            for (int i = 0; i < TutorialController.Instance.Pages.Count; i++)
            {
                if (TutorialController.Instance.Pages[i].IsAvailable())
                {
                    TutorialController.Instance.EnablePage(TutorialController.Instance.Pages[i].Id);
                    Game.Instance.OpenLevelsWindow = false;
                    break;
                }
            }

            if (Game.Instance.OpenLevelsWindow)
            {
                Game.Instance.OpenLevelsWindow = false;

                EnableLevels(true);
            }
        }

        public void LoadScene(string name)
        {
            ScenesController.LoadSceneAsync(name);
        }
        public void EnableOptionsWindow(bool value)
        {
            OptionsController.Instance.EnableOptionsWindows(value);
        }
        public void EnableWorlds(bool value)
        {
            WorldsObject.SetActive(value);
        }
        /// <summary>
        /// Levels is set to value and worlds to its opposite, so exactly one of the two views is
        /// active after the call.
        /// </summary>
        public void EnableLevels(bool value)
        {
            if (value)
            {
                // Fills the "%s" placeholder of the localized window title with the profile's
                // current world number.
                WorldNameText.text = Localizator.GetRegexText("world_window_name", "%s", ProfilesController.Instance.CurrentProfile.CurrentWorld.ToString());

                for (int i = 0; i < Levels.Count; i++)
                {
                    // Each level is initialized before its LevelData is read in the check below.
                    Levels[i].Initialize();
                    // The lock notice turns on if any level is passed with zero stars, and the
                    // activeInHierarchy check skips further tests once it is showing. Nothing here
                    // turns it off; only EnableLevels(false) does.
                    if(!WorldLockTextPanelObject.activeInHierarchy && Levels[i].LevelData.IsPassed && Levels[i].LevelData.StarsCount == 0)
                    {
                        WorldLockTextPanelObject.SetActive(true);
                    }
                }
                LevelsObject.SetActive(value);
            }
            else
            {
                WorldLockTextPanelObject.SetActive(value);
                LevelsObject.SetActive(value);
            }
            WorldsObject.SetActive(!value);
        }
    }
}
