/*
 * Holds the scene names and two ways to change scene. LoadScene switches straight through
 * SceneManager, while LoadSceneAsync hands the name to the LoadingScreen kept in a static
 * property, which must be set before the call.
 */
using UnityEngine.SceneManagement;

namespace Solitaire
{
    /// <summary>
    /// Names of the game's scenes
    /// </summary>
    public static class Scenes
    {
        public const string Map = "Map";
        public const string Gameplay = "Gameplay";
        public const string Minigame = "Minigame";
    }

    /// <summary>
    /// Scene changes: at once or through the loading screen
    /// </summary>
    public static class ScenesController
    {
        #region Fields
        private static LoadingScreen loadingScreen;
        private static string lastActiveScene;
        #endregion

        #region Properties
        public static LoadingScreen LoadingScreen { get => loadingScreen; set => loadingScreen = value; }
        public static string LastActiveScene { get => lastActiveScene; set => lastActiveScene = value; }
        #endregion

        #region Main methods
        /// <summary>
        /// Callers compare this with the Scenes constants; TutorialController checks it against
        /// Scenes.Map.
        /// </summary>
        public static string GetActiveSceneName() => SceneManager.GetActiveScene().name;
        public static void LoadScene(string name) => SceneManager.LoadScene(name);
        public static void LoadSceneAsync(string name) => LoadingScreen.Load(name);
        #endregion
    }
}
