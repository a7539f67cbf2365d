/*
 * Holds the game's fixed settings and catalogues: the world and level counts, the wild card price,
 * 20 inventory items, 20 skills and one objective set per world. They live in one object that is
 * kept across scene loads. Awake publishes that object as Instance, loads each item's and skill's
 * sprites from Resources by id, and then starts Localizator. The id and world lookups search these
 * lists. Small static factories at the bottom build the list entries in the field initializers, so
 * they only fill data and load nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Solitaire
{
    /// <summary>
    /// The game's settings and data, placed in the first scene and kept across scenes
    /// </summary>
    public class Game : MonoBehaviour
    {
        #region Fields
        private static Game instance;

        [SerializeField] private string language = "English";
        /// <summary>
        /// ProfilesController uses this count and levelInWorldCount to size the worlds and levels
        /// of a new profile.
        /// </summary>
        [SerializeField] private int worldCount = 5;
        [SerializeField] private int levelInWorldCount = 40;
        [SerializeField] private int minimalLevel = 1;
        [SerializeField] private int maximumLevel = 40;
        [SerializeField] private bool openLevelsWindow = false;
        /// <summary>
        /// A new profile starts with zero of each currency, so this price of 100 coins has to be
        /// earned first.
        /// </summary>
        [SerializeField] private Currency wildCardPrice = new Currency(CurrencyTypes.Coins, 100);

        // Four items a world (an item's world is its drop world); every item gives a buff, some a debuff too
        [Space, SerializeField] private List<InventoryItemData> inventoryItemsData = new List<InventoryItemData>
        {
            Item(1, InventoryItemType.Head, false), Item(2, InventoryItemType.Neck, false),
            Item(3, InventoryItemType.Body, true), Item(4, InventoryItemType.Legs, true),
            Item(5, InventoryItemType.LeftArm, false), Item(6, InventoryItemType.RightArm, true),
            Item(7, InventoryItemType.Legs, false), Item(8, InventoryItemType.Head, true),
            Item(9, InventoryItemType.Neck, true), Item(10, InventoryItemType.LeftArm, true),
            Item(11, InventoryItemType.RightArm, true), Item(12, InventoryItemType.Head, true),
            Item(13, InventoryItemType.Legs, true), Item(14, InventoryItemType.Body, true),
            Item(15, InventoryItemType.Neck, false), Item(16, InventoryItemType.LeftArm, false),
            Item(17, InventoryItemType.Body, false), Item(18, InventoryItemType.RightArm, false),
            Item(19, InventoryItemType.Head, false), Item(20, InventoryItemType.Neck, false)
        };

        // A skill has its item's id; the active skills have a cooldown
        [Space, SerializeField] private List<SkillData> skillsData = new List<SkillData>
        {
            Skill(1, 5), Skill(2), Skill(3), Skill(4), Skill(5), Skill(6), Skill(7, 6), Skill(8), Skill(9), Skill(10),
            Skill(11), Skill(12), Skill(13), Skill(14), Skill(15), Skill(16), Skill(17), Skill(18, 10), Skill(19, 8), Skill(20, 8)
        };

        /// <summary>
        /// Read through GetWorldObjective by world number minus one, so entry 0 is world 1. Each
        /// goal's second number lands in Parameter and an optional third in ExtraParameter.
        /// </summary>
        [Space, SerializeField] private List<WorldObjective> worldObjectives = new List<WorldObjective>
        {
            World(Goal(ObjectiveTypes.CollectStars, 40), Goal(ObjectiveTypes.CollectCoins, 1000), Goal(ObjectiveTypes.MakeCombo, 10), Goal(ObjectiveTypes.FindItems, 2)),
            World(Goal(ObjectiveTypes.CollectStars, 60), Goal(ObjectiveTypes.MakeComboOf, 5, 8), Goal(ObjectiveTypes.UseSkills, 10), Goal(ObjectiveTypes.FindItems, 3)),
            World(Goal(ObjectiveTypes.CollectStars, 80), Goal(ObjectiveTypes.CollectCoins, 3000), Goal(ObjectiveTypes.MakeCombo, 30), Goal(ObjectiveTypes.UseSkills, 20)),
            World(Goal(ObjectiveTypes.CollectStars, 100), Goal(ObjectiveTypes.MakeComboOf, 10, 10), Goal(ObjectiveTypes.CollectCoins, 5000), Goal(ObjectiveTypes.FindItems, 4)),
            World(Goal(ObjectiveTypes.CollectStars, 120), Goal(ObjectiveTypes.MakeComboOf, 15, 12), Goal(ObjectiveTypes.UseSkills, 40), Goal(ObjectiveTypes.MakeCombo, 50))
        };
        #endregion

        #region Properties
        public static Game Instance { get => instance; set => instance = value; }
        public string Language => language;
        public int WorldCount => worldCount;
        public int LevelInWorldCount => levelInWorldCount;
        public int MinimalLevel => minimalLevel;
        public int MaximumLevel => maximumLevel;
        public bool OpenLevelsWindow { get => openLevelsWindow; set => openLevelsWindow = value; }
        public Currency WildCardPrice => wildCardPrice;
        public List<InventoryItemData> InventoryItemsData => inventoryItemsData;
        public List<SkillData> SkillsData => skillsData;
        /// <summary>
        /// Searches the scene on each call. FindObjectsOfType returns only active objects, so a
        /// window counts as open only while its object is active.
        /// </summary>
        public bool AnyWindowActive => FindObjectsOfType<Window>().Length > 0;
        #endregion

        #region Unity methods
        private void Awake()
        {
            // Set before the sprites load, and left in place across scenes by the next line.
            Instance = this;
            DontDestroyOnLoad(gameObject);
            // The pictures load here: the engine loads no asset in a field initializer.
            // The skill icons are named like the buff and debuff icons: state 1 not active, state 2 active
            inventoryItemsData.ForEach(item => item.ItemSprite = Resources.Load<Sprite>("Textures/Inventory/Items/Inventory Item " + item.Id));
            // Each skill gets two icons from one id. For example, skill 7 loads "Skill Icon Item 7
            // State 2" as active and "Skill Icon Item 7 State 1" as not active.
            skillsData.ForEach(skill =>
            {
                skill.ActiveStateSkillIcon = Resources.Load<Sprite>("Textures/Skills/Skills/Skill Icon Item " + skill.Id + " State 2");
                skill.NoActiveStateSkillIcon = Resources.Load<Sprite>("Textures/Skills/Skills/Skill Icon Item " + skill.Id + " State 1");
            });
            Localizator.Initialize();
        }
        #endregion

        #region Main methods
        /// <summary>
        /// List.Find gives null for an id that is not in the list; callers must handle that.
        /// </summary>
        public InventoryItemData GetInventoryItemData(int id) => inventoryItemsData.Find(item => item.Id == id);
        public SkillData GetSkillData(int id) => skillsData.Find(skill => skill.Id == id);
        /// <summary>
        /// worldId is 1-based. Only 1 to 5 are valid here, and 0 or 6 makes the List indexer throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public WorldObjective GetWorldObjective(int worldId) => worldObjectives[worldId - 1];
        #endregion

        #region Data
        /// <summary>
        /// Integer division groups ids four to a world: ids 1–4 give (4..7)/4 = 1, ids 5–8 give 2,
        /// and id 20 gives 23/4 = 5. WorldId and DropInWorldId always match.
        /// </summary>
        private static InventoryItemData Item(int id, InventoryItemType type, bool isHasDebuff) =>
            new InventoryItemData { Id = id, WorldId = (id + 3) / 4, DropInWorldId = (id + 3) / 4, Type = type, IsHasBuff = true, IsHasDebuff = isHasDebuff };
        /// <summary>
        /// A skill is active exactly when it has a cooldown. Skill(1, 5) is active with 5, and
        /// Skill(2) is passive with 0. In the list above, skills 1, 7, 18, 19 and 20 are active.
        /// </summary>
        private static SkillData Skill(int id, int cooldownTime = 0) => new SkillData
        {
            Id = id,
            CooldownTime = cooldownTime,
            IsActiveSkill = cooldownTime > 0
        };
        private static Objective Goal(ObjectiveTypes type, int parameter, int extraParameter = 0) => new Objective { Type = type, Parameter = parameter, ExtraParameter = extraParameter };
        /// <summary>
        /// Copies the arguments into a new list, so each world owns its own list of objectives.
        /// </summary>
        private static WorldObjective World(params Objective[] objectives) => new WorldObjective { Objectives = new List<Objective>(objectives) };
        #endregion
    }
}
