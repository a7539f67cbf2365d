/*
 * Builds the map scene in code: the camera, a background with one sprite per world, a
 * MapController with five world buttons and forty level buttons inside a levels panel, and an
 * options button and window. Inventory, Comics and Dialogs then add the inventory screen, the
 * world intro comics that end in map.Initalize, and the map's tutorial pages. ComicsPrefab,
 * Dialogs and Page are public because the gameplay scene builds its tutorial through them too.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Solitaire.Host
{
    // The map: worlds and levels, inventory, comics, tutorial pages, options.
    public static class MapScene
    {
        /// <summary>
        /// Six equipment slots. Their order is the order of ClothedInventoryItems, and their count
        /// sets how many buff and debuff icons Icons makes.
        /// </summary>
        static readonly InventoryItemType[] Slots = { InventoryItemType.Head, InventoryItemType.Neck, InventoryItemType.Body, InventoryItemType.Legs, InventoryItemType.LeftArm, InventoryItemType.RightArm };

        public static void Create()
        {
            BootScene.MainCamera();
            BackgroundController background = Build.Add<BackgroundController>("Background");
            background.BackgroundImage = Build.Image("Image", background.transform);
            background.Backgrounds = new List<Sprite>();
            // Backgrounds[w - 1] holds world w's background.
            for (int w = 1; w <= 5; w++)
            {
                background.Backgrounds.Add(Resources.Load<Sprite>("Textures/Backgrounds/Map Background " + w));
            }

            MapController map = Build.Add<MapController>("Map");
            map.WorldsObject = Build.Object("Worlds", map.transform);
            map.Worlds = new List<MapWorld>();
            for (int w = 1; w <= 5; w++)
            {
                MapWorld world = Build.Button("World " + w, map.WorldsObject.transform).gameObject.AddComponent<MapWorld>();
                world.GetComponent<Button>().onClick.AddListener(world.RequestLoadWorld);
                // Worlds sit on one row 200 apart: x is -200 for world 1 and 600 for world 5.
                world.transform.localPosition = new Vector3(-400 + 200 * w, 0);
                world.Id = w;
                world.LockImage = Build.Image("Lock", world.transform);
                world.LockStateSprite = Resources.Load<Sprite>("Textures/Map/World Lock");
                world.UnlockStateSprite = Resources.Load<Sprite>("Textures/Map/World Open");
                world.WorldNameText = Build.Text("Name", world.transform);
                world.StarsCountText = Build.Text("Stars", world.transform);
                world.ObjectivesCountText = Build.Text("Objectives", world.transform);
                map.Worlds.Add(world);
            }
            // The world name, the level buttons, the lock panel and the Back button all live under
            // this panel.
            map.LevelsObject = Build.Object("Levels", map.transform, false);
            map.WorldNameText = Build.Text("World Name", map.LevelsObject.transform);
            map.Levels = new List<MapLevel>();
            for (int l = 1; l <= 40; l++)
            {
                MapLevel level = Build.Button("Level " + l, map.LevelsObject.transform).gameObject.AddComponent<MapLevel>();
                level.GetComponent<Button>().onClick.AddListener(level.RequestLoadLevel);
                // Ten per row, 100 apart, using column (l - 1) % 10 and row (l - 1) / 10. Level 1
                // lands at (-450, 150), level 10 at (450, 150), level 11 at (-450, 50) and level
                // 40 at (450, -150).
                level.transform.localPosition = new Vector3(-450 + 100 * ((l - 1) % 10), 150 - 100 * ((l - 1) / 10));
                level.Id = l;
                level.MainImage = level.GetComponent<Image>();
                level.LockIconSprite = Resources.Load<Sprite>("Textures/Map/Level Lock");
                level.ReadyIconSprite = Resources.Load<Sprite>("Textures/Map/Level Ready");
                level.DoneIconSprite = Resources.Load<Sprite>("Textures/Map/Level Done");
                level.ItemIconObject = Build.Image("Item", level.transform, "Textures/Map/Item Icon").gameObject;
                level.LevelText = Build.Text("Text", level.transform);
                level.StarsObjects = new List<GameObject>();
                for (int s = 1; s <= 3; s++)
                {
                    level.StarsObjects.Add(Build.Image("Star " + s, level.transform, "Textures/Map/Star").gameObject);
                }
                map.Levels.Add(level);
            }
            map.WorldLockTextPanelObject = Build.Object("Lock Panel", map.LevelsObject.transform, false);
            BootScene.Localized("Text", map.WorldLockTextPanelObject.transform, "world_locked_txt");
            // Back calls the map's EnableLevels(false), and the options Close button below
            // likewise calls the map's EnableOptionsWindow(false), not the OptionsController.
            BootScene.Stated(Build.Button("Back", map.LevelsObject.transform, () => map.EnableLevels(false)));
            Button optionsButton = Build.Button("Options", map.transform, () => map.EnableOptionsWindow(true));
            // The options text takes its color from the button's state: white normal, (1, 0.9,
            // 0.5) hover, (0.8, 0.6, 0.2) pressed, grey disabled.
            ButtonTextState textState = optionsButton.gameObject.AddComponent<ButtonTextState>();
            textState.ButtonText = BootScene.Localized("Text", optionsButton.transform, "options_txt");
            textState.CurrentButton = optionsButton;
            textState.Normal = Color.white;
            textState.Hover = new Color(1, 0.9f, 0.5f, 1);
            textState.Pressed = new Color(0.8f, 0.6f, 0.2f, 1);
            textState.Disable = new Color(0.5f, 0.5f, 0.5f, 1);

            OptionsController options = Build.Add<OptionsController>("Options");
            options.OptionsWindowObject = Build.Window("Options Window", options.transform);
            BootScene.Localized("Title", options.OptionsWindowObject.transform, "options_txt");
            BootScene.Stated(Build.Button("Close", options.OptionsWindowObject.transform, () => map.EnableOptionsWindow(false)));

            // The inventory, the comics wired to this map, and the map tutorial are added after
            // the map exists.
            Inventory();
            Comics(map);
            Dialogs();
        }

        static void Inventory()
        {
            InventoryController inventory = Build.Add<InventoryController>("Inventory");
            BootScene.Localized("Title", inventory.transform, "inventory_txt");
            // One item window and one effect window, both hidden, serve every slot and icon below.
            InventoryItemWindow itemWindow = Build.Add<InventoryItemWindow>("Item Window", inventory.transform, false);
            itemWindow.ItemNameText = Build.Text("Name", itemWindow.transform);
            itemWindow.ItemSlotText = Build.Text("Slot", itemWindow.transform);
            itemWindow.ItemBuffEffectText = Build.Text("Buff", itemWindow.transform);
            itemWindow.ItemDebuffEffectText = Build.Text("Debuff", itemWindow.transform);
            itemWindow.LockObject = Build.Image("Lock", itemWindow.transform, "Textures/Inventory/Lock").gameObject;
            SkillEffectIconWindow effectWindow = Build.Add<SkillEffectIconWindow>("Effect Window", inventory.transform, false);
            effectWindow.EffectText = Build.Text("Text", effectWindow.transform);

            Transform character = Build.Object("Character", inventory.transform).transform;
            inventory.BodysObjects = new List<NamedObject>();
            for (int b = 1; b <= 4; b++)
            {
                inventory.BodysObjects.Add(Named("Body " + b, character));
            }
            inventory.InventoryItemsObjects = new List<NamedObject>();
            for (int i = 1; i <= 20; i++)
            {
                // Item 10 has two images, so the list holds 21 entries and items after 10 sit one
                // index further on: item 9 is at index 8, item 11 at index 11.
                foreach (string name in i == 10 ? new[] { "Inventory Item 10 1", "Inventory Item 10 2" } : new[] { "Inventory Item " + i })
                {
                    inventory.InventoryItemsObjects.Add(Named(name, character));
                }
            }

            inventory.ClothedInventoryItems = new List<InventoryItem>();
            foreach (InventoryItemType type in Slots)
            {
                // Worn slots are named after their type, such as "Head" or "RightArm", and keep
                // the order of Slots.
                inventory.ClothedInventoryItems.Add(Slot(type.ToString(), inventory.transform, type, itemWindow));
            }
            Transform items = Build.Object("Items", inventory.transform).transform;
            inventory.CollectedInventoryItems = new List<InventoryItem>();
            for (int i = 1; i <= 20; i++)
            {
                // Twenty collected slots, all of type All.
                inventory.CollectedInventoryItems.Add(Slot("Item " + i, items, InventoryItemType.All, itemWindow));
            }
            inventory.SkillsBuffsIconObjects = Icons("Buff", inventory.transform, effectWindow);
            inventory.SkillsDebuffIconObjects = Icons("Debuff", inventory.transform, effectWindow);
        }

        static NamedObject Named(string name, Transform parent)
        {
            // The image's texture follows its name, so "Body 2" loads "Textures/Inventory/Body 2".
            return new NamedObject { Name = name, MainObject = Build.Image(name, parent, "Textures/Inventory/" + name).gameObject };
        }

        static InventoryItem Slot(string name, Transform parent, InventoryItemType type, InventoryItemWindow window)
        {
            // Each slot shows the shared slot texture with a child "Item" image that has no
            // texture, and gets a box collider.
            InventoryItem slot = Build.Image(name, parent, "Textures/Inventory/Slot").gameObject.AddComponent<InventoryItem>();
            slot.Type = type;
            slot.BoxCollider2D = slot.gameObject.AddComponent<BoxCollider2D>();
            slot.InventoryItemImage = Build.Image("Item", slot.transform);
            slot.InventoryItemWindow = window;
            return slot;
        }

        static List<SkillEffectIcon> Icons(string name, Transform parent, SkillEffectIconWindow window)
        {
            List<SkillEffectIcon> icons = new List<SkillEffectIcon>();
            // One icon per equipment slot, six in all. The icon's own Image is its base state and
            // its "Active" child is its active state.
            for (int i = 1; i <= Slots.Length; i++)
            {
                SkillEffectIcon icon = Build.Image(name + " " + i, parent).gameObject.AddComponent<SkillEffectIcon>();
                icon.gameObject.AddComponent<BoxCollider2D>();
                icon.Animator = icon.gameObject.AddComponent<Animator>();
                icon.SkillEffectBaseStateImage = icon.GetComponent<Image>();
                icon.SkillEffectActiveStateImage = Build.Image("Active", icon.transform);
                icon.SkillEffectIconWindow = window;
                icons.Add(icon);
            }
            return icons;
        }

        static void Comics(MapController map)
        {
            ComicsController comics = Build.Add<ComicsController>("Comics");
            comics.Parent = comics.gameObject;
            comics.EndComicsEvent = new UnityEvent();
            comics.EndComicsEvent.AddListener(map.Initalize);
            comics.ComicsSettings = new List<ComicsSettings>();
            // One comics per world, each tied to level 1; world 1's has three frames, the others
            // two.
            for (int c = 1; c <= 5; c++)
            {
                comics.ComicsSettings.Add(new ComicsSettings { World = c, Level = 1, MainObject = ComicsPrefab(c, c == 1 ? 3 : 2) });
            }
        }

        // "Prefabs/Comics/Comics N": a window of frames with their text and a button to the next frame
        public static GameObject ComicsPrefab(int index, int frames)
        {
            string path = "Prefabs/Comics/Comics " + index;
            // A prefab already registered under the path is returned as it is, so frames only
            // counts the first time an index is asked for.
            return Resources.Load<GameObject>(path) ?? Resources.RegisterPrefab(path, () =>
            {
                Comics comics = Build.Add<Comics>("Comics " + index);
                comics.Index = index;
                comics.MainWindow = comics.gameObject;
                comics.Frames = new List<GameObject>();
                for (int f = 1; f <= frames; f++)
                {
                    comics.Frames.Add(Build.Image("Frame " + f, comics.transform, "Textures/Comics/Comics " + index + " Frame " + f).gameObject);
                    // Frames start hidden; list index f - 1 holds Frame f.
                    comics.Frames[f - 1].SetActive(false);
                }
                comics.ComicsText = Build.Text("Text", comics.transform);
                // The Next button moves on through NextFrame.
                Build.Button("Next", comics.transform, comics.NextFrame);
                return comics.gameObject;
            });
        }

        static void Dialogs()
        {
            // Placed at the scene root: page 1 is available from level 1 and page 2 from level 3,
            // each with two steps.
            Dialogs("Dialogs", null, Page("map_tutorial_1", 1, 1, 2), Page("map_tutorial_2", 2, 3, 2));
        }

        // A scene's TutorialController: its background window with the step text, Skip and Previous
        public static TutorialController Dialogs(string name, Transform parent, params DialogPage[] pages)
        {
            // A null parent puts the controller at the scene root, as the map's Dialogs call does.
            TutorialController dialogs = Build.Add<TutorialController>(name, parent);
            dialogs.Animator = dialogs.gameObject.AddComponent<Animator>();
            GameObject background = Build.Window("Background", dialogs.transform);
            dialogs.BackgroundImage = background.AddComponent<Image>();
            dialogs.DialogText = Build.Text("Text", background.transform);
            dialogs.SkipButtonObject = Build.Button("Skip", background.transform, dialogs.SkipDialog).gameObject;
            BootScene.Localized("Text", dialogs.SkipButtonObject.transform, "skip_txt");
            Build.Button("Previous", background.transform, dialogs.PreviousStep);
            dialogs.EndDialogEvent = new UnityEvent();
            // The pages are copied into a new list, so later changes to the params array don't
            // reach the controller.
            dialogs.DialogPages = new List<DialogPage>(pages);
            return dialogs;
        }

        // A tutorial page whose steps go on by a click after a second, or by themselves after a minute
        public static DialogPage Page(string key, int id, int levelIdToAvailable, int steps)
        {
            DialogPage page = new DialogPage { Key = key, Id = id, LevelIdToAvailable = levelIdToAvailable };
            for (int s = 1; s <= steps; s++)
            {
                // Step keys follow the page key, as in "tutorial_1_step_2_txt". Every step uses
                // the Blank animation, a white color and the shared dialog background.
                DialogStep step = new DialogStep(DialogAnimations.Blank, key + "_step_" + s + "_txt", 1, 60, true);
                step.StepColor = Color.white;
                step.StepBackgroundSprite = Resources.Load<Sprite>("Textures/Dialogs/Background");
                page.AddDialogStep(step);
            }
            return page;
        }
    }
}
