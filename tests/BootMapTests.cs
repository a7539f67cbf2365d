/*
 * Drives the Boot, Map and Workshop scenes through Player and checks the profile, the shown
 * objects and the active scene afterwards. Each test sets profile state first, then boots or loads
 * a scene, then sends clicks, hovers, key presses or focus changes and advances time with
 * Player.Run or Player.Frame. Player.Run turns seconds into frames of the fixed 0.02 s step, so
 * Run(4f) is 200 frames and Run(1f) is 50. Two tests point Application.dataPath at a temporary
 * folder and set it back in a finally block, because that path is static and shared by every later
 * test.
 */
using System;
using System.IO;
using System.Linq;
using Solitaire.Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Solitaire.Tests
{
    // The Boot, Map and Workshop scenes as the Host builds them, driven by clicks, hovers and keys.
    public class BootMapTests : HostFixture
    {
        /// <summary>
        /// Reads one level's XML from Resources under Application.dataPath, so expected values come
        /// from the level data itself; File.ReadAllText throws if that level file does not exist.
        /// </summary>
        private static string LevelXml(int world, int level) => File.ReadAllText(Application.dataPath + "/Resources/Levels/World " + world + "/Level " + level + ".xml");
        /// <summary>
        /// Gives the audio source the controller holds for a key, so tests can check its volume or
        /// whether it is playing.
        /// </summary>
        private static AudioSource Sound(AudioKey key) => AudioController.Instance.AudioObjects.Find(a => a.Key == key).Source;

        // The map with its comics and tutorial pages already seen
        private static void Map()
        {
            // Must come before the load: with a comic or map tutorial page still unseen, the map
            // opens that instead, as the comic and tutorial tests below show.
            SeeComicsAndMapTutorial();
            Load("Map");
        }

        private static void SeeComicsAndMapTutorial()
        {
            // Comics 1 to 5 are marked seen and map tutorial pages 1 and 2 achieved, so nothing
            // covers the map when it loads.
            for (int i = 1; i <= 5; i++)
            {
                Profile.SetComicsShowedStateWithId(i, true);
            }
            Profile.TutorialPagesOnMapStates.AddRange(new[] { new AchievedObject(1, true), new AchievedObject(2, true) });
        }

        [Fact]
        public void BootKeepsItsObjectsAndTheLoaderGoesToTheMapThroughTheLoadingScreen()
        {
            Assert.Equal("Solitaire", Localizator.GetText("windowname_pc"));
            Assert.Equal("Textures/Logos/Logo " + Game.Instance.Language, Get<Image>("Logo").sprite.name);

            Click("Loader/Play");
            Assert.True(Shown("Loading Screen/Loading"));
            // Right after the click the loading screen is up but Boot is still active; the scene
            // only switches during the frames that follow.
            Assert.Equal("Boot", ScenesController.GetActiveSceneName());
            // 200 frames of 0.02 s, enough for the loading screen to finish and the Map to be
            // built.
            Player.Run(4f);

            Assert.Equal("Map", ScenesController.GetActiveSceneName());
            Assert.Equal("Boot", ScenesController.LastActiveScene);
            Assert.False(Shown("Loading Screen/Loading"));
            // A Unity object converts to false once it is destroyed, so this shows the Boot
            // singletons outlived the scene change.
            Assert.True(Game.Instance && ProfilesController.Instance && AudioController.Instance && LoadingScreen.Instance);
            Assert.NotNull(HostScreen.Find("Map/Worlds/World 1"));
        }

        [Fact]
        public void ALevelClickedAsSoonAsTheMapShowsWaitsForItsOwnLoading()
        {
            SeeComicsAndMapTutorial();
            Click("Loader/Play");
            // Steps single frames until the Map is active, giving up after 300 frames (6 s), so
            // the clicks land as early as possible.
            for (int i = 0; i < 300 && ScenesController.GetActiveSceneName() != "Map"; i++)
            {
                Player.Frame();
            }
            // One more frame so the Map's new behaviours get Start, which Player calls only in the
            // frame after the scene was built.
            Player.Frame();

            Click("Map/Worlds/World 1");
            Click("Map/Levels/Level 1");
            // After 50 frames the level is still loading and the Map stays active; the next 150
            // bring the total to 200 and reach Gameplay.
            Player.Run(1f);
            Assert.Equal("Map", ScenesController.GetActiveSceneName());
            Player.Run(3f);
            Assert.Equal("Gameplay", ScenesController.GetActiveSceneName());
        }

        [Fact]
        public void TheLogoFileOfTheLanguageIsShownOnceItIsRead()
        {
            // The temporary data folder holds only the language's strings and a logo file, so the
            // logo can come from nothing else; only the sprite's name is checked.
            string data = Application.dataPath, root = Directory.CreateTempSubdirectory("solitaire").FullName;
            string language = root + "/Assets/Resources/Localization/" + Game.Instance.Language;
            Directory.CreateDirectory(language);
            File.Copy(data + "/Resources/Localization/" + Game.Instance.Language + "/strings.xml", language + "/strings.xml");
            File.WriteAllText(language + "/gameLogo.png", "");
            // dataPath is static and shared, so the finally block sets it back even when an
            // assertion fails.
            Application.dataPath = root + "/Assets";
            try
            {
                Boot();
                Frames();
                Assert.Equal("gameLogo", Get<Image>("Logo").sprite.name);
            }
            finally
            {
                Application.dataPath = data;
            }
        }

        [Fact]
        public void NewPlayerGetsAFirstProfileThatComesBackAfterASaveAndAFreshLoad()
        {
            // A fresh profile opens only world 1 and its first level, with no currency, no items,
            // shirt and suit index 1 and both volumes at 1.
            Assert.True(Profile.GetWorldData(1).IsOpen && Profile.GetLevelData(1, 1).IsOpen);
            Assert.False(Profile.GetWorldData(2).IsOpen || Profile.GetLevelData(1, 2).IsOpen);
            Assert.All(Profile.Currencies, c => Assert.Equal(0, c.Quantity));
            Assert.All(Profile.CollectedItems, i => Assert.False(i.Achieved));
            Assert.Equal((1, 1, 1f, 1f), (Profile.SelectedShirtIndex, Profile.SelectedSuitIndex, Profile.MusicVolumeValue, Profile.SoundVolumeValue));

            Profile.SetLevelData(1, 1, true, 3, true);
            Profile.AddCurrency(CurrencyTypes.Coins, 120);
            Profile.CollectedWildCards.Add(new GameplayCardState(new Vector3(1, 2, 3), Quaternion.Euler(new Vector3(0, 0, 30)), Quaternion.identity, CardSuits.Clubs, CardValues.Joker, false, true, true, 2, CardEffects.Blank, 0));
            Profile.SetWorldDoneComboOfCount(1, 5, 2);
            // Saving and then booting again reloads the profiles, so the values below must have
            // survived the save.
            ProfilesController.Instance.SaveProfilesData();
            Boot();

            Assert.Equal(3, Profile.GetLevelData(1, 1).StarsCount);
            Assert.Equal(120, Profile.GetCurrency(CurrencyTypes.Coins).Quantity);
            // SetWorldDoneComboOfCount(1, 5, 2) above is read back as entry 5 of world 1 holding
            // 2.
            Assert.Equal(2, Profile.GetWorldData(1).DoneComboOfCount[5]);
            GameplayCardState card = Assert.Single(Profile.CollectedWildCards);
            // The card's position, its 30 degree rotation and layer 2 must come back exactly as
            // saved.
            Assert.Equal((new Vector3(1, 2, 3), Quaternion.Euler(new Vector3(0, 0, 30)), 2), (card.Position, card.Rotation, card.Layer));
        }

        [Fact]
        public void ProfileButtonMakesItsProfileCurrentAndShowsItSelected()
        {
            // The second profile is saved and the game booted again, so the profiles window is
            // built from a list of two.
            ProfilesController.Instance.ProfilesData.Profiles.Add(new Profile { Name = "Second" });
            ProfilesController.Instance.SaveProfilesData();
            Boot();
            Click("Profiles");
            Assert.Equal("Second", Text("ProfilesController/Profiles Window/Profile 2/Text"));
            // With two profiles there is no third button shown.
            Assert.False(Shown("ProfilesController/Profiles Window/Profile 3"));

            Click("ProfilesController/Profiles Window/Profile 2");

            Assert.Equal("Second", Profile.Name);
            ProfileButton[] buttons = ProfilesController.Instance.ProfileButtons.ToArray();
            // Button index 1 belongs to the second profile, and only it takes the selected colour.
            Assert.Equal(buttons[1].SelectedProfileColor, buttons[1].ProfileButtonText.color);
            Assert.Equal(buttons[0].NormalProfileColor, buttons[0].ProfileButtonText.color);
        }

        [Fact]
        public void WorldButtonsCountStarsAndObjectivesAndOpenOnlyAnOpenWorld()
        {
            Profile.SetLevelData(1, 1, true, 3, true);
            Profile.SetLevelData(1, 2, true, 2, true);
            // World 1's first objective is met by setting the stars collected to its parameter,
            // which the map counts as one objective done.
            Profile.SetWorldStarsCollectedCount(1, Game.Instance.GetWorldObjective(1).Objectives[0].Parameter);
            Map();

            Assert.Equal("World 1", Text("Map/Worlds/World 1/Name"));
            // 5 is the 3 + 2 stars of the two passed levels.
            Assert.Equal("5/120", Text("Map/Worlds/World 1/Stars"));
            Assert.Equal("1/" + Game.Instance.GetWorldObjective(1).Objectives.Count, Text("Map/Worlds/World 1/Objectives"));
            Assert.Equal(Get<MapWorld>("Map/Worlds/World 2").LockStateSprite, Get<Image>("Map/Worlds/World 2/Lock").sprite);

            // World 2 is locked, so its click leaves the levels window hidden.
            Click("Map/Worlds/World 2");
            Assert.False(Shown("Map/Levels"));
            Click("Map/Worlds/World 1");
            Assert.True(Shown("Map/Levels"));
            Assert.False(Shown("Map/Worlds"));
        }

        [Fact]
        public void AWorldObjectiveIsCountedDoneAlikeOnTheMapAndInTheLevel()
        {
            // Setting the done combo count to the MakeCombo objective's parameter completes just
            // that objective, so the map shows 1 of 4.
            Profile.SetWorldDoneComboCount(1, Game.Instance.GetWorldObjective(1).Objectives.First(o => o.Type == ObjectiveTypes.MakeCombo).Parameter);
            Map();
            Assert.Equal("1/4", Text("Map/Worlds/World 1/Objectives"));

            Load("Gameplay");
            // 150 frames for the level to load and start before its objectives window is opened.
            Player.Run(3f);
            Click("Canvas/Objectives Button");
            // Exactly one objective is struck through in the level, matching the map's count.
            Assert.Single(GameplayController.Instance.StrikethroughObjects, o => o.activeSelf);
        }

        [Fact]
        public void LevelButtonsShowTheirStateAndAnOpenOneStartsItsLevel()
        {
            // Level 1 is passed with 2 stars, level 2 is open but not passed, and level 3 is left
            // untouched.
            Profile.SetLevelData(1, 1, true, 2, true);
            Profile.SetLevelData(1, 2, true, 0, false);
            Profile.MaximumAvailableLevel = 2;
            Map();
            Click("Map/Worlds/World 1");

            MapLevel done = Get<MapLevel>("Map/Levels/Level 1"), ready = Get<MapLevel>("Map/Levels/Level 2"), locked = Get<MapLevel>("Map/Levels/Level 3");
            Assert.Equal(done.DoneIconSprite, done.MainImage.sprite);
            Assert.Equal(2, done.StarsObjects.Count(s => s.activeSelf));
            Assert.Equal(ready.ReadyIconSprite, ready.MainImage.sprite);
            Assert.Equal("2", Text("Map/Levels/Level 2/Text"));
            Assert.Equal(locked.LockIconSprite, locked.MainImage.sprite);
            Assert.False(Shown("Map/Levels/Level 3/Text"));
            // For each of the 40 levels of world 1, the Item marker shows exactly when that
            // level's XML has an ObjectIDInLevel element.
            Assert.All(Enumerable.Range(1, 40), l => Assert.Equal(LevelXml(1, l).Contains("<ObjectIDInLevel>"), Shown("Map/Levels/Level " + l + "/Item")));

            // A locked level does nothing: after 200 frames the Map is still active.
            Click("Map/Levels/Level 3");
            Player.Run(4f);
            Assert.Equal("Map", ScenesController.GetActiveSceneName());
            Click("Map/Levels/Level 2");
            Player.Run(4f);
            Assert.Equal("Gameplay", ScenesController.GetActiveSceneName());
            Assert.Equal(2, Profile.CurrentLevel);
            Assert.NotEmpty(GameplayController.Instance.CardsOnThePlayingField);
        }

        [Fact]
        public void ADueMapTutorialPageShowsOnceAndTheNextVisitOpensTheLevels()
        {
            // Only comic 1 is seen, so loading the Map shows tutorial page 1 at once, marked
            // achieved as soon as it shows.
            Profile.SetComicsShowedStateWithId(1, true);
            Load("Map");
            Assert.Equal("Welcome to the map!", Text("Dialogs/Background/Text"));
            Assert.True(Profile.GetTutorialPagesOnMapStatesWithId(1).Achieved);
            Player.Run(1f);
            Click("Dialogs/Background");
            Assert.Equal("Click an open level to play it.", Text("Dialogs/Background/Text"));
            // Previous goes back to the first page; Skip then closes the dialog.
            Click("Dialogs/Background/Previous");
            Assert.Equal("Welcome to the map!", Text("Dialogs/Background/Text"));
            Click("Dialogs/Background/Skip");
            Assert.False(Shown("Dialogs/Background"));

            // With the page already seen, the next visit shows no dialog and OpenLevelsWindow
            // opens the levels window straight away.
            Game.Instance.OpenLevelsWindow = true;
            Load("Map");
            Assert.False(Shown("Dialogs/Background"));
            Assert.True(Shown("Map/Levels"));
        }

        [Fact]
        public void TheComicOfTheReachedLevelPlaysOnceAndItsEndRunsTheMapsInitalize()
        {
            // No comic has been seen, so the Map puts up a clone of Comics 1 and marks it seen
            // before any click.
            Load("Map");
            Comics comics = Get<Comics>("Comics/Comics 1(Clone)");
            Assert.True(Game.Instance.AnyWindowActive);
            Assert.Equal(Localizator.GetText("comics_1_step_1_txt"), comics.ComicsText.text);
            Assert.True(Profile.GetComicsShowedStateWithId(1).Achieved);
            // Each Next shows Frames[i - 1] with the text keyed comics_1_step_i_txt: the first
            // click shows Frames[1] with comics_1_step_2_txt.
            for (int i = 2; i <= comics.Frames.Count; i++)
            {
                Click("Comics/Comics 1(Clone)/Next");
                Assert.True(comics.Frames[i - 1].activeSelf);
                Assert.Equal(Localizator.GetText("comics_1_step_" + i + "_txt"), comics.ComicsText.text);
            }
            // The Next after the last frame removes the comic and lets the Map go on to its
            // tutorial dialog.
            Click("Comics/Comics 1(Clone)/Next");

            Assert.Null(HostScreen.Find("Comics/Comics 1(Clone)"));
            Assert.True(Shown("Dialogs/Background"));
            Assert.Equal("Welcome to the map!", Text("Dialogs/Background/Text"));
            // A second visit shows no comic, as comic 1 is marked seen.
            Load("Map");
            Assert.Null(HostScreen.Find("Comics/Comics 1(Clone)"));
        }

        [Fact]
        public void ClickingAFoundItemWearsItAndClickingItWornTakesItOff()
        {
            // Items 3 and 14 are found and 3 is worn, so only 14 is in the collected list and the
            // place after it is locked.
            Profile.SetItemStateWithId(3, true);
            Profile.SetItemStateWithId(14, true);
            Profile.ClothedItemsIds.Add(3);
            Map();
            InventoryController inventory = InventoryController.Instance;
            Assert.Equal(14, inventory.CollectedInventoryItems[0].InventoryItemData.Id);
            Assert.True(inventory.CollectedInventoryItems[1].IsLock);
            Assert.True(Shown("Inventory/Character/Inventory Item 3"));
            Assert.True(Shown("Inventory/Character/Body 1"));

            Assert.Equal("Textures/Inventory/Items/Inventory Item 14", Get<Image>("Inventory/Items/Item 1/Item").sprite.name);

            // Wearing 14 takes 3 off: the worn list becomes just 14, the body slot shows 14 and 3
            // goes back to the first place in the collected list.
            Click("Inventory/Items/Item 1");
            Assert.Equal(new[] { 14 }, Profile.ClothedItemsIds);
            Assert.Equal("Textures/Inventory/Items/Inventory Item 14", Get<Image>("Inventory/Body/Item").sprite.name);
            Assert.Equal(14, Get<InventoryItem>("Inventory/Body").InventoryItemData.Id);
            Assert.Equal(3, inventory.CollectedInventoryItems[0].InventoryItemData.Id);
            Assert.True(Shown("Inventory/Character/Body 2") && Shown("Inventory/Character/Inventory Item 14"));
            Assert.False(Shown("Inventory/Character/Inventory Item 3"));
            // Item 14 brings a debuff icon that carries its id.
            Assert.Equal((14, SkillEffectType.Debuff), (inventory.SkillsDebuffIconObjects[0].SkillEffectId, inventory.SkillsDebuffIconObjects[0].SkillEffectType));
            Assert.True(Sound(AudioKey.EquipItem).isPlaying);

            // Clicking the worn item in the body slot takes it off, bringing back Body 1 and
            // leaving no Buff 1 shown.
            Click("Inventory/Body");
            Assert.Empty(Profile.ClothedItemsIds);
            Assert.True(Shown("Inventory/Character/Body 1"));
            Assert.False(Shown("Inventory/Buff 1"));
        }

        [Fact]
        public void HoveringAFoundItemOrABuffIconShowsItsTexts()
        {
            // Item 5 is found and item 6 is worn, and Buff 1 below is item 6's buff icon.
            Profile.SetItemStateWithId(5, true);
            Profile.ClothedItemsIds.Add(6);
            Map();

            Enter("Inventory/Items/Item 1");
            Assert.Equal(Localizator.GetText("item_5_name"), Text("Inventory/Item Window/Name"));
            // The slot text only has to end with the slot name, so something may come before it.
            Assert.EndsWith(Localizator.GetText("item_5_slot_name"), Text("Inventory/Item Window/Slot"));
            Assert.False(Shown("Inventory/Item Window/Lock"));
            Exit("Inventory/Items/Item 1");
            Assert.False(Shown("Inventory/Item Window"));

            Enter("Inventory/Buff 1");
            Assert.Equal(Localizator.GetText("item_6_buff_effect_txt"), Text("Inventory/Effect Window/Text"));
            Exit("Inventory/Buff 1");
            Assert.False(Shown("Inventory/Effect Window"));
        }

        [Fact]
        public void TheOptionsButtonOpensTheOptionsWindow()
        {
            Map();
            Click("Map/Options");
            Assert.True(Shown("Options/Options Window"));
            // The open options window counts as an active window for the game.
            Assert.True(Game.Instance.AnyWindowActive);
            Click("Options/Options Window/Close");
            Assert.False(Shown("Options/Options Window"));
        }

        [Fact]
        public void TheBackgroundFollowsTheCurrentWorldAndLevel()
        {
            // World 3 open and current with level 5 picks the third background, index 2, and puts
            // the image at x = 400.
            Profile.SetWorldData(3, true);
            Profile.MaximumAvailableWorld = Profile.CurrentWorld = 3;
            Profile.CurrentLevel = 5;
            Map();
            BackgroundController background = UnityEngine.Object.FindObjectOfType<BackgroundController>();
            Assert.Equal(background.Backgrounds[2], background.BackgroundImage.sprite);
            Assert.Equal(new Vector3(400, 0, 0), background.BackgroundImage.transform.localPosition);
        }

        [Fact]
        public void ButtonsChangeTheirLookAndClickAndTheVolumesFollowTheProfile()
        {
            ButtonState play = Get<ButtonState>("Loader/Play");
            Enter("Loader/Play");
            Assert.Equal(play.Hover, play.ButtonImage.sprite);
            Exit("Loader/Play");
            Assert.Equal(play.Normal, play.ButtonImage.sprite);

            // Volumes follow the profile at once, with no frame run between setting and reading
            // them.
            Profile.SoundVolumeValue = 0.5f;
            Profile.MusicVolumeValue = 0.25f;
            Assert.Equal(0.5f, Sound(AudioKey.Click1).volume);
            Assert.Equal(0.25f, Sound(AudioKey.TitleTrack).volume);

            Map();
            ButtonTextState options = Get<ButtonTextState>("Map/Options");
            Enter("Map/Options");
            Assert.Equal(options.Hover, options.ButtonText.color);
            Click("Map/Options");
            Assert.True(Sound(AudioKey.Click1).isPlaying);
        }

        [Fact]
        public void TheScenesTextsComeFromTheStrings()
        {
            Map();
            Assert.Equal(Localizator.GetText("options_txt"), Text("Map/Options/Text"));
            // The loaded string for options_txt must also be Options, which pins the language the
            // strings are read in.
            Assert.Equal("Options", Text("Map/Options/Text"));
        }

        [Fact]
        public void CheatsWorkOnlyWithACheatsFile()
        {
            // With the normal data folder there is no Cheats object.
            Assert.Null(UnityEngine.Object.FindObjectOfType<Cheats>());
            string data = Application.dataPath, root = Directory.CreateTempSubdirectory("solitaire").FullName;
            Directory.CreateDirectory(root + "/Assets");
            // Resources is linked to the real folder so the game still finds its data, while the
            // Cheats file sits beside the temporary Assets folder.
            Directory.CreateSymbolicLink(root + "/Assets/Resources", data + "/Resources");
            File.WriteAllText(root + "/Cheats", "");
            Application.dataPath = root + "/Assets";
            try
            {
                // Boot runs again after the path changes, so this start sees the Cheats file.
                Boot();
                Map();
                Key(KeyCode.F1);
                Assert.True(Shown("Cheats/Map Cheats"));
                Key(KeyCode.KeypadPlus);
                // Every currency but the EnumCount entry becomes 500 after KeypadPlus.
                Assert.All(Profile.Currencies.Where(c => c.Type != CurrencyTypes.EnumCount), c => Assert.Equal(500, c.Quantity));
                Key(KeyCode.Keypad2);
                Assert.All(Profile.CollectedItems, i => Assert.True(i.Achieved));
                Key(KeyCode.Keypad0);
                // Keypad0 opens every world and passes all its levels with 3 stars without leaving
                // the Map.
                Assert.All(Profile.WorldsData, w => Assert.True(w.IsOpen && w.LevelsData.All(l => l.IsPassed && l.StarsCount == 3)));
                Assert.Equal("Map", ScenesController.GetActiveSceneName());
            }
            finally
            {
                Application.dataPath = data;
            }
        }

        [Fact]
        public void TheWorkshopLogsEveryLevelWithATutorialPage()
        {
            // Console.Error is swapped for a StringWriter and Debug.Quiet turned off while the
            // Workshop loads; both are restored in finally so later tests keep their output
            // settings.
            StringWriter log = new StringWriter();
            TextWriter error = Console.Error;
            Console.SetError(log);
            Debug.Quiet = false;
            try
            {
                Load("Workshop");
            }
            finally
            {
                Console.SetError(error);
                Debug.Quiet = true;
            }
            // Expected lines cover worlds 1 to 5 with 40 levels each, in world then level order,
            // keeping levels whose XML has a TutorialPageInLevel element not holding 0; a level
            // holding 3 gives a line World w Level l, one holding 0 gives none.
            string[] expected = Enumerable.Range(1, 5).SelectMany(w => Enumerable.Range(1, 40).Select(l => (w, l)))
                .Where(x => LevelXml(x.w, x.l).Contains("<TutorialPageInLevel>") && !LevelXml(x.w, x.l).Contains("<TutorialPageInLevel>0<"))
                .Select(x => "World " + x.w + " Level " + x.l).ToArray();
            // Keeps the test from passing with an empty log and no matching level.
            Assert.NotEmpty(expected);
            // Split on newlines with empty entries dropped, the log must hold exactly these lines
            // in this order and nothing else.
            Assert.Equal(expected, log.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries));
        }

        [Fact]
        public void EachScenesCameraIsTheMainCameraOfTheLoadingScreen()
        {
            Map();
            // The Map's Main Camera must also be the loading screen canvas's world camera and the
            // camera its controller holds.
            Camera camera = Get<Camera>("Main Camera");
            Assert.Equal(camera, Camera.main);
            Assert.Equal(camera, LoadingScreen.Instance.Canvas.worldCamera);
            Assert.Equal(camera, Get<MainCameraController>("Main Camera").CurrentCamera);

            // the camera is off while the player's window has no focus
            Player.Focus(false);
            // Focus is added as input and only sent as OnApplicationFocus during the next frame,
            // so frames must run before the check.
            Frames();
            Assert.False(camera.enabled);
            Player.Focus(true);
            Frames();
            Assert.True(camera.enabled);
        }
    }
}
