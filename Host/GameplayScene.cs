/*
 * Builds the Gameplay scene in code. It registers the prefabs, makes the camera and two roots,
 * "Cards" for field objects and "Canvas" for UI, then creates the GameplayController and fills
 * every field it reads: empty card lists, fixed positions, the top bar, skills, effect icons,
 * field objects and each window. Buttons, sliders and toggles are wired straight to controller
 * methods, and animator clips call back into their own components when they end. The tutorial and
 * comics controllers come last and hook into the controller's events and LoadLevel.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using B = Solitaire.Host.Build;

namespace Solitaire.Host
{
    // The Gameplay scene as its scene file built it: the level's controller with every object it refers to.
    public static class GameplayScene
    {
        /// <summary>
        /// Event marks only these four names as not repeatable; every other name in GameplayEvents
        /// is repeatable.
        /// </summary>
        private static readonly string[] OnceEvents = { "Level Loaded", "Cards Handed Out", "Skills Effects Initialized", "Level Complete" };
        private static readonly string[] Events = { "Card Collected", "Wild Card Collected", "Resource Collected", "Destroy Card", "Start Combo", "End Combo", "Remove Cards State From Buffer" };

        public static void Build()
        {
            // Must come first, because the card prefab loaded below exists only after Register.
            GameplayPrefabs.Register();
            BootScene.MainCamera();
            Transform cards = B.Object("Cards").transform;
            Transform ui = B.Object("Canvas").transform;
            GameplayController c = B.Add<GameplayController>("Gameplay Controller");
            c.Cards = new List<GameplayCard>();
            c.CardsInDeck = new List<GameplayCard>();
            c.CardsOnThePlayingField = new List<GameplayCard>();
            c.CardsInCollection = new List<GameplayCard>();
            c.CardsInWildDeck = new List<GameplayCard>();
            c.BufferCurrencies = new List<Currency>();
            c.Currencies = new List<Currency>();
            c.Buffs = new List<int>();
            c.Debuffs = new List<int>();
            c.ObjectiveAchievedCount = -1;
            c.MinimalComboSize = 3;
            c.CardsParentObject = cards.gameObject;
            c.CardPrefab = Resources.Load<GameObject>(GameplayPrefabs.Card);
            // The deck is one pile (a spread by DeckSize / deck count would end card moves off their target)
            c.DeckCardPosition = new Vector3(-480f, -330f, 0f);
            c.DeckSize = Vector3.zero;
            c.CollectedCardPosition = new Vector3(-330f, -330f, 0f);
            c.CollectedWildCardPosition = new Vector3(250f, -330f, 0f);
            c.WildDeckSize = new Vector3(100f, 0f, 0f);
            c.ResourcesPanelSize = new Vector3(300f, 0f, 0f);
            c.DestroyEffectCursorSprite = Resources.Load<Texture2D>("Textures/Cursors/Destroy Cursor");
            // The order is the four one-time events, then the seven repeatable ones, then Created,
            // Apply and Destroy for each temporary effect from 1 to EnumCount - 1. With EnumCount
            // 3 that adds "Temp Effect 1 Created", "Temp Effect 1 Apply", "Temp Effect 1 Destroy"
            // and the same three for 2, giving 17 events.
            c.GameplayEvents = OnceEvents.Concat(Events).Concat(Enumerable.Range(1, (int)CardTempEffects.EnumCount - 1)
                .SelectMany(e => new[] { " Created", " Apply", " Destroy" }.Select(s => "Temp Effect " + e + s))).Select(n => Event(n)).ToList();

            // The top bar: level, pause, world objectives, undo, coins and resources, the combo bar
            c.LevelText = B.Text("Level Text", ui);
            // Label adds the localized text as a child of the button.
            Label(B.Button("Pause Button", ui, () => c.EnablePauseWindow(true)).transform, "pause_txt");
            // A click opens the objectives window and hides the objective point. The second
            // listener reads ObjectivePointObject at click time, so assigning it on the next line
            // is in time.
            Button objectives = B.Button("Objectives Button", ui, () => c.EnableWorlObjectivesWindow(true));
            objectives.onClick.AddListener(() => c.ObjectivePointObject.SetActive(false));
            c.ObjectivePointObject = GameplayPrefabs.Off(B.Image("Objective Point", objectives.transform, "Textures/UI/Objective Point"));
            // The undo button calls RemoveCardsStateFromBuffer, and the controller keeps the
            // ButtonState added to it.
            c.RemoveLastActionButtonState = B.Button("Undo Button", ui, c.RemoveCardsStateFromBuffer).gameObject.AddComponent<ButtonState>();
            c.CardCounterObject = B.Object("Card Counter", ui, false);
            c.CardsCounterText = B.Text("Cards Counter Text", c.CardCounterObject.transform);
            // Index 0 is the coins panel, and the loop appends three resource panels at 1 to 3, so
            // ResourcesPanelsObjects[i] is the hidden object of CurrencyPanels[i + 1].
            c.CurrencyPanels = new List<CurrencyPanel> { Panel("Coins Panel", ui) };
            c.CurrencyPanels[0].transform.localPosition = new Vector3(550f, 330f, 0f);
            Transform resources = B.Object("Resources Panels", ui).transform;
            resources.localPosition = new Vector3(0f, 330f, 0f);
            c.ResourcesPanelsObjects = new List<GameObject>();
            for (int i = 0; i < 3; i++)
            {
                c.CurrencyPanels.Add(Panel("Resource Panel", resources));
                c.ResourcesPanelsObjects.Add(GameplayPrefabs.Off(c.CurrencyPanels[i + 1]));
            }
            Image bar = B.Image("Combo Bar", ui, "Textures/UI/Combo Bar");
            bar.transform.localPosition = new Vector3(0f, 270f, 0f);
            c.ComboFilledImage = B.Image("Combo Fill", bar.transform, "Textures/UI/Combo Fill");
            c.ComboFilledImage.fillAmount = 0f;
            // The multiplier text starts at "1.0" and the fill at zero.
            c.ComboMultiplierText = B.Text("Combo Multiplier", bar.transform, "1.0");
            c.ComboBarLockObject = GameplayPrefabs.Off(B.Image("Combo Lock", bar.transform, "Textures/UI/Combo Lock"));
            c.ComboObject = GameplayPrefabs.Off(B.Image("Combo", ui, "Textures/UI/Combo"));
            // When the End Combo object finishes its move, it calls ResetComboMultiplier. Its
            // finish point is a copy of the bar's local position, (0, 270, 0), which fits because
            // both sit directly under the canvas.
            MovingObject end = B.Add<MovingObject>("End Combo", ui, false);
            end.MainSpriteRenderer = end.gameObject.AddComponent<SpriteRenderer>();
            end.MainSpriteRenderer.sprite = Resources.Load<Sprite>("Textures/UI/End Combo");
            end.Animator = end.gameObject.AddComponent<Animator>();
            end.DefaultFinishPosition = bar.transform.localPosition;
            end.DefaultFinishMoveEvent = new UnityEvent();
            end.DefaultFinishMoveEvent.AddListener(c.ResetComboMultiplier);
            c.EndComboMovingObject = end;
            c.AnimationCurrencyText = B.Text("Animation Currency Text", ui);
            c.AnimationCurrencyTextObject = GameplayPrefabs.Off(c.AnimationCurrencyText);
            // The button runs AddCardsStateToBuffer through B.Button and
            // AddLastCardInDeckToCollection as a second listener added after it.
            c.FinishComboButtonObject = GameplayPrefabs.Off(B.Button("Finish Combo Button", ui, c.AddCardsStateToBuffer));
            c.FinishComboButtonObject.GetComponent<Button>().onClick.AddListener(c.AddLastCardInDeckToCollection);
            c.CompleteLevelButtonObject = GameplayPrefabs.Off(B.Button("Complete Level Button", ui, c.CompleteLevel));
            Label(c.CompleteLevelButtonObject.transform, "complete_txt");

            // Skills and the worn items' buffs and debuffs
            Transform skills = B.Object("Skills", ui).transform;
            // Five skill slots, each with its own data and using event. The Using clip ends by
            // calling GameplaySkill.Using, and Display ends by restoring scale one.
            c.Skills = new List<GameplaySkill>();
            for (int i = 0; i < 5; i++)
            {
                GameplaySkill skill = B.Add<GameplaySkill>("Skill", skills);
                skill.SkillData = new SkillData();
                skill.UsingEvent = new CustomEvent { MainEvent = new UnityEvent() };
                skill.MainImage = B.Image("Main Image", skill.transform);
                skill.CooldownImage = B.Image("Cooldown Image", skill.transform);
                skill.ExtraCooldownImage = B.Image("Extra Cooldown Image", skill.transform);
                skill.ExtraEffectObject = B.Object("Extra Effect", skill.transform);
                skill.Animator = skill.gameObject.AddComponent<Animator>();
                skill.Animator.AddClip("Using", 0.5f, a => a.GetComponent<GameplaySkill>().Using());
                skill.Animator.AddClip("Display", 0.5f, a => a.transform.localScale = Vector3.one);
                c.Skills.Add(skill);
            }
            Transform icons = B.Object("Skills Effects", ui).transform;
            // One window, hidden at first, shared by all twelve icons below.
            SkillEffectIconWindow iconWindow = B.Add<SkillEffectIconWindow>("Skill Effect Window", ui, false);
            iconWindow.EffectText = B.Text("Effect Text", iconWindow.transform);
            c.SkillsEffectsIcons = new List<SkillEffectIcon>();
            // Twelve hidden icons; each Activate clip ends by invoking that icon's active effect.
            for (int i = 0; i < 12; i++)
            {
                SkillEffectIcon icon = B.Add<SkillEffectIcon>("Skill Effect Icon", icons, false);
                icon.SkillEffectBaseStateImage = B.Image("Base Image", icon.transform);
                icon.SkillEffectActiveStateImage = B.Image("Active Image", icon.transform);
                icon.SkillEffectIconWindow = iconWindow;
                icon.Animator = icon.gameObject.AddComponent<Animator>();
                icon.Animator.AddClip("Activate", 0.5f, a => a.GetComponent<SkillEffectIcon>().InvokeActiveEffect());
                c.SkillsEffectsIcons.Add(icon);
            }

            // On the field: the findable item, the flying coins and resources, the wild card shop
            c.GameplayItem = B.Add<GameplayItem>("Gameplay Item", cards, false);
            c.GameplayItem.ItemImage = B.Image("Item Image", c.GameplayItem.transform);
            c.GameplayItem.Animator = c.GameplayItem.gameObject.AddComponent<Animator>();
            c.GameplayItem.Animator.AddClip("Get", 1f, a =>
            {
                a.GetComponent<GameplayItem>().ConfirmReceipt();
                GameplayController.Instance.EnableItemWindow(true);
            });
            c.CurrencyMovingObjects = new List<CurrencyMovingObject>();
            // A fixed set of 24 hidden currency objects under the card root, each with its own
            // Currency and an empty finish event.
            for (int i = 0; i < 24; i++)
            {
                CurrencyMovingObject coin = B.Add<CurrencyMovingObject>("Currency Moving Object", cards, false);
                coin.CurrentCurrency = new Currency();
                coin.MainSpriteRenderer = coin.gameObject.AddComponent<SpriteRenderer>();
                coin.Animator = coin.gameObject.AddComponent<Animator>();
                coin.DefaultFinishMoveEvent = new UnityEvent();
                c.CurrencyMovingObjects.Add(coin);
            }
            // The wild card shop lies among the cards: a sprite whose collider raises its events
            ColliderEvenets shop = B.Sprite("Buy Wild Card Button", cards, "Textures/UI/Buy Wild Card").gameObject.AddComponent<ColliderEvenets>();
            shop.gameObject.AddComponent<BoxCollider2D>();
            // All four collider events get instances, but only a mouse press acts, asking to buy a
            // wild card; the event's argument is ignored.
            shop.OnMouseDownEvent = new Event();
            shop.OnMouseDownEvent.AddListener(_ => c.RequestBuyWildCard());
            shop.OnMouseEnterEvent = new Event();
            shop.OnMouseExitEvent = new Event();
            shop.OnTriggerStay2DEvent = new Event();
            c.BuyWildCardButtonObject = shop.gameObject;
            // The three blockers start hidden.
            c.UIBlockerObject = GameplayPrefabs.Off(B.Image("UI Blocker", ui));
            c.UIEffectsBlockerObject = GameplayPrefabs.Off(B.Image("UI Effects Blocker", ui));
            c.SkillsEffectBlockerObject = GameplayPrefabs.Off(B.Image("Skills Effect Blocker", ui));

            // Windows
            c.PauseWindowObject = B.Window("Pause Window", ui);
            Transform pause = c.PauseWindowObject.transform;
            Label(pause, "pause_txt");
            Label(B.Button("Continue Button", pause, () => c.EnablePauseWindow(false)).transform, "continue_txt");
            // The pause window restarts with false, the finish window with true.
            B.Button("Restart Button", pause, () => c.RequestRestart(false));
            B.Button("To Map Button", pause, c.RequestToMap);
            c.ShirtsBorderObjects = new List<GameObject>();
            c.SuitsBorderObjects = new List<GameObject>();
            // Four shirts and four suit types, 1 to 4. n copies i because a for variable is shared
            // by all iterations, and without the copy every button would pass 5. Index n - 1 of
            // each border list belongs to choice n.
            for (int i = 1; i <= 4; i++)
            {
                int n = i;
                Button shirt = B.Button("Shirt", pause, () => c.SelectShirt(n));
                shirt.GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/Cards/Cards Shirts/Card Shirt " + n);
                c.ShirtsBorderObjects.Add(GameplayPrefabs.Off(B.Image("Border", shirt.transform, "Textures/UI/Selection Border")));
                Button suit = B.Button("Suit", pause, () => c.SelectSuit(n));
                // The suit button previews type n through its suit 1, value 1 face.
                suit.GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/Cards/Cards Suits And Values/Type " + n + "/Card Suit 1 Value 1");
                c.SuitsBorderObjects.Add(GameplayPrefabs.Off(B.Image("Border", suit.transform, "Textures/UI/Selection Border")));
            }
            c.MusicSlider = B.Add<Slider>("Music Slider", pause);
            c.MusicSlider.onValueChanged.AddListener(c.MusicSliderValueChanged);
            c.SoundSlider = B.Add<Slider>("Sound Slider", pause);
            c.SoundSlider.onValueChanged.AddListener(c.SoundSliderValueChanged);
            // Update keeps the fullscreen toggle on the screen's state, so it is the toggle's click that changes the screen
            c.FullscreenToggle = B.Add<Toggle>("Fullscreen Toggle", pause);
            c.FullscreenToggle.gameObject.AddComponent<Button>().onClick.AddListener(c.FullscreenValueChange);
            c.CursorToggle = B.Add<Toggle>("Cursor Toggle", pause);
            // Unlike the fullscreen toggle, the cursor toggle acts on its own value change.
            c.CursorToggle.onValueChanged.AddListener(c.CursorToggleValueChange);

            c.FinishWindowObject = B.Window("Finish Window", ui);
            Transform finish = c.FinishWindowObject.transform;
            Label(finish, "level_complete_txt");
            // Three hidden stars, StarsObjects[0] to StarsObjects[2].
            c.StarsObjects = Enumerable.Range(0, 3).Select(i => GameplayPrefabs.Off(B.Image("Star", finish, "Textures/UI/Star"))).ToList();
            c.HeadWindowText = B.Text("Head Text", finish);
            c.TimeText = B.Text("Time Text", finish);
            c.EarnedCurrencyText = B.Text("Earned Text", finish);
            c.AllAmountCurrencyText = B.Text("Total Text", finish);
            c.MaximumComboText = B.Text("Maximum Combo Text", finish);
            Label(B.Button("Next Level Button", finish, c.NextLevel).transform, "next_level_txt");
            B.Button("Restart Button", finish, () => c.RequestRestart(true));
            B.Button("To Map Button", finish, c.RequestToMap);

            c.ItemWindowObject = B.Window("Item Window", ui);
            c.ItemNameText = B.Text("Item Name Text", c.ItemWindowObject.transform);
            c.ItemSlotText = B.Text("Item Slot Text", c.ItemWindowObject.transform);
            c.ItemBuffEffectText = B.Text("Item Buff Effect Text", c.ItemWindowObject.transform);
            c.ItemDebuffEffectText = B.Text("Item Debuff Effect Text", c.ItemWindowObject.transform);
            Label(B.Button("OK Button", c.ItemWindowObject.transform, () => c.EnableItemWindow(false)).transform, "ok_txt");

            c.WorldObjectivesWindowObject = B.Window("World Objectives Window", ui);
            Transform worldObjectives = c.WorldObjectivesWindowObject.transform;
            Label(worldObjectives, "objectives_txt");
            c.ObjectivesTexts = new List<TMP_Text>();
            c.StrikethroughObjects = new List<GameObject>();
            // One text per objective of the world with the most objectives: with counts 3, 5 and 4
            // the loop makes five. Max throws on an empty range, so WorldCount must be at least 1.
            for (int i = Enumerable.Range(1, Game.Instance.WorldCount).Max(w => Game.Instance.GetWorldObjective(w).Objectives.Count); i > 0; i--)
            {
                c.ObjectivesTexts.Add(B.Text("Objective Text", worldObjectives));
                // Each strikethrough is a hidden child of the text just added, so both lists share
                // an index.
                c.StrikethroughObjects.Add(GameplayPrefabs.Off(B.Image("Strikethrough", c.ObjectivesTexts.Last().transform, "Textures/UI/Strikethrough")));
            }
            Label(B.Button("OK Button", worldObjectives, () => c.EnableWorlObjectivesWindow(false)).transform, "ok_txt");

            c.ConfirmWindowObject = B.Window("Confirm Window", ui);
            c.ConfirmText = B.Text("Confirm Text", c.ConfirmWindowObject.transform);
            // The confirm and cancel buttons get no click action here.
            c.ConfirmButton = B.Button("Confirm Button", c.ConfirmWindowObject.transform);
            Label(c.ConfirmButton.transform, "yes_txt");
            c.CancelButton = B.Button("Cancel Button", c.ConfirmWindowObject.transform);
            Label(c.CancelButton.transform, "no_txt");

            c.NoCurrencyWindowObject = B.Window("No Currency Window", ui);
            Label(c.NoCurrencyWindowObject.transform, "no_currency_txt");
            // OK hides this window directly instead of going through the controller.
            Label(B.Button("OK Button", c.NoCurrencyWindowObject.transform, () => c.NoCurrencyWindowObject.SetActive(false)).transform, "ok_txt");

            // The levels' tutorial pages, then the comics that lead into the level
            TutorialController tutorial = MapScene.Dialogs("Tutorial Controller", ui, MapScene.Page("tutorial_1", 1, 0, 3), MapScene.Page("tutorial_2", 2, 0, 2));
            // Page 1 points at the cards that fit the first top card and lets them be taken while it shows; its end takes that back
            c.AddActionToGameplayEvent(new List<object> { "Skills Effects Initialized", (VoidDelegate)(() => c.CardsOnThePlayingField.Where(card => tutorial.CurrentPage?.Id == 1 && card.IsActive && c.CanBeCollected(card)).ToList()
                .ForEach(card => { c.SelectActiveCardsOnThePlayingFieldWithValue((int)card.Value); c.EnableFocrceClickToCardsOntThePlayingFieldWithValue((int)card.Value); })) });
            // Undoes the Skills Effects Initialized action. It deselects by each field card's
            // value, so a value held by several cards is deselected once per card, and then drops
            // forced clicks on all field cards.
            tutorial.EndDialogEvent.AddListener(() => { c.CardsOnThePlayingField.ForEach(card => c.DeselectCardsOnThePlayingFieldWithValue((int)card.Value)); c.DisableForceClickToAllCadsOnThePlayingField(); });
            // Unlike the map's comics controller, this one gets no comics settings here; its end
            // event calls LoadLevel.
            ComicsController comics = B.Add<ComicsController>("Comics Controller");
            comics.Parent = comics.gameObject;
            comics.ComicsSettings = new List<ComicsSettings>();
            comics.EndComicsEvent = new UnityEvent();
            comics.EndComicsEvent.AddListener(c.LoadLevel);
        }

        /// <summary>
        /// Reflection sets the non-public delegateEventType field to Void, which matches the
        /// VoidDelegate actions added to these events. If that field is renamed, GetField returns
        /// null and SetValue throws.
        /// </summary>
        private static GameplayEvent Event(string name)
        {
            GameplayEvent e = new GameplayEvent { Name = name, IsRepeatable = !OnceEvents.Contains(name) };
            typeof(GameplayEvent).GetField("delegateEventType", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(e, DelegatesTypes.Void);
            return e;
        }

        /// <summary>
        /// Every panel, the three resource panels included, is typed as coins and starts at "0".
        /// </summary>
        private static CurrencyPanel Panel(string name, Transform parent)
        {
            CurrencyPanel panel = B.Add<CurrencyPanel>(name, parent);
            panel.CurrencyIconImage = B.Image("Icon", panel.transform);
            panel.QuantityText = B.Text("Quantity", panel.transform, "0");
            panel.Type = CurrencyTypes.Coins;
            return panel;
        }

        /// <summary>
        /// Adds a localized child named "Label" under the parent for the given key.
        /// </summary>
        private static void Label(Transform parent, string key)
        {
            BootScene.Localized("Label", parent, key);
        }
    }
}
