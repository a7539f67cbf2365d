/*
 * Serializable progress record for one level: its id, whether it is open or passed, the stars
 * earned and the wild cards collected, with constructors for empty, initial and copied records.
 */
using System;
using UnityEngine;

namespace Solitaire
{
    [Serializable]
    public class LevelData
    {
        [Space]
        [SerializeField] private int id;
        [Space]
        [SerializeField] private bool isOpen;
        [Space]
        [SerializeField] private int starsCount = 0;
        [Space]
        [SerializeField] private int wildCardsCollectedCount = 0;
        [Space]
        [SerializeField] private bool isPassed;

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
        public int StarsCount
        {
            get { return starsCount; }
            set { starsCount = value; }
        }
        public int WildCardsCollectedCount
        {
            get { return wildCardsCollectedCount; }
            set { wildCardsCollectedCount = value; }
        }
        public bool IsPassed
        {
            get { return isPassed; }
            set { isPassed = value; }
        }

        public LevelData()
        {

        }
        /// <summary>
        /// WildCardsCollectedCount is not a parameter here and stays at its initializer value of 0.
        /// </summary>
        public LevelData(int id, bool isOpen, int starsCount, bool isPassed)
        {
            Id = id;
            IsOpen = isOpen;
            StarsCount = starsCount;
            IsPassed = isPassed;
        }
        /// <summary>
        /// Copies all five fields into a new instance, so edits to the copy leave the source record
        /// unchanged. WorldData's copy constructor relies on this when it copies each level.
        /// </summary>
        public LevelData(LevelData value)
        {
            Id = value.id;
            IsOpen = value.IsOpen;
            StarsCount = value.StarsCount;
            WildCardsCollectedCount = value.WildCardsCollectedCount;
            IsPassed = value.IsPassed;
        }
    }
}
