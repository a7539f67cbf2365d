/*
 * Holds one player's saved state: currencies, world and level progress, wild cards, skill
 * cooldowns, collection items, comic and tutorial-page view flags, and settings. Unity serializes
 * it through the [SerializeField] fields. Lookups scan their list for the first entry with a
 * matching Id or Type and return null when none matches. Most mutating methods end with
 * ProfilesController.Instance.SaveProfilesData(), so each change is written at once; SetLevelData
 * and the plain property setters do not save. The level setters clamp against Game.Instance, so
 * Game must exist before CurrentLevel or MaximumAvailableLevel is assigned.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Solitaire
{
    /// <summary>
    /// Контейнер учетной записи игрока
    /// </summary>
    [System.Serializable]
    public class Profile
    {
        /// <summary>
        /// Имя учетной записи
        /// </summary>
        [SerializeField] string name;

        /// <summary>
        /// Валюты хранимые учетной записью
        /// </summary>
        [Space]
        [SerializeField] List<Currency> currencies = new List<Currency>();

        /// <summary>
        /// Наибольший достигнутый мир
        /// </summary>
        [Space]
        [Header("Levels Progress")]
        [SerializeField] int maximumAvailableWorld;

        /// <summary>
        /// Текущий мир
        /// </summary>
        [Space]
        [SerializeField] int currentWorld;

        /// <summary>
        /// Наибольший достигнутый уровень в текущем мире
        /// </summary>
        [Space]
        [SerializeField] int maximumAvailableLevel;

        /// <summary>
        /// Текущий уровень
        /// </summary>
        [Space]
        [SerializeField] int currentLevel;

        /// <summary>
        /// Состояние открытости мира
        /// </summary>
        [Space]
        [SerializeField] List<WorldData> worldsData = new List<WorldData>();

        /// <summary>
        /// Собранные карты джокеры
        /// </summary>
        [Space]
        [Header("Wild Cards")]
        [SerializeField] List<GameplayCardState> collectedWildCards = new List<GameplayCardState>();

        /// <summary>
        /// Время перезарядки для способностей
        /// </summary>
        [Space]
        [Header("Skills")]
        [SerializeField] List<int> skillsCooldownTime = new List<int>();

        /// <summary>
        /// Надетые предметы коллекции
        /// </summary>
        [Space]
        [Header("Items")]
        [SerializeField] List<int> clothedItemsIds = new List<int>();

        /// <summary>
        /// Найденные предметы коллекции
        /// </summary>
        [Space]
        [SerializeField] List<AchievedObject> collectedItems = new List<AchievedObject>();

        /// <summary>
        /// Просмотр сюжетных историй
        /// </summary>
        [Space]
        [Header("Comics")]
        [SerializeField] List<AchievedObject> comicsShowedStates = new List<AchievedObject>();

        /// <summary>
        /// Просмотр обучающих страниц в карте
        /// </summary>
        [Space]
        [Header("Tutorial")]
        [SerializeField] List<AchievedObject> tutorialPagesOnMapStates = new List<AchievedObject>();

        /// <summary>
        /// Индекс выбранной рубашки
        /// </summary>
        [Space]
        [Header("Settings")]
        [SerializeField] int selectedShirtIndex;

        /// <summary>
        /// Индекс выбранной масти
        /// </summary>
        [SerializeField] int selectedSuitIndex;

        /// <summary>
        /// Звучание музыки
        /// </summary>
        [Space]
        [SerializeField, Range(0, 1)] float musicVolumeValue;

        /// <summary>
        /// Звучание эффектов
        /// </summary>
        [SerializeField, Range(0, 1)] float soundVolumeValue;

        /// <summary>
        /// Включен ли полноэкранный режим
        /// </summary>
        [SerializeField] bool isFullScreenEnable;

        /// <summary>
        /// Виден ли курсор
        /// </summary>
        [SerializeField] bool isCursorEnable;

        public string Name { get => name; set => name = value; }
        /// <summary>
        /// The setter swaps in a whole new list, and every currency method reads through this
        /// property, so a replaced list takes effect at once.
        /// </summary>
        public List<Currency> Currencies { get => currencies; set => currencies = value; }
        public int MaximumAvailableWorld
        {
            get => maximumAvailableWorld;
            set => maximumAvailableWorld = value;
        }
        public int CurrentWorld
        {
            get => currentWorld;
            set => currentWorld = value;
        }
        /// <summary>
        /// The setter clamps to the range MinimalLevel to MaximumLevel + 1. If MinimalLevel were 1
        /// and MaximumLevel 10, assigning 0 would store 1 and assigning 15 would store 11.
        /// </summary>
        public int MaximumAvailableLevel
        {
            get => maximumAvailableLevel;
            set 
            {
                maximumAvailableLevel = value;

                if(maximumAvailableLevel < Game.Instance.MinimalLevel)
                {
                    maximumAvailableLevel = Game.Instance.MinimalLevel;
                }
                else if(maximumAvailableLevel > Game.Instance.MaximumLevel + 1)
                {
                    maximumAvailableLevel = Game.Instance.MaximumLevel + 1;
                }
            }
        }
        /// <summary>
        /// Clamped the same way as MaximumAvailableLevel. Because the clamp sits in the setter,
        /// CurrentLevel++ in IncreaseLevel passes through it too.
        /// </summary>
        public int CurrentLevel
        {
            get => currentLevel;
            set 
            {
                currentLevel = value;

                if (currentLevel < Game.Instance.MinimalLevel)
                {
                    currentLevel = Game.Instance.MinimalLevel;
                }
                else if (currentLevel > Game.Instance.MaximumLevel + 1)
                {
                    currentLevel = Game.Instance.MaximumLevel + 1;
                }
            }
        }
        public List<WorldData> WorldsData { get => worldsData; set => worldsData = value; }
        public List<GameplayCardState> CollectedWildCards { get => collectedWildCards; set => collectedWildCards = value; }
        public List<int> SkillsCooldownTime { get => skillsCooldownTime; set => skillsCooldownTime = value; }
        public List<int> ClothedItemsIds { get => clothedItemsIds; set => clothedItemsIds = value; }
        public List<AchievedObject> CollectedItems { get => collectedItems; set => collectedItems = value; }
        public List<AchievedObject> ComicsShowedStates { get => comicsShowedStates; set => comicsShowedStates = value; }
        public List<AchievedObject> TutorialPagesOnMapStates { get => tutorialPagesOnMapStates; set => tutorialPagesOnMapStates = value; }
        public int SelectedShirtIndex
        {
            get => selectedShirtIndex;
            set => selectedShirtIndex = value;
        }
        public int SelectedSuitIndex
        {
            get => selectedSuitIndex;
            set => selectedSuitIndex = value;
        }
        /// <summary>
        /// Range only limits the Inspector slider, so values assigned from code are stored
        /// unclamped. AudioController is refreshed only if it exists, so assigning during loading
        /// before the controller is created does not throw.
        /// </summary>
        public float MusicVolumeValue
        {
            get => musicVolumeValue;
            set 
            { 
                musicVolumeValue = value;

                if(AudioController.Instance != null)
                {
                    AudioController.Instance.Refresh();
                }
            }
        }
        /// <summary>
        /// Same pattern as MusicVolumeValue: store the value, then refresh audio if the controller
        /// is present.
        /// </summary>
        public float SoundVolumeValue
        {
            get => soundVolumeValue;
            set 
            {
                soundVolumeValue = value;

                if (AudioController.Instance != null)
                {
                    AudioController.Instance.Refresh();
                }
            }
        }
        public bool IsFullScreenEnable
        {
            get => isFullScreenEnable;
            set => isFullScreenEnable = value;
        }
        public bool IsCursorEnable
        {
            get => isCursorEnable;
            set => isCursorEnable = value;
        }

        /// <summary>
        /// Returns the first currency of the given type, or null if the profile holds none of that
        /// type.
        /// </summary>
        public Currency GetCurrency(CurrencyTypes type)
        {
            for (int i = 0; i < Currencies.Count; i++)
            {
                if (Currencies[i].Type == type)
                {
                    return Currencies[i];
                }
            }

            return null;
        }

        /// <summary>
        /// There is no break, so every entry of the matching type grows. If none matches, nothing
        /// changes but the profile is still saved. The sum is not checked for overflow.
        /// </summary>
        public void AddCurrency(CurrencyTypes type, int quantity)
        {
            for (int i = 0; i < Currencies.Count; i++)
            {
                if (Currencies[i].Type == type)
                {
                    Currencies[i].Quantity += quantity;
                }
            }

            ProfilesController.Instance.SaveProfilesData();
        }

        /// <summary>
        /// Uses the passed currency's Type and Quantity, so the argument must not be null. It
        /// matches entries the same way as the type-and-quantity overload.
        /// </summary>
        public void AddCurrency(Currency currency)
        {
            for (int i = 0; i < Currencies.Count; i++)
            {
                if (Currencies[i].Type == currency.Type)
                {
                    Currencies[i].Quantity += currency.Quantity;
                }
            }

            ProfilesController.Instance.SaveProfilesData();
        }

        /// <summary>
        /// No lower bound is applied, so a quantity can drop below zero unless the caller checks
        /// the balance with GetCurrency first.
        /// </summary>
        public void RemoveCurrency(CurrencyTypes type, int quantity)
        {
            for (int i = 0; i < Currencies.Count; i++)
            {
                if (Currencies[i].Type == type)
                {
                    Currencies[i].Quantity -= quantity;
                }
            }

            ProfilesController.Instance.SaveProfilesData();
        }

        /// <summary>
        /// Subtracts the passed currency's Quantity from every entry of its Type, then saves.
        /// </summary>
        public void RemoveCurrency(Currency currency)
        {
            for (int i = 0; i < Currencies.Count; i++)
            {
                if (Currencies[i].Type == currency.Type)
                {
                    Currencies[i].Quantity -= currency.Quantity;
                }
            }

            ProfilesController.Instance.SaveProfilesData();
        }

        /// <summary>
        /// Данный метод вызывается после успешного завершения уровня
        /// </summary>
        public void IncreaseLevel()
        {
            // The increment goes through the clamping setter. The branches below then decide
            // whether this move stays in the world, moves to the next world, or is undone.
            CurrentLevel++;

            // This branch handles stepping past the last level of the current world.
            if(CurrentLevel > Game.Instance.LevelInWorldCount)
            {
                // The next world opens only if every level of this world has at least one star and
                // this is not the last world. IsWorldComplete requires world data for CurrentWorld
                // to exist.
                if (IsWorldComplete(CurrentWorld) && CurrentWorld < Game.Instance.WorldCount)
                {
                    CurrentLevel = 1;

                    CurrentWorld++;

                    // The new world is the furthest one reached, so its progress restarts at level
                    // 1. That level is opened with 0 stars and not passed.
                    if(CurrentWorld > MaximumAvailableWorld)
                    {
                        MaximumAvailableWorld = CurrentWorld;
                        MaximumAvailableLevel = 1;

                        SetLevelData(CurrentWorld, CurrentLevel, true, 0, false);
                    }

                    // SetWorldData marks the world open and saves, even when the world had already
                    // been reached before.
                    SetWorldData(CurrentWorld, true);
                }
                else
                {
                    // This undoes the step, so the player stays on the last level. With
                    // LevelInWorldCount 10, level 10 becomes 11 and then 10 again.
                    CurrentLevel--;
                }
            }
            else
            {
                // The player is still inside the world, but if the furthest level reached is
                // already the world's last one, a full star set moves them on. With
                // LevelInWorldCount 10 and MaximumAvailableLevel 10, finishing level 5 jumps to
                // level 1 of the next world if all ten levels have stars.
                if (CurrentWorld == MaximumAvailableWorld && MaximumAvailableLevel == Game.Instance.LevelInWorldCount)
                {
                    if (IsWorldComplete(CurrentWorld) && CurrentWorld < Game.Instance.WorldCount)
                    {
                        CurrentLevel = 1;
                        MaximumAvailableLevel = 1;

                        CurrentWorld++;

                        if (CurrentWorld > MaximumAvailableWorld)
                        {
                            MaximumAvailableWorld = CurrentWorld;
                        }

                        // The world is opened and saved before its first level is opened. That
                        // level's change is persisted by the final save below.
                        SetWorldData(CurrentWorld, true);
                        SetLevelData(CurrentWorld, CurrentLevel, true, 0, false);
                    }
                }
                else
                {
                    // Only progress in the furthest world unlocks levels. Replaying levels in
                    // earlier worlds just moves CurrentLevel.
                    if (CurrentWorld == MaximumAvailableWorld)
                    {
                        // With MaximumAvailableLevel 4 and level 4 just completed, CurrentLevel
                        // becomes 5. That exceeds 4, so level 5 becomes the maximum and is opened
                        // with 0 stars.
                        if (CurrentLevel > MaximumAvailableLevel)
                        {
                            MaximumAvailableLevel = CurrentLevel;

                            SetLevelData(CurrentWorld, CurrentLevel, true, 0, false);
                        }
                    }
                }
            }

            // A single save at the end also persists the SetLevelData changes, since SetLevelData
            // does not save by itself.
            ProfilesController.Instance.SaveProfilesData();
        }

        /// <summary>
        /// Returns the first world with this Id, or null when none matches.
        /// </summary>
        public WorldData GetWorldData(int id)
        {
            for (int i = 0; i < WorldsData.Count; i++)
            {
                if (WorldsData[i].Id == id)
                {
                    return WorldsData[i];
                }
            }

            return null;
        }

        /// <summary>
        /// The world must exist, or the loop dereferences null. A world with no level entries
        /// counts as complete, and any level with zero or fewer stars makes it incomplete.
        /// </summary>
        public bool IsWorldComplete(int id)
        {
            WorldData worldData = GetWorldData(id);

            for (int i = 0; i < worldData.LevelsData.Count; i++)
            {
                if (worldData.LevelsData[i].StarsCount <= 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Only the first matching world is changed and saved. An unknown id changes nothing and
        /// skips the save.
        /// </summary>
        public void SetWorldData(int id, bool isOpen)
        {
            for (int i = 0; i < WorldsData.Count; i++)
            {
                if (WorldsData[i].Id == id)
                {
                    WorldsData[i].IsOpen = isOpen;

                    ProfilesController.Instance.SaveProfilesData();

                    return;
                }
            }
        }

        /// <summary>
        /// Overwrites the stored total rather than adding to it. The world id must exist, since the
        /// result of GetWorldData is used directly.
        /// </summary>
        public void SetWorldStarsCollectedCount(int id, int starsCount)
        {
            GetWorldData(id).StarsCollectedCount = starsCount;

            ProfilesController.Instance.SaveProfilesData();
        }

        /// <summary>
        /// Like the stars setter, this replaces the value and needs an existing world.
        /// </summary>
        public void SetWorldCoinsCollectedCount(int id, int coinsCount)
        {
            GetWorldData(id).CoinsCollectedCount = coinsCount;

            ProfilesController.Instance.SaveProfilesData();
        }

        public void SetWorldItemsFoundCount(int id, int itemsCount)
        {
            GetWorldData(id).ItemsFoundCount = itemsCount;

            ProfilesController.Instance.SaveProfilesData();
        }

        /// <summary>
        /// Stores a total that the caller computed; nothing is incremented here.
        /// </summary>
        public void SetWorldDoneComboCount(int id, int doneComboCount)
        {
            GetWorldData(id).DoneComboCount = doneComboCount;

            ProfilesController.Instance.SaveProfilesData();
        }

        /// <summary>
        /// Inserts the key if it is absent and overwrites it otherwise, so repeated calls with the
        /// same key keep one entry holding the latest count.
        /// </summary>
        public void SetWorldDoneComboOfCount(int id, int doneComboKey, int doneComboCount)
        {
            WorldData worldData = GetWorldData(id);

            if (worldData.DoneComboOfCount.ContainsKey(doneComboKey))
            {
                worldData.DoneComboOfCount[doneComboKey] = doneComboCount;
            }
            else
            {
                worldData.DoneComboOfCount.Add(doneComboKey, doneComboCount);
            }

            ProfilesController.Instance.SaveProfilesData();
        }

        /// <summary>
        /// Replaces the world's skills-used total, then saves. The world must exist.
        /// </summary>
        public void SetWorldSkillsUsedCount(int id, int skillsUsedCount)
        {
            GetWorldData(id).SkillsUsedCount = skillsUsedCount;

            ProfilesController.Instance.SaveProfilesData();
        }

        /// <summary>
        /// Every world with a matching Id is searched, and the first level with a matching Id among
        /// them is returned. If no world or level matches, the result is null.
        /// </summary>
        public LevelData GetLevelData(int worldId, int levelId)
        {
            for (int i = 0; i < WorldsData.Count; i++)
            {
                if (WorldsData[i].Id == worldId)
                {
                    for (int x = 0; x < WorldsData[i].LevelsData.Count; x++)
                    {
                        if (WorldsData[i].LevelsData[x].Id == levelId)
                        {
                            return WorldsData[i].LevelsData[x];
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Sets all three fields on each matching level and does not save. Callers save afterwards,
        /// as IncreaseLevel does.
        /// </summary>
        public void SetLevelData(int worldId, int levelId, bool isOpen, int starsCount, bool isPassed)
        {
            for (int i = 0; i < WorldsData.Count; i++)
            {
                if (WorldsData[i].Id == worldId)
                {
                    for (int x = 0; x < WorldsData[i].LevelsData.Count; x++)
                    {
                        if (WorldsData[i].LevelsData[x].Id == levelId)
                        {
                            WorldsData[i].LevelsData[x].IsOpen = isOpen;
                            WorldsData[i].LevelsData[x].StarsCount = starsCount;
                            WorldsData[i].LevelsData[x].IsPassed = isPassed;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Skill ids start at 1, so id 1 reads index 0. An id outside the list, such as 0 or a
        /// value past Count, is caught and reads as 0.
        /// </summary>
        public int GetSkillCooldownTimeWithId(int id)
        {
            try
            {
                return SkillsCooldownTime[id - 1];
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Uses the same 1-based mapping. An out-of-range id is caught, nothing is stored, and the
        /// save is skipped.
        /// </summary>
        public void SetSkillCooldownTimeWithId(int id, int value)
        {
            try
            {
                SkillsCooldownTime[id - 1] = value;

                ProfilesController.Instance.SaveProfilesData();
            }
            catch
            { 
            
            }
        }

        /// <summary>
        /// Unlike the setters below, this is not wrapped in try, so a missing world or level raises
        /// a NullReferenceException to the caller.
        /// </summary>
        public int GetCollectedWildCardsInLevelsCount(int worldId, int levelId)
        {
            return GetLevelData(worldId, levelId).WildCardsCollectedCount;
        }

        /// <summary>
        /// A missing world or level is caught, leaving nothing changed and nothing saved.
        /// </summary>
        public void SetCollectedWildCardsInLevelsCount(int worldId, int levelId, int value)
        {
            try
            {
                GetLevelData(worldId, levelId).WildCardsCollectedCount = value;

                ProfilesController.Instance.SaveProfilesData();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Adds one to the level's wild-card count. A missing level is swallowed the same way as in
        /// the setter.
        /// </summary>
        public void IncreaseCollectedWildCardsInLevelsCount(int worldId, int levelId)
        {
            try
            {
                GetLevelData(worldId, levelId).WildCardsCollectedCount++;

                ProfilesController.Instance.SaveProfilesData();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Appends without checking for duplicates, so the same card state can appear more than
        /// once.
        /// </summary>
        public void AddWildCardToCollectedWildCards(GameplayCardState value)
        {
            CollectedWildCards.Add(value);

            ProfilesController.Instance.SaveProfilesData();
        }

        /// <summary>
        /// First tries List.Remove by equality. If that finds nothing, it falls back to the first
        /// card with the same Suit and Value, so a separate copy of a collected card still removes
        /// one entry. If neither matches, nothing is saved.
        /// </summary>
        public void RemoveWildCardFromCollectedWildCards(GameplayCardState value)
        {
            if (CollectedWildCards.Contains(value))
            {
                CollectedWildCards.Remove(value);

                ProfilesController.Instance.SaveProfilesData();
            }
            else
            {
                for(int i = 0; i < CollectedWildCards.Count; i++)
                {
                    if(CollectedWildCards[i].Suit == value.Suit && CollectedWildCards[i].Value == value.Value)
                    {
                        CollectedWildCards.RemoveAt(i);

                        ProfilesController.Instance.SaveProfilesData();

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first item record with this Id, or null.
        /// </summary>
        public AchievedObject GetItemStateWithId(int id)
        {
            for(int i = 0; i < CollectedItems.Count; i++)
            {
                if(CollectedItems[i].Id == id)
                {
                    return CollectedItems[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Only the first record with the id is updated and saved. An unknown id is ignored without
        /// saving.
        /// </summary>
        public void SetItemStateWithId(int id, bool value)
        {
            for (int i = 0; i < CollectedItems.Count; i++)
            {
                if (CollectedItems[i].Id == id)
                {
                    CollectedItems[i].Achieved = value;

                    ProfilesController.Instance.SaveProfilesData();

                    break;
                }
            }
        }

        /// <summary>
        /// Collects unachieved, non-static items that drop in the given world. A DropInWorldId of 0
        /// matches any world: with items dropping in worlds 2, 0 and 3, worldId 2 returns the first
        /// two. GetInventoryItemData must return data for every collected id, or the loop
        /// dereferences null.
        /// </summary>
        public List<int> GetNotAchievedItems(int worldId)
        {
            List<int> notAchievedItems = new List<int>();

            for (int i = 0; i < CollectedItems.Count; i++)
            {
                if (CollectedItems[i].Achieved == false)
                {
                    InventoryItemData inventoryItemData = Game.Instance.GetInventoryItemData(CollectedItems[i].Id);

                    if(inventoryItemData.IsStatic == false)
                    {
                        if (inventoryItemData.DropInWorldId == worldId || inventoryItemData.DropInWorldId == 0)
                        {
                            notAchievedItems.Add(inventoryItemData.Id);
                        }
                    }
                }
            }

            return notAchievedItems;
        }

        /// <summary>
        /// Returns the first comic state with this Id, or null.
        /// </summary>
        public AchievedObject GetComicsShowedStateWithId(int id)
        {
            for (int i = 0; i < ComicsShowedStates.Count; i++)
            {
                if (ComicsShowedStates[i].Id == id)
                {
                    return ComicsShowedStates[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Sets the first matching comic's flag and saves. Unknown ids are ignored.
        /// </summary>
        public void SetComicsShowedStateWithId(int id, bool value)
        {
            for (int i = 0; i < ComicsShowedStates.Count; i++)
            {
                if (ComicsShowedStates[i].Id == id)
                {
                    ComicsShowedStates[i].Achieved = value;

                    ProfilesController.Instance.SaveProfilesData();

                    break;
                }
            }
        }

        /// <summary>
        /// Returns the first tutorial-page state with this Id, or null.
        /// </summary>
        public AchievedObject GetTutorialPagesOnMapStatesWithId(int id)
        {
            for (int i = 0; i < TutorialPagesOnMapStates.Count; i++)
            {
                if (TutorialPagesOnMapStates[i].Id == id)
                {
                    return TutorialPagesOnMapStates[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Sets the first matching page's flag and saves. An unknown id leaves the list unchanged
        /// and skips the save.
        /// </summary>
        public void SetTutorialPagesOnMapStatesWithId(int id, bool value)
        {
            for (int i = 0; i < TutorialPagesOnMapStates.Count; i++)
            {
                if (TutorialPagesOnMapStates[i].Id == id)
                {
                    TutorialPagesOnMapStates[i].Achieved = value;

                    ProfilesController.Instance.SaveProfilesData();

                    break;
                }
            }
        }
    }
}
