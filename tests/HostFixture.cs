/*
 * Gives xUnit tests a base that drives a simulated player: each test instance points persistent
 * data at a new temporary folder and boots into the Boot scene. Helpers find objects by path, and
 * each input helper runs frames afterwards so the scene reacts before assertions. Parallel runs
 * are disabled because the player, scene manager and data path are shared static state.
 */
using System.IO;
using Solitaire.Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Solitaire.Tests
{
    // Base of the tests: a fresh player (no objects, an empty profiles folder) that starts in Boot, as the Host does.
    public abstract class HostFixture
    {
        /// <summary>
        /// Runs once, before any instance boots.
        /// </summary>
        static HostFixture()
        {
            SceneRegistry.RegisterAll();
            Debug.Quiet = true;
        }
        protected HostFixture()
        {
            // Set before Boot, so profiles are read from this test's empty folder and not a
            // previous test's.
            Application.persistentDataPath = Directory.CreateTempSubdirectory("solitaire").FullName;
            Boot();
        }
        // A fresh start: nothing but the Boot scene, the profiles read back from the folder
        protected static void Boot()
        {
            Player.Reset();
            SceneManager.LoadScene("Boot");
            Player.Frame();
        }
        protected static Profile Profile => ProfilesController.Instance.CurrentProfile;
        protected static void Load(string scene)
        {
            SceneManager.LoadScene(scene);
            Frames();
        }
        protected static void Frames(int count = 3)
        {
            for (int i = 0; i < count; i++)
            {
                Player.Frame();
            }
        }
        protected static GameObject Find(string path)
        {
            GameObject go = HostScreen.Find(path);
            // Fails here, naming the path, instead of a null reference later.
            Assert.True(go != null, "no object " + path);
            return go;
        }
        /// <summary>
        /// A found object lacking the component gives null.
        /// </summary>
        protected static T Get<T>(string path) where T : Component => Find(path).GetComponent<T>();
        protected static string Text(string path) => Get<TMPro.TMP_Text>(path).text;
        protected static bool Shown(string path) => Find(path).activeInHierarchy;
        protected static void Click(string path)
        {
            Player.Click(Find(path));
            Frames();
        }
        protected static void Enter(string path)
        {
            Player.Enter(Find(path));
            Frames();
        }
        protected static void Exit(string path)
        {
            Player.Exit(Find(path));
            Frames();
        }
        protected static void Key(KeyCode key)
        {
            Player.PressKey(key);
            Frames();
        }
    }
}
