using System.Collections.Generic;
using UnityEngine;

namespace Solitaire
{
    [System.Serializable]
    public class GameplayLevel
    {
        #region Private Members
        [SerializeField] private int cardsInDeckCount;
        [SerializeField] private int tutorialPageInLevel;
        [SerializeField] private int objectIDInLevel;
        [SerializeField] private int objectCountInLevel;
        [SerializeField] private List<int> resourcesIDInLevel = new List<int>();
        [SerializeField] private List<int> resourcesQuantityInLevel = new List<int>();
        [SerializeField] private List<int> tempEffectsIDInLevel = new List<int>();
        [SerializeField] private List<GameplayCardState> cardsStates;
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets or sets the count of Cards In Deck.
        /// </summary>
        /// <value>The count of Cards In Deck.</value>
        public int CardsInDeckCount
        {
            get { return cardsInDeckCount; }
            set { cardsInDeckCount = value; }
        }

        /// <summary>
        /// Gets or sets the count of tutorial page in Level.
        /// </summary>
        /// <value>The tutorial page count.</value>
        public int TutorialPageInLevel
        {
            get { return tutorialPageInLevel; }
            set { tutorialPageInLevel = value; }
        }

        /// <summary>
        /// Gets or sets the object ID in Level.
        /// </summary>
        /// <value>The object.</value>
        public int ObjectIDInLevel
        {
            get { return objectIDInLevel; }
            set { objectIDInLevel = value; }
        }

        /// <summary>
        /// Gets or sets the object count in Level.
        /// </summary>
        /// <value>The object count.</value>
        public int ObjectCountInLevel
        {
            get { return objectCountInLevel; }
            set { objectCountInLevel = value; }
        }

        /// <summary>
        /// Gets or sets the resources ID in Level.
        /// </summary>
        /// <value>The resources.</value>
        public List<int> ResourcesIDInLevel
        {
            get { return resourcesIDInLevel; }
            set { resourcesIDInLevel = value; }
        }

        /// <summary>
        /// Gets or sets the resources quantity in Level.
        /// </summary>
        /// <value>The resources quantity.</value>
        public List<int> ResourcesQuantityInLevel
        {
            get { return resourcesQuantityInLevel; }
            set { resourcesQuantityInLevel = value; }
        }

        /// <summary>
        /// Gets or sets the temp Effects ID in Level.
        /// </summary>
        /// <value>The temp Effect.</value>
        public List<int> TempEffectsIDInLevel
        {
            get { return tempEffectsIDInLevel; }
            set { tempEffectsIDInLevel = value; }
        }
        /// <summary>
        /// Gets or sets the cards states.
        /// </summary>
        /// <value>The cards states.</value>
        public List<GameplayCardState> CardsStates
        {
            get { return cardsStates; }
            set { cardsStates = value; }
        }

        #endregion

        public GameplayLevel()
        {
            CardsInDeckCount = 0;
            CardsStates = new List<GameplayCardState>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GameplayLevel"/> class.
        /// </summary>
        /// <param name="cardsInDeckCount">Cards in deck count.</param>
        /// <param name="cardsStates">Cards states.</param>
        public GameplayLevel(int cardsInDeckCount, List<GameplayCardState> cardsStates)
        {
            CardsInDeckCount = cardsInDeckCount;
            ObjectIDInLevel = 0;
            ObjectCountInLevel = 0;
            ResourcesIDInLevel = new List<int>();
            ResourcesQuantityInLevel = new List<int>();

            CardsStates = new List<GameplayCardState>();

            for (int i = 0; i < cardsStates.Count; i++)
            {
                CardsStates.Add(cardsStates[i]);
            }
        }

        public GameplayLevel(int cardsInDeckCount, int tutorialPageInLevel, int objectIdInLevel, int objectCountInLevel, List<int> resourcesIDInLevel, List<int> resourcesQuantityInLevel, List<GameplayCardState> cardsStates)
        {
            CardsInDeckCount = cardsInDeckCount;
            TutorialPageInLevel = tutorialPageInLevel;
            ObjectIDInLevel = objectIdInLevel;
            ObjectCountInLevel = objectCountInLevel;
            ResourcesIDInLevel = resourcesIDInLevel;
            ResourcesQuantityInLevel = resourcesQuantityInLevel;

            CardsStates = new List<GameplayCardState>();

            for (int i = 0; i < cardsStates.Count; i++)
            {
                CardsStates.Add(cardsStates[i]);
            }
        }


        /// <summary>
        /// Sets the count of cards in deck.
        /// </summary>
        /// <param name="value">Value.</param>
        public void SetCardsInDeckCount(int value)
        {
            CardsInDeckCount = value;
        }

        /// <summary>
        /// Adds the state of the card.
        /// </summary>
        /// <param name="cardState">Card state.</param>
        public void AddCardState(GameplayCardState cardState)
        {
            CardsStates.Add(cardState);
        }

        /// <summary>
        /// Remove the state of the card.
        /// </summary>
        /// <param name="cardState">Card state.</param>
        public void RemoveCardState(GameplayCardState cardState)
        {
            CardsStates.Remove(cardState);
        }

        /// <summary>
        /// Remove the state of the all cards.
        /// </summary>
        public void RemoveAllCardsStates()
        {
            CardsStates = new List<GameplayCardState>();
        }
    }
}
