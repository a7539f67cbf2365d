/*
 * Builds the boot scene in code and sets by hand the fields a scene file would have filled: the
 * camera, the profiles controller with its hidden window of three profile buttons, one looping or
 * one-shot AudioSource per AudioKey, the loading screen, the hidden cheat windows, the logo and
 * the Play button that loads the Map scene. Build creates each object and component. Stated adds
 * the button state sprites, Localized attaches a LocalizationModule with a string key, and Set
 * writes private fields through reflection.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Solitaire.Host
{
    // The first scene: the objects that live across scenes, the logo and the loader button.
    public static class BootScene
    {
        public static void Create()
        {
            MainCamera();
            Build.Add<Game>("Game");
            ProfilesController profiles = Build.Add<ProfilesController>("ProfilesController");
            profiles.ComicsIds = new List<int> { 1, 2, 3, 4, 5 };
            // Build.Window creates the window inactive under the profiles controller, so it stays
            // hidden until the Profiles button below activates it.
            GameObject window = Build.Window("Profiles Window", profiles.transform);
            profiles.ProfileButtons = new List<ProfileButton>();
            // Three buttons, named Profile 1 to Profile 3, are added to ProfileButtons in that
            // order.
            for (int i = 1; i <= 3; i++)
            {
                // Build.Button gives the object an Image and a Button, so the GetComponent calls
                // below find them on the same object as the ProfileButton.
                ProfileButton button = Build.Button("Profile " + i, window.transform).gameObject.AddComponent<ProfileButton>();
                button.GetComponent<Button>().onClick.AddListener(button.SelectProfile);
                button.ProfileButtonImage = button.GetComponent<Image>();
                button.ProfileButtonText = Build.Text("Text", button.transform);
                button.NormalProfileColor = Color.white;
                button.SelectedProfileColor = new Color(1, 0.8f, 0, 1);
                profiles.ProfileButtons.Add(button);
            }
            Stated(Build.Button("Close", window.transform, () => window.SetActive(false)));
            Localized("Text", Build.Button("Profiles", null, () => window.SetActive(true)).transform, "profiles_txt");

            AudioController audio = Build.Add<AudioController>("AudioController");
            foreach (AudioKey key in Enum.GetValues(typeof(AudioKey)))
            {
                AudioSource source = Build.Add<AudioSource>(key.ToString(), audio.transform);
                // Only keys from TitleTrack through GameplayTrack4, in enum order, loop;
                // AudioController.Refresh uses the same range to choose music volume over sound
                // volume.
                source.loop = key >= AudioKey.TitleTrack && key <= AudioKey.GameplayTrack4;
                audio.AudioObjects.Add(new AudioObject { Key = key, Source = source });
            }
            // Find reaches the entry made in the loop above, so the title track starts while the
            // boot scene is still being built.
            audio.AudioObjects.Find(a => a.Key == AudioKey.TitleTrack).Source.Play();

            LoadingScreen loading = Build.Add<LoadingScreen>("Loading Screen");
            loading.Canvas = loading.gameObject.AddComponent<Canvas>();
            loading.Animator = loading.gameObject.AddComponent<Animator>();
            loading.Animator.AddClip("Disabled", 0.5f, a => a.GetComponent<LoadingScreen>().LoadingObject.SetActive(false));
            // Created inactive, so its background and localized text stay hidden until it is
            // activated; the Disabled clip deactivates it again.
            loading.LoadingObject = Build.Object("Loading", loading.transform, false);
            Build.Image("Background", loading.LoadingObject.transform, "Textures/Loading/Background");
            Localized("Text", loading.LoadingObject.transform, "loading_txt");

            Cheats cheats = Build.Add<Cheats>("Cheats");
            // These windows exist only as private fields of Cheats, so Set writes them; each
            // starts inactive and holds its key list as plain text.
            Set(cheats, "mapWindowObject", CheatsWindow("Map Cheats", cheats.transform, "Num+: +500 of every currency\nNum0: open every world and level\nNum1: pass the level\nNum2: find every item"));
            Set(cheats, "gameplayWindowObject", CheatsWindow("Gameplay Cheats", cheats.transform, "Num+: +500 of every currency\nNum0, Num1: clear the field"));

            LogoController logo = Build.Add<LogoController>("Logo");
            logo.CurrentImage = logo.gameObject.AddComponent<Image>();
            logo.Logos = new List<LogoObject> { Logo("English") };
            LoaderController loader = Build.Add<LoaderController>("Loader");
            Stated(Build.Button("Play", loader.transform, () => loader.LoadScene(Scenes.Map)));
            // GetChild(0) is the Play button, the loader's only child, so the label is placed
            // inside the button.
            Localized("Text", loader.transform.GetChild(0), "play_txt");
        }

        // Every scene's camera
        public static void MainCamera()
        {
            GameObject camera = Build.Object("Main Camera");
            // Camera.main looks for this tag.
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            camera.AddComponent<MainCameraController>();
        }

        // A button whose sprite follows the pointer (ButtonState)
        public static Button Stated(Button button)
        {
            // Resources.Load gives null for a missing asset, which leaves that state without a
            // sprite.
            ButtonState state = button.gameObject.AddComponent<ButtonState>();
            state.Normal = Resources.Load<Sprite>("Textures/Buttons/Button Normal");
            state.Hover = Resources.Load<Sprite>("Textures/Buttons/Button Hover");
            state.Pressed = Resources.Load<Sprite>("Textures/Buttons/Button Pressed");
            state.Disable = Resources.Load<Sprite>("Textures/Buttons/Button Disable");
            return button;
        }

        // A text that LocalizationModule fills from the strings at Start
        public static TMPro.TextMeshProUGUI Localized(string name, Transform parent, string key)
        {
            TMPro.TextMeshProUGUI text = Build.Text(name, parent);
            LocalizationModule module = text.gameObject.AddComponent<LocalizationModule>();
            module.Key = key;
            module.LocalizableText = text;
            return text;
        }

        // A [SerializeField] that has no property
        static void Set(object target, string field, object value)
        {
            // Only non-public instance fields of the runtime type are searched; a public or
            // misspelt name makes GetField return null, and SetValue then throws
            // NullReferenceException.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }

        static GameObject CheatsWindow(string name, Transform parent, string text)
        {
            GameObject window = Build.Object(name, parent, false);
            Build.Text("Text", window.transform, text);
            return window;
        }

        static LogoObject Logo(string language)
        {
            LogoObject logo = new LogoObject { Image = Resources.Load<Sprite>("Textures/Logos/Logo " + language) };
            Set(logo, "key", language);
            return logo;
        }
    }
}
