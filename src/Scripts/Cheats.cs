/*
 * Debug shortcuts that change progress and toggle cheat windows from the keyboard. Awake keeps the
 * object across scene loads only when a file named Cheats exists in the data folder or the folder
 * above it, and destroys it otherwise. Update then polls keys every frame. F1 toggles the window
 * for the current scene and KeypadPlus adds currency. Keypad0 to Keypad2 change the current
 * profile or finish the running game, depending on whether Map or Gameplay is active.
 */
using UnityEngine;
using System.IO;

namespace Solitaire
{
    public class Cheats : MonoBehaviour
    {
        #region Fields
        [SerializeField]
        private GameObject mapWindowObject = null;

        [Space]
        [SerializeField]
        private GameObject gameplayWindowObject = null;
        #endregion

        #region Unity methods
        private void Awake()
        {
            // Either location is accepted, so the marker file can sit inside the data folder or
            // beside it.
            if (File.Exists(Application.dataPath + "/Cheats") == true)
            {
                DontDestroyOnLoad(gameObject);
            }
            else if (File.Exists(Application.dataPath + "/../Cheats") == true)
            {
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                Debug.LogError("Cheats deastroy");
                Destroy(gameObject);
            }
        }

        private void Update()
        {
            #region Base cheats
            if (Input.GetKeyDown(KeyCode.F1) == true)
            {
                if (ScenesController.GetActiveSceneName() == Scenes.Map)
                {
                    // Showing one window always hides the other; in Minigame or any other scene
                    // both are hidden.
                    mapWindowObject.SetActive(!mapWindowObject.activeInHierarchy);
                    gameplayWindowObject.SetActive(false);
                }
                else if (ScenesController.GetActiveSceneName() == Scenes.Gameplay)
                {
                    mapWindowObject.SetActive(false);
                    gameplayWindowObject.SetActive(!gameplayWindowObject.activeInHierarchy);
                }
                else if (ScenesController.GetActiveSceneName() == Scenes.Minigame)
                {
                    mapWindowObject.SetActive(false);
                    gameplayWindowObject.SetActive(false);
                }
                else
                {
                    mapWindowObject.SetActive(false);
                    gameplayWindowObject.SetActive(false);
                }
            }

            if (Input.GetKeyDown(KeyCode.KeypadPlus) == true)
            {
                // Loops over every currency type below the EnumCount entry and adds 500 of each.
                for (int i = 0; i < (int)CurrencyTypes.EnumCount; i++)
                {
                    ProfilesController.Instance.CurrentProfile.AddCurrency((CurrencyTypes)i, 500);
                }
            }
            #endregion

            #region World cheats
            else if (Input.GetKeyDown(KeyCode.Keypad0) == true)
            {
                // This chain hangs off the KeypadPlus check, so Keypad0, Keypad1 and Keypad2 are
                // read only in frames where KeypadPlus was not pressed.
                if (ScenesController.GetActiveSceneName() == Scenes.Map)
                {
                    for (int i = 0; i < Game.Instance.WorldCount; i++)
                    {
                        // World and level numbers given to the profile are 1-based, hence i + 1
                        // and j + 1. With WorldCount 3 and LevelInWorldCount 10, this sets worlds
                        // 1..3 and their 30 levels.
                        ProfilesController.Instance.CurrentProfile.SetWorldData(i + 1, true);

                        for (int j = 0; j < Game.Instance.LevelInWorldCount; j++)
                        {
                            ProfilesController.Instance.CurrentProfile.SetLevelData(i + 1, j + 1, true, 3, true);
                        }
                    }

                    // Reloading the Map scene makes it show the changed profile.
                    ScenesController.LoadScene(Scenes.Map);
                }
                else if (ScenesController.GetActiveSceneName() == Scenes.Gameplay)
                {
                    // In Gameplay, Keypad0 and Keypad1 start the same coroutine on the gameplay
                    // controller.
                    StartCoroutine(GameplayController.Instance.MoveCardsToFinishPosition());
                }
            }
            else if (Input.GetKeyDown(KeyCode.Keypad1) == true)
            {
                if (ScenesController.GetActiveSceneName() == Scenes.Map)
                {
                    // Sets data for the furthest reachable level, makes it current and calls
                    // IncreaseLevel before the map reloads.
                    ProfilesController.Instance.CurrentProfile.SetLevelData(ProfilesController.Instance.CurrentProfile.MaximumAvailableWorld, ProfilesController.Instance.CurrentProfile.MaximumAvailableLevel, true, 3, true);

                    ProfilesController.Instance.CurrentProfile.CurrentWorld = ProfilesController.Instance.CurrentProfile.MaximumAvailableWorld;
                    ProfilesController.Instance.CurrentProfile.CurrentLevel = ProfilesController.Instance.CurrentProfile.MaximumAvailableLevel;
                    ProfilesController.Instance.CurrentProfile.IncreaseLevel();

                    ScenesController.LoadScene(Scenes.Map);
                }
                else if (ScenesController.GetActiveSceneName() == Scenes.Gameplay)
                {
                    StartCoroutine(GameplayController.Instance.MoveCardsToFinishPosition());
                }
            }
            else if (Input.GetKeyDown(KeyCode.Keypad2) == true)
            {
                if (ScenesController.GetActiveSceneName() == Scenes.Map)
                {
                    for (int i = 0; i < ProfilesController.Instance.CurrentProfile.CollectedItems.Count; i++)
                    {
                        ProfilesController.Instance.CurrentProfile.CollectedItems[i].Achieved = true;
                    }

                    // After flagging every collected item as achieved, this branch saves the
                    // profiles explicitly.
                    ProfilesController.Instance.SaveProfilesData();
                }
            }
            #endregion
        }
        #endregion
    }
}
