/*
 * Serializable progress record for one world: whether it is open, its levels' LevelData, and
 * running totals of stars, coins, items found, combos and skills used. The copy constructor builds
 * an independent snapshot by copying each level through LevelData's copy constructor and the combo
 * dictionary into a new one. The list constructor takes the given level objects as they are.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Solitaire
{
    [Serializable]
    public class WorldData
    {
        [Space]
        [SerializeField] private int id;
        [Space]
        [SerializeField] private bool isOpen;
        [Space]
        [SerializeField] private List<LevelData> levelsData = new List<LevelData>();
        [Space]
        [SerializeField] private int starsCollectedCount = 0;
        [Space]
        [SerializeField] private int coinsCollectedCount = 0;
        [Space]
        [SerializeField] private int itemsFoundCount = 0;
        [Space]
        [SerializeField] private int doneComboCount = 0;
        [Space]
        [SerializeField] private Dictionary<int, int> doneComboOfCount = new Dictionary<int, int>();
        [Space]
        [SerializeField] private int skillsUsedCount = 0;

        public int Id
        {
            get { return id; }
            set { id = value; }
        }
        public bool IsOpen
        {
            get { return isOpen; }
            set { isOpen = value; }
        }
        public List<LevelData> LevelsData
        {
            get { return levelsData; }
            set { levelsData = value; }
        }
        public int StarsCollectedCount
        {
            get { return starsCollectedCount; }
            set { starsCollectedCount = value; }
        }
        public int CoinsCollectedCount
        {
            get { return coinsCollectedCount; }
            set { coinsCollectedCount = value; }
        }
        public int ItemsFoundCount
        {
            get { return itemsFoundCount; }
            set { itemsFoundCount = value; }
        }
        public int DoneComboCount
        {
            get { return doneComboCount; }
            set { doneComboCount = value; }
        }
        public Dictionary<int, int> DoneComboOfCount
        {
            get { return doneComboOfCount; }
            set { doneComboOfCount = value; }
        }
        public int SkillsUsedCount
        {
            get => skillsUsedCount;
            set => skillsUsedCount = value;
        }

        public WorldData()
        {

        }
        /// <summary>
        /// Adds the caller's LevelData objects themselves, not copies, so a change to one of those
        /// levels shows in both lists. All totals stay at 0.
        /// </summary>
        public WorldData(int id, bool isOpen, List<LevelData> levels)
        {
            Id = id;
            IsOpen = isOpen;
            for (int i = 0; i < levels.Count; i++)
            {
                LevelsData.Add(levels[i]);
            }
        }
        /// <summary>
        /// Reads value and its LevelsData and DoneComboOfCount with no null checks, so none of them
        /// may be null.
        /// </summary>
        public WorldData(WorldData value)
        {
            Id = value.Id;
            IsOpen = value.IsOpen;
            for (int i = 0; i < value.LevelsData.Count; i++)
            {
                // Each level is copied, so changing a level in the new world leaves the source
                // world's level as it was.
                LevelsData.Add(new LevelData(value.levelsData[i]));
            }
            StarsCollectedCount = value.StarsCollectedCount;
            CoinsCollectedCount = value.CoinsCollectedCount;
            ItemsFoundCount = value.ItemsFoundCount;
            DoneComboCount = value.DoneComboCount;
            // A new dictionary with the same entries, so combo counts in the copy and the source
            // change independently.
            DoneComboOfCount = new Dictionary<int, int>(value.DoneComboOfCount);
            SkillsUsedCount = value.SkillsUsedCount;
        }
    }
}
