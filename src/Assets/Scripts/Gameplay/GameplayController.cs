using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

namespace Solitaire
{
    /// <summary>
    /// Holds every piece of per-level state plus references to the scene's UI; the static Instance
    /// points at the component whose Awake ran last.
    /// </summary>
    public class GameplayController : MonoBehaviour
    {
        /// <summary>
        /// Backing field for Instance, written by Awake, so with more than one controller in a
        /// scene the latest one wins.
        /// </summary>
        private static GameplayController instance;
        [Header("Buffer Values")]
        [Space]
        [SerializeField]
        private GameplayLevel level;

        [SerializeField]
        private List<GameplayCard> cards;

        [SerializeField]
        private List<GameplayCard> cardsInDeck;

        [SerializeField]
        private List<GameplayCard> cardsOnThePlayingField;

        [SerializeField]
        private List<GameplayCard> cardsInCollection;

        [SerializeField]
        private List<GameplayCard> cardsInWildDeck;

        [Space]
        [SerializeField]
        private Dictionary<CardEffects, List<GameplayCardEffect>> effects = new Dictionary<CardEffects, List<GameplayCardEffect>>();

        [Space]
        [SerializeField]
        private CardSuits currentCardSuit;

        [SerializeField]
        private CardValues currentCardValue;

        [Space]
        [SerializeField]
        private List<CardValues> cardValuesCollected = new List<CardValues>();

        [HideInInspector]
        private List<CardValues> bufferCardValuesCollected = new List<CardValues>();

        [HideInInspector]
        private List<GameplayCardState> bufferCardsInDeck = new List<GameplayCardState>();

        [HideInInspector]
        private List<GameplayCardState> bufferCardsOnThePlayingField = new List<GameplayCardState>();

        [HideInInspector]
        private List<GameplayCardState> bufferCardsInCollection = new List<GameplayCardState>();

        [HideInInspector]
        private List<GameplayCardState> bufferCardsInWildDeck = new List<GameplayCardState>();

        [HideInInspector]
        private List<GameplayCardState> bufferCollectedWildCards = new List<GameplayCardState>();

        [HideInInspector]
        private int bufferCollectedWildCardsInLevelsCount;

        [Space]
        [SerializeField]
        private List<Currency> bufferCurrencies;

        [SerializeField]
        private int bufferComboCollected;

        [Space]
        [Header("Dynamic Values")]
        [SerializeField]
        private System.DateTime startTime;

        [SerializeField]
        private System.DateTime endTime;

        [Space]
        [SerializeField]
        private List<Currency> currencies;

        [Space]
        [SerializeField]
        private int objectiveAchivedCount;

        [Space]
        [SerializeField]
        private bool comboShowed;

        [Space]
        [SerializeField]
        private int comboCollected;

        [Space]
        [SerializeField]
        private int cardChainValue;

        [SerializeField]
        private int maxComboCollected;

        [Space]
        [SerializeField]
        private bool isLevelComplete;

        [Space]
        [SerializeField]
        private LevelData currentLevelData;

        [Space]
        [SerializeField]
        private  int misclickCount;

        [Space]
        [SerializeField]
        private bool isSecondRemoveActionAvailable;

        [Space]
        [SerializeField]
        private List<int> buffs;

        [Space]
        [SerializeField]
        private List<int> debuffs;

        [Space]
        [Header("Static Values")]
        [SerializeField]
        private GameObject cardsParentObject;

        [SerializeField]
        private GameObject cardPrefab;

        [Space]
        [SerializeField]
        private TMP_Text levelText;

        [Space]
        [SerializeField]
        private TMP_Text cardsCounterText;

        [Space]
        [SerializeField]
        private ButtonState removeLastActionButtonState;

        [Space]
        [SerializeField]
        private Vector3 deckSize;

        [SerializeField]
        private Vector3 deckCardPosition;

        [SerializeField]
        private Vector3 collectedCardPosition;

        [SerializeField]
        private Vector3 wildDeckSize;

        [SerializeField]
        private Vector3 collectedWildCardPosition;

        [Space]
        [SerializeField]
        private int minimalComboSize;

        [SerializeField]
        private Image comboFilledImage;

        [Space]
        [SerializeField]
        private TMP_Text comboMultiplierText;

        [Space]
        [SerializeField]
        private GameObject finishComboButtonObject;

        [SerializeField]
        private GameObject completeLevelButtonObject;

        [Space]
        [SerializeField]
        private GameObject uiBlockerObject;

        [SerializeField]
        private GameObject uiEffectsBlockerObject;

        [Space]
        [SerializeField]
        private GameObject skillsEffectBlockerObject;

        [Space]
        [Header("Skills")]
        [SerializeField]
        private List<GameplaySkill> skills;

        [Space]
        [SerializeField]
        private bool destroyEffectAvailable;

        [SerializeField]
        private Texture2D destroyEffectCursorSprite;

        [Space]
        [Header("Skills Effects")]
        [SerializeField]
        private List<SkillEffectIcon> skillsEffectsIcons;

        [Space]
        [Header("Gameplay Events")]
        [SerializeField]
        private List<GameplayEvent> gameplayEvents;

        [Space]
        [Header("Curencies")]
        [SerializeField]
        private List<CurrencyPanel> currencyPanels;

        [Space]
        [SerializeField]
        private List<CurrencyMovingObject> currencyMovingObjects;

        [Space]
        [SerializeField]
        private MovingObject endComboMovingObject;

        [Space]
        [Header("Resources Panels")]
        [SerializeField]
        private List<GameObject> resourcesPanelsObjects;

        [Space]
        [SerializeField]
        private Vector3 resourcesPanelSize;

        [Space]
        [Header("Other")]
        [SerializeField]
        private GameObject comboObject;

        [Space]
        [SerializeField]
        private GameplayItem gameplayItem;

        [Space]
        [SerializeField]
        private GameObject cardCounterObject;

        [Space]
        [SerializeField]
        private GameObject comboBarLockObject;

        [Space]
        [SerializeField]
        private GameObject objectivePointObject;

        [Space]
        [SerializeField]
        private GameObject buyWildCardButtonObject;

        [Space]
        [SerializeField]
        private GameObject animationCurrencyTextObject;

        [SerializeField]
        private TMP_Text animationCurrencyText;

        [Space]
        [SerializeField]
        private bool isBlockedShowWorldObjectiveWindow;

        [Space]
        [Header("Windows")]
        [SerializeField]
        private GameObject pauseWindowObject;

        [Space]
        [SerializeField]
        private GameObject finishWindowObject;

        [Space]
        [SerializeField]
        private GameObject itemWindowObject;

        [Space]
        [SerializeField]
        private GameObject worldObjectivesWindowObject;

        [Space]
        [SerializeField]
        private GameObject confirmWindowObject;

        [Space]
        [SerializeField]
        private GameObject noCurrencyWindowObject;

        [Space]
        [Header("Pause Window")]
        [SerializeField]
        private List<GameObject> shirtsBorderObjects;

        [SerializeField]
        private List<GameObject> suitsBorderObjects;

        [Space]
        [SerializeField]
        private Slider musicSlider;

        [SerializeField]
        private Slider soundSlider;

        [SerializeField]
        private Toggle fullscreenToggle;

        [SerializeField]
        private Toggle cursorToggle;

        [Space]
        [Header("Finish Window")]
        [SerializeField]
        private List<GameObject> starsObjects;

        [Space]
        [SerializeField]
        private TMP_Text headWindowText;

        [SerializeField]
        private TMP_Text timeText;

        [SerializeField]
        private TMP_Text earnedCurrencyText;

        [SerializeField]
        private TMP_Text allAmountCurrencyText;

        [SerializeField]
        private TMP_Text maximumComboText;

        [Space]
        [Header("Inventory Window")]
        [SerializeField]
        private TMP_Text itemNameText;

        [SerializeField]
        private TMP_Text itemSlotText;

        [SerializeField]
        private TMP_Text itemBuffEffectText;

        [SerializeField]
        private TMP_Text itemDebuffEffectText;

        [Space]
        [Header("World Objectives Window")]
        [SerializeField]
        private List<TMP_Text> objectivesTexts;

        [Space]
        [SerializeField]
        private List<GameObject> strikethroughObjects;

        [Space]
        [Header("Confirm Window")]
        [SerializeField]
        private TMP_Text confirmText;

        [Space]
        [SerializeField]
        private Button confirmButton;

        [Space]
        [SerializeField]
        private Button cancelButton;

        /// <summary>
        /// Static access to the controller set in Awake; every reference through it reads whichever
        /// controller ran Awake last.
        /// </summary>
        public static GameplayController Instance
        {
            get { return instance; }
            set { instance = value; }
        }

        public GameplayLevel Level
        {
            get { return level; }
            set { level = value; }
        }

        public List<GameplayCard> Cards
        {
            get { return cards; }
            set { cards = value; }
        }

        public List<GameplayCard> CardsInDeck
        {
            get { return cardsInDeck; }
            set { cardsInDeck = value; }
        }

        public List<GameplayCard> CardsOnThePlayingField
        {
            get { return cardsOnThePlayingField; }
            set { cardsOnThePlayingField = value; }
        }

        public List<GameplayCard> CardsInCollection
        {
            get { return cardsInCollection; }
            set { cardsInCollection = value; }
        }

        public List<GameplayCard> CardsInWildDeck
        {
            get { return cardsInWildDeck; }
            set { cardsInWildDeck = value; }
        }

        public Dictionary<CardEffects, List<GameplayCardEffect>> Effects
        {
            get { return effects; }
            set { effects = value; }
        }

        public CardSuits CurrentCardSuit
        {
            get { return currentCardSuit; }
            set { currentCardSuit = value; }
        }

        public CardValues CurrentCardValue
        {
            get { return currentCardValue; }
            set { currentCardValue = value; }
        }

        public List<CardValues> CardValuesCollected
        {
            get { return cardValuesCollected; }
            set { cardValuesCollected = value; }
        }

        public List<CardValues> BufferCardValuesCollected
        {
            get { return bufferCardValuesCollected; }
            set { bufferCardValuesCollected = value; }
        }

        public List<GameplayCardState> BufferCardsInDeck
        {
            get { return bufferCardsInDeck; }
            set { bufferCardsInDeck = value; }
        }

        public List<GameplayCardState> BufferCardsOnThePlayingField
        {
            get { return bufferCardsOnThePlayingField; }
            set { bufferCardsOnThePlayingField = value; }
        }

        public List<GameplayCardState> BufferCardsInCollection
        {
            get { return bufferCardsInCollection; }
            set { bufferCardsInCollection = value; }
        }

        public List<GameplayCardState> BufferCardsInWildDeck
        {
            get { return bufferCardsInWildDeck; }
            set { bufferCardsInWildDeck = value; }
        }

        public List<GameplayCardState> BufferCollectedWildCards
        {
            get { return bufferCollectedWildCards; }
            set { bufferCollectedWildCards = value; }
        }

        public int BufferCollectedWildCardsInLevelsCount
        {
            get { return bufferCollectedWildCardsInLevelsCount; }
            set { bufferCollectedWildCardsInLevelsCount =  value; }
        }

        public List<Currency> BufferCurrencies
        {
            get { return bufferCurrencies; }
            set { bufferCurrencies = value; }
        }

        public int BufferComboCollected
        {
            get { return bufferComboCollected; }
            set { bufferComboCollected = value; }
        }

        public System.DateTime StartTime
        {
            get { return startTime; }
            set { startTime = value; }
        }

        public System.DateTime EndTime
        {
            get { return endTime; }
            set { endTime = value; }
        }

        public List<Currency> Currencies
        {
            get { return currencies; }
            set { currencies = value; }
        }

        /// <summary>
        /// Accessor for the objective count that CheckWorldObjectives keeps.
        /// </summary>
        public int ObjectiveAchievedCount
        {
            get { return objectiveAchivedCount; }
            set { objectiveAchivedCount = value; }
        }

        public bool ComboShowed
        {
            get { return comboShowed; }
            set { comboShowed = value; }
        }

        /// <summary>
        /// The setter does more than store. Reaching MinimalComboSize from below shows the combo UI
        /// and counts a started combo in world data. Falling below it from a shown combo hides the
        /// UI and records the finished combo's size. Reads of ComboCollected inside the setter
        /// return the old value until the field is assigned after those blocks.
        /// </summary>
        public int ComboCollected
        {
            get { return comboCollected; }
            set 
            {
                // The start branch runs only on the first value at or above the threshold, guarded
                // by ComboShowed.
                if (value >= MinimalComboSize) 
                {
                    if (!ComboShowed)
                    {
                        ComboShowed = true;
                        ComboObject.SetActive(true);
                        // The finish-combo button stays hidden while the complete-level button is
                        // showing.
                        if (!CompleteLevelButtonObject.activeInHierarchy)
                        {
                            FinishComboButtonObject.SetActive(true);
                        }
                        // Counts started combos for the MakeCombo world objective.
                        ProfilesController.Instance.CurrentProfile.GetWorldData(ProfilesController.Instance.CurrentProfile.CurrentWorld).DoneComboCount++;
                        InvokeGameplayEvent("Start Combo");
                    }
                }
                else
                {
                    // The end branch runs only when a shown combo falls below the threshold, e.g.
                    // a deck draw setting 0.
                    if (ComboShowed)
                    {
                        ComboShowed = false;
                        FinishComboButtonObject.SetActive(false);
                        AudioController.Instance.PlaySound(AudioKey.EndCombo);
                        EndComboMovingObject.gameObject.SetActive(true);
                        EndComboMovingObject.MoveTo(true);
                        WorldData worldData = ProfilesController.Instance.CurrentProfile.GetWorldData(ProfilesController.Instance.CurrentProfile.CurrentWorld);
                        // ComboCollected here is still the old value because the field is assigned
                        // only after this block, so the size of the finished combo is recorded: a
                        // combo of 7 ending adds one to DoneComboOfCount[7].
                        if (worldData.DoneComboOfCount.ContainsKey(ComboCollected))
                        {
                            worldData.DoneComboOfCount[ComboCollected]++;
                        }
                        else
                        {
                            worldData.DoneComboOfCount.Add(ComboCollected, 1);
                        }
                        // Objectives are checked again because the MakeComboOf data just changed.
                        CheckWorldObjectives();
                        InvokeGameplayEvent("End Combo");
                    }
                }
                comboCollected = value;
                // With debuff 9 the stored combo is capped ten above the threshold, e.g. threshold
                // 5 caps at 15.
                if (Debuffs.Contains(9) && comboCollected > MinimalComboSize + 10)
                {
                    comboCollected = MinimalComboSize + 10;
                }
                // The maximum is taken after the cap, so a capped combo cannot raise it past the
                // cap.
                if (ComboCollected > MaxComboCollected)
                {
                    MaxComboCollected = ComboCollected;
                }
                // The bar fills 0.05 per step above the threshold: threshold 5 and combo 15 give
                // 0.5, combo 25 gives 1. Values below the threshold give a negative amount, which
                // Image.fillAmount clamps to 0.
                ComboFilledImage.fillAmount = (0.05f * (comboCollected - MinimalComboSize)); 
            }
        }

        /// <summary>
        /// Besides storing, the setter writes into every KingChain effect the distance still to go,
        /// e.g. parameter 8 and chain 3 show 5; AddCardToCollection removes an effect once the
        /// chain reaches its parameter.
        /// </summary>
        public int CardChainValue
        {
            get { return cardChainValue; }
            set 
            { 
                cardChainValue = value;
                if (Effects.ContainsKey(CardEffects.KingChain))
                {
                    if (Effects[CardEffects.KingChain].Count > 0)
                    {
                        for (int i = 0; i < Effects[CardEffects.KingChain].Count; i++)
                        {
                            // The back and front faces of the effect get the same number.
                            Effects[CardEffects.KingChain][i].CardEffectParameterBackText.text = (Effects[CardEffects.KingChain][i].EffectParameter - cardChainValue).ToString();
                            Effects[CardEffects.KingChain][i].CardEffectParameterFrontText.text = (Effects[CardEffects.KingChain][i].EffectParameter - cardChainValue).ToString();
                        }
                        
                    }
                    
                }
                
            }
        }

        /// <summary>
        /// Written by the ComboCollected setter whenever a new highest value is stored.
        /// </summary>
        public int MaxComboCollected
        {
            get { return maxComboCollected; }
            set { maxComboCollected = value; }
        }

        public bool IsLevelComplete
        {
            get { return isLevelComplete; }
            set { isLevelComplete = value; }
        }

        public LevelData CurrentLevelData
        {
            get { return currentLevelData; }
            set { currentLevelData = value; }
        }

        /// <summary>
        /// Under debuff 4 any assignment of a positive value takes half the current coins, rounded
        /// down by integer division, so the penalty repeats for each such assignment.
        /// </summary>
        public int MisclickCount
        {
            get { return misclickCount; }
            set 
            { 
                misclickCount = value;
                if (Debuffs.Contains(4) && misclickCount > 0)
                {
                    Currency coins = GetCurrency(CurrencyTypes.Coins);
                    
                    // E.g. 37 coins show "-18" and lose 18, leaving 19.
                    AnimationCurrencyText.text = "-" + (coins.Quantity / 2);
                    AnimationCurrencyTextObject.SetActive(true);
                    RemoveCurrency(CurrencyTypes.Coins, coins.Quantity / 2);
                }
            }
        }

        public bool IsSecondRemoveActionAvailable
        {
            get { return isSecondRemoveActionAvailable; }
            set { isSecondRemoveActionAvailable = value; }
        }

        public List<int> Buffs
        {
            get { return buffs; }
            set { buffs = value; }
        }

        public List<int> Debuffs
        {
            get { return debuffs; }
            set { debuffs = value; }
        }

        public GameObject CardsParentObject
        {
            get { return cardsParentObject; }
            set { cardsParentObject = value; }
        }

        public GameObject CardPrefab
        {
            get { return cardPrefab; }
            set { cardPrefab = value; }
        }

        public TMP_Text LevelText
        {
            get { return levelText; }
            set { levelText = value; }
        }

        public TMP_Text CardsCounterText
        {
            get { return cardsCounterText; }
            set { cardsCounterText = value; }
        }

        /// <summary>
        /// Button behind the undo action; debuff 13 and RemoveCardsStateFromBuffer disable it.
        /// </summary>
        public ButtonState RemoveLastActionButtonState
        {
            get { return removeLastActionButtonState; }
            set { removeLastActionButtonState = value; }
        }

        public Vector3 DeckSize
        {
            get { return deckSize; }
            set { deckSize = value; }
        }

        public Vector3 DeckCardPosition
        {
            get { return deckCardPosition; }
            set { deckCardPosition = value; }
        }

        public Vector3 CollectedCardPosition
        {
            get { return collectedCardPosition; }
            set { collectedCardPosition = value; }
        }

        public Vector3 WildDeckSize
        {
            get { return wildDeckSize; }
            set { wildDeckSize = value; }
        }

        public Vector3 CollectedWildCardPosition
        {
            get { return collectedWildCardPosition; }
            set { collectedWildCardPosition = value; }
        }

        /// <summary>
        /// Read by the combo setter, the fill bar, CheckLevelToComplete and the multiplier
        /// formulas; the buff 15 action decrements it.
        /// </summary>
        public int MinimalComboSize
        {
            get { return minimalComboSize; }
            set { minimalComboSize = value; }
        }

        public Image ComboFilledImage
        {
            get { return comboFilledImage; }
            set { comboFilledImage = value; }
        }

        public TMP_Text ComboMultiplierText
        {
            get { return comboMultiplierText; }
            set { comboMultiplierText = value; }
        }

        public GameObject FinishComboButtonObject
        {
            get { return finishComboButtonObject; }
            set { finishComboButtonObject = value; }
        }

        public GameObject CompleteLevelButtonObject
        {
            get { return completeLevelButtonObject; }
            set { completeLevelButtonObject = value; }
        }

        public GameObject UIBlockerObject
        {
            get { return uiBlockerObject; }
            set { uiBlockerObject = value; }
        }

        public GameObject UIEffectsBlockerObject
        {
            get { return uiEffectsBlockerObject; }
            set { uiEffectsBlockerObject = value; }
        }

        public GameObject SkillsEffectBlockerObject
        {
            get { return skillsEffectBlockerObject; }
            set { skillsEffectBlockerObject = value; }
        }

        public List<GameplaySkill> Skills
        {
            get { return skills; }
            set { skills = value; }
        }

        /// <summary>
        /// The setter swaps the cursor: the destroy image when armed, otherwise the cursor the
        /// profile asks for.
        /// </summary>
        public bool DestroyEffectAvailable
        {
            get { return destroyEffectAvailable; }
            set 
            {
                destroyEffectAvailable = value;
                if (!value)
                {
                    // When disarming, the profile decides between the "Cursor" texture from
                    // Resources and the system cursor, which null selects.
                    if (ProfilesController.Instance.CurrentProfile.IsCursorEnable)
                    {
                        Cursor.SetCursor(Resources.Load<Texture2D>("Cursor"), Vector2.zero, CursorMode.Auto);
                    }
                    else
                    {
                        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
                    }
                }
                else
                {
                    // CursorMode.ForceSoftware has Unity draw this cursor in software rather than
                    // as a hardware cursor.
                    Cursor.SetCursor(DestroyEffectCursorSprite, Vector2.zero, CursorMode.ForceSoftware);
                }
            }
        }

        public Texture2D DestroyEffectCursorSprite
        {
            get { return destroyEffectCursorSprite; }
            set { destroyEffectCursorSprite = value; }
        }

        public List<SkillEffectIcon> SkillsEffectsIcons
        {
            get { return skillsEffectsIcons; }
            set { skillsEffectsIcons = value; }
        }

        public List<GameplayEvent> GameplayEvents
        {
            get { return gameplayEvents; }
            set { gameplayEvents = value; }
        }

        public List<CurrencyPanel> CurrencyPanels
        {
            get { return currencyPanels; }
            set { currencyPanels = value; }
        }

        public List<CurrencyMovingObject> CurrencyMovingObjects
        {
            get { return currencyMovingObjects; }
            set { currencyMovingObjects = value; }
        }

        public MovingObject EndComboMovingObject
        {
            get { return endComboMovingObject; }
            set { endComboMovingObject = value; }
        }

        public List<GameObject> ResourcesPanelsObjects
        {
            get { return resourcesPanelsObjects; }
            set { resourcesPanelsObjects = value; }
        }

        public Vector3 ResourcesPanelSize
        {
            get { return resourcesPanelSize; }
            set { resourcesPanelSize = value; }
        }

        public GameObject ComboObject
        {
            get { return comboObject; }
            set { comboObject = value; }
        }

        public GameplayItem GameplayItem
        {
            get { return gameplayItem; }
            set { gameplayItem = value; }
        }

        public GameObject CardCounterObject
        {
            get { return cardCounterObject; }
            set { cardCounterObject = value; }
        }

        public GameObject ComboBarLockObject
        {
            get { return comboBarLockObject; }
            set { comboBarLockObject = value; }
        }

        public GameObject ObjectivePointObject
        {
            get { return objectivePointObject; }
            set { objectivePointObject = value; }
        }

        public GameObject BuyWildCardButtonObject
        {
            get { return buyWildCardButtonObject; }
            set { buyWildCardButtonObject = value; }
        }

        public GameObject AnimationCurrencyTextObject
        {
            get { return animationCurrencyTextObject; }
            set { animationCurrencyTextObject = value; }
        }

        public TMP_Text AnimationCurrencyText
        {
            get { return animationCurrencyText; }
            set { animationCurrencyText = value; }
        }

        public bool IsBlockedShowWorldObjectiveWindow
        {
            get { return isBlockedShowWorldObjectiveWindow; }
            set { isBlockedShowWorldObjectiveWindow = value; }
        }

        public GameObject PauseWindowObject
        {
            get { return pauseWindowObject; }
            set { pauseWindowObject = value; }
        }

        public GameObject FinishWindowObject
        {
            get { return finishWindowObject; }
            set { finishWindowObject = value; }
        }

        public GameObject ItemWindowObject
        {
            get { return itemWindowObject; }
            set { itemWindowObject = value; }
        }

        public GameObject WorldObjectivesWindowObject
        {
            get { return worldObjectivesWindowObject; }
            set { worldObjectivesWindowObject = value; }
        }

        public GameObject ConfirmWindowObject
        {
            get { return confirmWindowObject; }
            set { confirmWindowObject = value; }
        }

        public GameObject NoCurrencyWindowObject
        {
            get { return noCurrencyWindowObject; }
            set { noCurrencyWindowObject = value; }
        }

        public List<GameObject> ShirtsBorderObjects
        {
            get { return shirtsBorderObjects; }
            set { shirtsBorderObjects = value; }
        }

        public List<GameObject> SuitsBorderObjects
        {
            get { return suitsBorderObjects; }
            set { suitsBorderObjects = value; }
        }

        public Slider MusicSlider
        {
            get { return musicSlider; }
            set { musicSlider = value; }
        }

        public Slider SoundSlider
        {
            get { return soundSlider; }
            set { soundSlider = value; }
        }

        public Toggle FullscreenToggle
        {
            get { return fullscreenToggle; }
            set { fullscreenToggle = value; }
        }

        public Toggle CursorToggle
        {
            get { return cursorToggle; }
            set { cursorToggle = value; }
        }

        public List<GameObject> StarsObjects
        {
            get { return starsObjects; }
            set { starsObjects = value; }
        }
    
        public TMP_Text HeadWindowText
        {
            get { return headWindowText; }
            set { headWindowText = value; }
        }

        public TMP_Text TimeText
        {
            get { return timeText; }
            set { timeText = value; }
        }

        public TMP_Text EarnedCurrencyText
        {
            get { return earnedCurrencyText; }
            set { earnedCurrencyText = value; }
        }

        public TMP_Text AllAmountCurrencyText
        {
            get { return allAmountCurrencyText; }
            set { allAmountCurrencyText = value; }
        }

        public TMP_Text MaximumComboText
        {
            get { return maximumComboText; }
            set { maximumComboText = value; }
        }

        public TMP_Text ItemNameText
        {
            get { return itemNameText; }
            set { itemNameText = value; }
        }

        public TMP_Text ItemSlotText
        {
            get { return itemSlotText; }
            set { itemSlotText = value; }
        }

        public TMP_Text ItemBuffEffectText
        {
            get { return itemBuffEffectText; }
            set { itemBuffEffectText = value; }
        }

        public TMP_Text ItemDebuffEffectText
        {
            get { return itemDebuffEffectText; }
            set { itemDebuffEffectText = value; }
        }

        public List<TMP_Text> ObjectivesTexts
        {
            get { return objectivesTexts; }
            set { objectivesTexts = value; }
        }

        public List<GameObject> StrikethroughObjects
        {
            get { return strikethroughObjects; }
            set { strikethroughObjects = value; }
        }

        public TMP_Text ConfirmText
        {
            get { return confirmText; }
            set { confirmText = value; }
        }

        public Button ConfirmButton
        {
            get { return confirmButton; }
            set { confirmButton = value; }
        }

        public Button CancelButton
        {
            get { return cancelButton; }
            set { cancelButton = value; }
        }

        /// <summary>
        /// Registers the singleton and runs Initialize; LoadLevel is not called here.
        /// </summary>
        private void Awake()
        {
            Instance = this;
            Initialize();
        }

        /// <summary>
        /// Refreshes the deck counter and the fullscreen toggle every frame so they follow deck
        /// changes made by skills and fullscreen changes made outside the pause window.
        /// </summary>
        private void Update()
        {
            CardsCounterText.text = CardsInDeck.Count.ToString();
            FullscreenToggle.isOn = Screen.fullScreen;
        }

        /// <summary>
        /// Prepares events, hides skills, fills the skill-effect icons and the Buffs and Debuffs id
        /// lists from the profile's clothed items, may cancel one whole side by chance, takes the
        /// starting objective count and sets the level title. Icon slots are used in order, buffs
        /// first, so SkillsEffectsIcons needs one slot per clothed item plus one per applied
        /// debuff.
        /// </summary>
        public void Initialize()
        {
            // Next free icon slot, shared by the buff pass and the debuff pass.
            int skillsEffectsIconCount = 0;

            for (int i = 0; i < GameplayEvents.Count; i++)
            {
                GameplayEvents[i].Initialize();
            }

            for (int i = 0; i < Skills.Count; i++)
            {
                // Skills start at zero scale; InitializeSkills later calls Display on each.
                Skills[i].transform.localScale = Vector3.zero;
            }

            // Every clothed item adds its id as a buff and fills one icon with the action from
            // GetSkillsEffectAction.
            for (int i = 0; i < ProfilesController.Instance.CurrentProfile.ClothedItemsIds.Count; i++)
            {
                InventoryItemData currentInventoryItemData = Game.Instance.GetInventoryItemData(ProfilesController.Instance.CurrentProfile.ClothedItemsIds[i]);
                SkillsEffectsIcons[skillsEffectsIconCount].Initialize(currentInventoryItemData.Id, SkillEffectType.Buff, GetSkillsEffectAction(currentInventoryItemData.Id, SkillEffectType.Buff));
                Buffs.Add(currentInventoryItemData.Id);
                skillsEffectsIconCount++;
            }

            for (int i = 0; i < ProfilesController.Instance.CurrentProfile.ClothedItemsIds.Count; i++)
            {
                InventoryItemData currentInventoryItemData = Game.Instance.GetInventoryItemData(ProfilesController.Instance.CurrentProfile.ClothedItemsIds[i]);
                // Debuffs apply only to items that have one and whose WorldId differs from the
                // current world; items from the current world bring just their buff.
                if (currentInventoryItemData.IsHasDebuff && currentInventoryItemData.WorldId != ProfilesController.Instance.CurrentProfile.CurrentWorld)
                {
                    SkillsEffectsIcons[skillsEffectsIconCount].Initialize(currentInventoryItemData.Id, SkillEffectType.Debuff, GetSkillsEffectAction(currentInventoryItemData.Id, SkillEffectType.Debuff));
                    Debuffs.Add(currentInventoryItemData.Id);
                    skillsEffectsIconCount++;
                }
            }

            // Random.Range(0, 100) returns 0 to 99, so "<= 15" matches 16 values: a 16% chance
            // that buff 8 clears every debuff. Only when that branch is not taken does debuff 8
            // get its own 16% chance to clear every buff. The icons are already filled, and the id
            // 8 icon actions play Disable on the other side's icons when that side's list is
            // empty.
            if (Buffs.Contains(8) && Random.Range(0, 100) <= 15)
            {
                Debuffs.Clear();
            }
            else if (Debuffs.Contains(8) && Random.Range(0, 100) <= 15)
            {
                Buffs.Clear();
            }

            // Takes the starting objective count before play, so later checks show the marker only
            // for new progress.
            CheckWorldObjectives();

            // The title shows the level's number across worlds, (world - 1) * LevelInWorldCount +
            // level: world 2, level 3 and 15 levels per world give 18.
            LevelText.text = Localizator.GetRegexText("level_window_name", " %s", " " + ((ProfilesController.Instance.CurrentProfile.CurrentWorld - 1) * Game.Instance.LevelInWorldCount + ProfilesController.Instance.CurrentProfile.CurrentLevel).ToString());
        }

        /// <summary>
        /// Builds the whole table for the profile's current world and level. The order of steps
        /// matters: field cards are created before anything reads CardsOnThePlayingField by level
        /// index, values are handed out only after every card exists, and resources and the item go
        /// onto bottom-layer cards before dealing starts.
        /// </summary>
        public void LoadLevel()
        {
            // A level file on disk under Application.dataPath is used when present; otherwise the
            // same relative path, without extension as Resources.Load needs, is loaded as a
            // TextAsset.
            if (File.Exists(Application.dataPath + "/Resources/Levels/" + "World " + ProfilesController.Instance.CurrentProfile.CurrentWorld + "/" + "Level " + ProfilesController.Instance.CurrentProfile.CurrentLevel + ".xml"))
            {
                using (FileStream stream = new FileStream(Application.dataPath + "/Resources/Levels/" + "World " + ProfilesController.Instance.CurrentProfile.CurrentWorld + "/" + "Level " + ProfilesController.Instance.CurrentProfile.CurrentLevel + ".xml", FileMode.Open, FileAccess.Read))
                {
                    Level = (GameplayLevel)new XmlSerializer(typeof(GameplayLevel)).Deserialize(stream);
                }
            }
            else
            {
                // TextAsset.ToString returns the asset's text, which is then parsed as the level
                // XML.
                Level = (GameplayLevel)new XmlSerializer(typeof(GameplayLevel)).Deserialize(new StringReader(Resources.Load<TextAsset>("Levels/" + "World " + ProfilesController.Instance.CurrentProfile.CurrentWorld + "/" + "Level " + ProfilesController.Instance.CurrentProfile.CurrentLevel).ToString()));
            }

            // Offset between neighbouring deck cards along the pile.
            Vector3 deckCardSpacing = DeckSize / Level.CardsInDeckCount; 
            int requiredCardsCount = Level.CardsInDeckCount + Level.CardsStates.Count;
            // Number of 52-card blocks needed to give every deck and field card a value, rounded
            // up: 60 cards need 2 blocks, 52 need 1.
            int currentDeckCount = requiredCardsCount % 52 == 0 ? requiredCardsCount / 52 : requiredCardsCount / 52 + 1;
            int wildCardCount = 0; 
            int exceptionWildCardCount = 0;
            int tempCardCounter = 0;
            // Bottom-layer level states and their cards, kept as two parallel lists that serve as
            // the pool for resources and the item.
            List<GameplayCardState> randomCardsOnThePlayingField = new List<GameplayCardState>();
            List<GameplayCard> generatedCardsOnThePlayingField = new List<GameplayCard>();
            double resourcePanelHSpacing = 0;
            double resourcePanelStartPosition = 0;
            List<int> resourcesId = new List<int>();
            // Shared generator for the block shuffles and the KingStamp shuffle.
            System.Random random = new System.Random();
            // Suit to values of static field cards, which keep their level values and are left out
            // of each generated block.
            Dictionary<CardSuits, List<CardValues>> staticCards = new Dictionary<CardSuits, List<CardValues>>();

            // Counts the wild cards the level defines.
            for (int i = 0; i < Level.CardsStates.Count; i++)
            {
                if (Level.CardsStates[i].IsWildCard)
                {
                    wildCardCount++;
                }
            }

            // Wild cards still on offer in this level: those defined minus those the profile
            // already took here, e.g. 3 defined and 1 taken leave 2.
            exceptionWildCardCount = wildCardCount - ProfilesController.Instance.CurrentProfile.GetCollectedWildCardsInLevelsCount(ProfilesController.Instance.CurrentProfile.CurrentWorld, ProfilesController.Instance.CurrentProfile.CurrentLevel);
            // Debuff 12 makes every field wild card an ordinary card.
            if (Debuffs.Contains(12))
            {
                exceptionWildCardCount = 0;
            }

            // Deck cards are created face down as placeholder Clubs Ace, with the layer equal to
            // the pile index; real values come from the shuffled blocks below.
            for (int i = 0; i < Level.CardsInDeckCount; i++)
            {
                CardsInDeck.Add(CreateCard(DeckCardPosition + deckCardSpacing * i, Quaternion.Euler(Vector3.up * 180f), CardSuits.Clubs, CardValues.Ace, false, false, false, i, false, true, true,
                   CardEffects.Blank, 0, CardEffects.Blank, 0));
            }

            for (int i = 0; i < Level.CardsStates.Count; i++)
            {
                // Field cards start at a random off-table spot, wild cards face up and others
                // turned 180° about Y. Only the first exceptionWildCardCount wild cards in level
                // order keep their wild state; later ones are created as ordinary cards.
                CardsOnThePlayingField.Add(CreateCard(Level.CardsStates[i], false, false, true, GetRandomCardPosition(), Level.CardsStates[i].IsWildCard ? Quaternion.Euler(Vector3.zero) : Quaternion.Euler(Vector3.up * 180f), exceptionWildCardCount > 0 ? Level.CardsStates[i].IsWildCard : false));
                if (Level.CardsStates[i].IsWildCard)
                {
                    // Counts down for every defined wild card, kept or not, so the budget is spent
                    // in level order.
                    exceptionWildCardCount--;
                }
                // The card's own IsStatic decides, and its suit and value from the level are
                // recorded.
                if (CardsOnThePlayingField[CardsOnThePlayingField.Count - 1].IsStatic)
                {
                    if (staticCards.ContainsKey(CardsOnThePlayingField[CardsOnThePlayingField.Count - 1].Suit))
                    {
                        staticCards[CardsOnThePlayingField[CardsOnThePlayingField.Count - 1].Suit].Add(CardsOnThePlayingField[CardsOnThePlayingField.Count - 1].Value);
                    }
                    else
                    {
                        staticCards.Add(CardsOnThePlayingField[CardsOnThePlayingField.Count - 1].Suit, new List<CardValues> { CardsOnThePlayingField[CardsOnThePlayingField.Count - 1].Value });
                    }
                }
            }

            // Rebuilds the reserve from the wild cards saved in the profile, marking each saved
            // state active first.
            for (int i = 0; i < ProfilesController.Instance.CurrentProfile.CollectedWildCards.Count; i++)
            {
                ProfilesController.Instance.CurrentProfile.CollectedWildCards[i].IsActive = true;
                // Reserve cards are placed 25 units apart and -0.2 in z per card already in the
                // reserve.
                GameplayCard wildCard = CreateCard(ProfilesController.Instance.CurrentProfile.CollectedWildCards[i], true, false, true, CollectedWildCardPosition + new Vector3(25 * CardsInWildDeck.Count, 0, -0.2f * CardsInWildDeck.Count), Quaternion.Euler(Vector3.zero),
                   true);
                // Layer equals the card's slot in the reserve.
                wildCard.Layer = CardsInWildDeck.Count;
                // Debuff 10 locks reserve cards.
                if (Debuffs.Contains(10))
                {
                    wildCard.Lock(true);
                }
                CardsInWildDeck.Add(wildCard);
            }
            // Shows or hides the buy button for the new reserve size; the call without arguments
            // binds to the parameterless overload.
            ResetBuyWildCardButton();

            // Lowest layer on the field, read before any card is removed.
            int minimalCardLayer = GetMinimalCardsLayer();

            // Index i of Level.CardsStates still equals index i of CardsOnThePlayingField because
            // field cards were appended in that order and nothing else has been added to the field
            // yet.
            for (int i = 0; i < Level.CardsStates.Count; i++)
            {
                if (Level.CardsStates[i].Layer == minimalCardLayer)
                {
                    randomCardsOnThePlayingField.Add(Level.CardsStates[i]);
                    generatedCardsOnThePlayingField.Add(CardsOnThePlayingField[i]);
                }
            }   

            // One pass per block: build every suit and Ace-to-King pair not taken by a static
            // card, shuffle it, then hand pairs to cards in Cards order. The card counter carries
            // on across blocks.
            for (int i = 0; i < currentDeckCount; i++)
            {
                List<GameplayCardState> tempList = new List<GameplayCardState>();
                for (int j = 0; j < (int)CardSuits.EnumCount; j++)
                {
                    for (int g = (int)CardValues.Ace; g <= (int)CardValues.King; g++)
                    {
                        
                        // The static exclusion applies to every block, so a static pair never
                        // appears in any generated block.
                        if (staticCards.ContainsKey((CardSuits)j))
                        {
                            if (!staticCards[(CardSuits)j].Contains((CardValues)g))
                            {
                                tempList.Add(new GameplayCardState(Vector3.zero, Quaternion.Euler(Vector3.zero), Quaternion.Euler(Vector3.zero), (CardSuits)j, (CardValues)g,
                                        false, false, false, 0, CardEffects.Blank, 0, CardEffects.Blank, 0, 0, CardTempEffects.Blank));
                            }
                            
                        }
                        else
                        {
                            tempList.Add(new GameplayCardState(Vector3.zero, Quaternion.Euler(Vector3.zero), Quaternion.Euler(Vector3.zero), (CardSuits)j, (CardValues)g,
                                        false, false, false, 0, CardEffects.Blank, 0, CardEffects.Blank, 0, 0, CardTempEffects.Blank));
                        }
                        
                    }
                }
                // The shuffle moves the front element to a random index once per element.
                for (int c = 0; c < tempList.Count; c++)
                {
                    GameplayCardState gameplayCardState = tempList[0];
                    tempList.RemoveAt(0);
                    tempList.Insert(random.Next(tempList.Count), gameplayCardState);
                }
                int z = 0;
                // Stops when the block runs out or every card has been visited; the next pass then
                // continues at the same card.
                while ((z < tempList.Count && tempCardCounter < Cards.Count))
                {
                    if (!Cards[tempCardCounter].IsStatic)
                    {
                        // Static cards, wild Jokers and cards already in the reserve keep their
                        // values; other cards, including non-Joker wild cards on the field, take
                        // the next pair.
                        if (!Cards[tempCardCounter].IsWildCard || (Cards[tempCardCounter].IsWildCard && Cards[tempCardCounter].Value != CardValues.Joker && !CardsInWildDeck.Contains(Cards[tempCardCounter])))
                        {
                            Cards[tempCardCounter].Suit = tempList[z].Suit;
                            Cards[tempCardCounter].Value = tempList[z].Value;
                            // The block index advances only when a pair is used.
                            z++;
                            tempCardCounter++;
                        }
                        else
                        {
                            // Cards that keep their values get LoadAppearance here because nothing
                            // is assigned to them.
                            Cards[tempCardCounter].LoadAppearance();
                            tempCardCounter++;
                        }
                    }
                    else
                    {
                        Cards[tempCardCounter].LoadAppearance();
                        tempCardCounter++;
                    }
                }
            }

            // Coins always come first, so Currencies[0] pairs with CurrencyPanels[0].
            Currencies.Add(new Currency(CurrencyTypes.Coins, 0));
            // Distinct resource ids decide how many panels to show; the per-entry list used below
            // can repeat an id.
            for (int i = 0; i < Level.ResourcesIDInLevel.Count; i++)
            {
                if (!resourcesId.Contains(Level.ResourcesIDInLevel[i]))
                {
                    resourcesId.Add(Level.ResourcesIDInLevel[i]);
                }
            }

            // Panels are spread over ResourcesPanelSize.x and the used ones are centred: width 600
            // with 4 panel objects gives spacing 200, and 2 used resources start at -300 + 200 * 2
            // / 2 = -100, so they sit at -100 and 100.
            resourcePanelHSpacing = ResourcesPanelSize.x / (ResourcesPanelsObjects.Count - 1);
            resourcePanelStartPosition = -1 * (ResourcesPanelSize.x / 2) + resourcePanelHSpacing * (ResourcesPanelsObjects.Count - resourcesId.Count) / 2;
            // Currency panel index c starts at 1 because panel 0 is the coins panel, while panel
            // objects are laid out from index 0.
            for (int i = 0, c = 1; i < resourcesId.Count; i++, c++)
            {
                Currencies.Add(new Currency((CurrencyTypes)resourcesId[i], 0));
                CurrencyPanels[c].Type = (CurrencyTypes)resourcesId[i];
                ResourcesPanelsObjects[i].transform.localPosition = new Vector3((float)(resourcePanelStartPosition + i * resourcePanelHSpacing), 0f, 0f);
                ResourcesPanelsObjects[i].SetActive(true);
            }

            // One flying resource per level entry, each on a different random bottom-layer card;
            // every entry needs a free moving object and a remaining candidate card.
            for (int i = 0; i < Level.ResourcesIDInLevel.Count; i++)
            {
                // The int overload returns 0 up to but not including the count.
                int currentCardsStateIndex = Random.RandomRange(0, randomCardsOnThePlayingField.Count);
                CurrencyMovingObject currentMovingObject = GetAvailableMovingObject();
                GameplayCardState currentCardState = randomCardsOnThePlayingField[currentCardsStateIndex];
                GameplayCard currentCard = generatedCardsOnThePlayingField[currentCardsStateIndex];
                CurrencyPanel currentCurrencyPanel = GetCurrencyPanelWithType((CurrencyTypes)Level.ResourcesIDInLevel[i]);

                // Removing the pair from both lists keeps them parallel and keeps a second
                // resource or the item off this card.
                randomCardsOnThePlayingField.Remove(currentCardState);
                generatedCardsOnThePlayingField.Remove(currentCard);
                currentMovingObject.CurrentCurrency.Type = currentCurrencyPanel.Type;
                // Quantity comes from the parallel ResourcesQuantityInLevel entry.
                currentMovingObject.CurrentCurrency.Quantity = Level.ResourcesQuantityInLevel[i];
                // Placed at the card's level position, where the card will land after dealing, not
                // where it starts.
                currentMovingObject.transform.localPosition = currentCardState.Position;
                // The flight target is the panel icon converted into the card parent's local
                // space.
                currentMovingObject.BufferFinishPosition = CardsParentObject.transform.InverseTransformPoint(currentCurrencyPanel.CurrencyIconImage.transform.position);
                // The sprite is loaded from Resources by currency type name.
                currentMovingObject.Initialize(Resources.Load<Sprite>("Textures/Resources/" + (currentMovingObject.CurrentCurrency.Type).ToString() + " Icon"), "Gameplay", 2, Vector3.one, Vector2.one * 70f);
                // The card carries the object, and taking or destroying the card sends it flying
                // to its panel.
                currentCard.CurrencyMovingObject = currentMovingObject;
            }

            // A non-zero ObjectIDInLevel names a level item, which is placed if the profile has
            // not achieved it yet; once achieved, the level behaves like one without an item and
            // may show a random unachieved item of the world.
            if (Level.ObjectIDInLevel != 0)
            {
                if (!ProfilesController.Instance.CurrentProfile.GetItemStateWithId(Level.ObjectIDInLevel).Achieved)
                {
                    int currentCardsStateIndex = Random.RandomRange(0, randomCardsOnThePlayingField.Count);
                    GameplayCardState currentCardState = randomCardsOnThePlayingField[currentCardsStateIndex];
                    GameplayCard currentCard = generatedCardsOnThePlayingField[currentCardsStateIndex];
                    // The item is placed with the card's level position and rotation; taking the
                    // card requests its pickup.
                    currentCard.CurrentGameplayItem = GameplayItem;
                    GameplayItem.Initialize(Game.Instance.GetInventoryItemData(Level.ObjectIDInLevel));
                    GameplayItem.transform.localPosition = currentCardState.Position;
                    GameplayItem.transform.localEulerAngles = currentCardState.Rotation.eulerAngles;
                }
                else
                {
                    // Random.Range(1, 100) returns 1 to 99, so the chance is 5 in 99, or 10 in 99
                    // with buff 16; an item appears only if the world still has unachieved items.
                    if (Random.Range(1, 100) <= (Buffs.Contains(16) ? 10 : 5))
                    {
                        List<int> notAchievedItems = ProfilesController.Instance.CurrentProfile.GetNotAchievedItems(ProfilesController.Instance.CurrentProfile.CurrentWorld);
                        if (notAchievedItems.Count > 0)
                        {
                            int currentCardsStateIndex = Random.RandomRange(0, randomCardsOnThePlayingField.Count);
                            GameplayCardState currentCardState = randomCardsOnThePlayingField[currentCardsStateIndex];
                            GameplayCard currentCard = generatedCardsOnThePlayingField[currentCardsStateIndex];
                            currentCard.CurrentGameplayItem = GameplayItem;
                            // Which unachieved item appears is picked at random from the world's
                            // list.
                            GameplayItem.Initialize(Game.Instance.GetInventoryItemData(notAchievedItems[Random.Range(0, notAchievedItems.Count)]));
                            GameplayItem.transform.localPosition = currentCardState.Position;
                            GameplayItem.transform.localEulerAngles = currentCardState.Rotation.eulerAngles;
                        }
                    }
                }
            }
            else
            {
                // Same chance and placement as the achieved-item case.
                if (Random.Range(1, 100) <= (Buffs.Contains(16) ? 10 : 5))
                {
                    List<int> notAchievedItems = ProfilesController.Instance.CurrentProfile.GetNotAchievedItems(ProfilesController.Instance.CurrentProfile.CurrentWorld);
                    if (notAchievedItems.Count > 0)
                    {
                        int currentCardsStateIndex = Random.RandomRange(0, randomCardsOnThePlayingField.Count);
                        GameplayCardState currentCardState = randomCardsOnThePlayingField[currentCardsStateIndex];
                        GameplayCard currentCard = generatedCardsOnThePlayingField[currentCardsStateIndex];
                        currentCard.CurrentGameplayItem = GameplayItem;
                        GameplayItem.Initialize(Game.Instance.GetInventoryItemData(notAchievedItems[Random.Range(0, notAchievedItems.Count)]));
                        GameplayItem.transform.localPosition = currentCardState.Position;
                        GameplayItem.transform.localEulerAngles = currentCardState.Rotation.eulerAngles;
                    }
                }
            }

            // Shuffles the KingStamp list so that which stamp shows progress first and is removed
            // first differs between runs.
            if (Effects.ContainsKey(CardEffects.KingStamp))
            {
                for (int i = 0; i < Effects[CardEffects.KingStamp].Count; i++)
                {
                    GameplayCardEffect gameplayCardEffect = Effects[CardEffects.KingStamp][0];
                    Effects[CardEffects.KingStamp].RemoveAt(0);
                    Effects[CardEffects.KingStamp].Insert(random.Next(Effects[CardEffects.KingStamp].Count), gameplayCardEffect);
                }
            }

            // The level timer starts before dealing.
            StartTime = System.DateTime.Now;
            // With the snapshot cleared, no restore is possible until something calls
            // AddCardsStateToBuffer.
            BufferCardsInDeck.Clear();
            BufferCardsOnThePlayingField.Clear();
            BufferCardsInCollection.Clear();
            BufferCardsInWildDeck.Clear();
            // Shows the tutorial page this level names.
            EnableTutorial();
            InvokeGameplayEvent("Level Loaded");
            // Dealing waits for the loading screen, then starts skills and draws the first deck
            // card.
            StartCoroutine(MoveCardsToStartPosition());
            // The temp-effect loop runs only for levels that list temp effects.
            if (Level.TempEffectsIDInLevel.Count > 0)
            {
                StartCoroutine(CreatingTempEffect());
            }
        }

        /// <summary>
        /// Scores the level, writes stars and currencies into the profile, advances the profile and
        /// shows the finish window. ConvertCardsInDeckToCurrency calls it once the field is empty.
        /// </summary>
        public void CompleteLevel()
        {
            // Stops every coroutine on this component, including the temp-effect loop and any
            // shuffle or cooldown still running.
            StopAllCoroutines();

            InvokeGameplayEvent("Level Complete");
            EndTime = System.DateTime.Now;
            int currentStarsCount = 0;
            int notCollectedCardCount = 0;
            // World and level are read before IncreaseLevel so that the finish window names the
            // level just played.
            int currentWorld = ProfilesController.Instance.CurrentProfile.CurrentWorld;
            int currentLevel = ProfilesController.Instance.CurrentProfile.CurrentLevel;
            CurrentLevelData = ProfilesController.Instance.CurrentProfile.GetLevelData(ProfilesController.Instance.CurrentProfile.CurrentWorld, ProfilesController.Instance.CurrentProfile.CurrentLevel);
            // Cards left on the field count against the score, except wild cards that are still
            // active.
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if (CardsOnThePlayingField[i].IsWildCard)
                {
                    if (!CardsOnThePlayingField[i].IsActive)
                    {
                        notCollectedCardCount++;
                    }
                }
                else
                {
                    notCollectedCardCount++;
                }
            }
            // Stars by cards left: 0 gives 3, 1–2 give 2, 3–4 give 1, 5 or more give 0.
            if (notCollectedCardCount > 0)
            {
                if (notCollectedCardCount > 2)
                {
                    if (notCollectedCardCount > 4)
                    {
                        currentStarsCount = 0;
                    }
                    else
                    {
                        currentStarsCount = 1;
                    }
                }
                else
                {
                    currentStarsCount = 2;
                }
            }
            else
            {
                currentStarsCount = 3;
            }

            // Any star plays the completion sound; zero stars play the game-over sound.
            if (currentStarsCount > 0)
            {
                AudioController.Instance.PlaySound(AudioKey.LevelComplete);
            }
            else
            {
                AudioController.Instance.PlaySound(AudioKey.Gameover);
            }
            // Stars are saved only when they beat the stored count.
            if (CurrentLevelData.StarsCount < currentStarsCount)
            {
                ProfilesController.Instance.CurrentProfile.SetLevelData(ProfilesController.Instance.CurrentProfile.CurrentWorld, ProfilesController.Instance.CurrentProfile.CurrentLevel, true, currentStarsCount, true);
            }
            else if (currentStarsCount == 0 && CurrentLevelData.StarsCount == 0)
            {
                // A zero-star result is still written when the stored record has zero stars too.
                ProfilesController.Instance.CurrentProfile.SetLevelData(ProfilesController.Instance.CurrentProfile.CurrentWorld, ProfilesController.Instance.CurrentProfile.CurrentLevel, true, 0, true);
            }
            
            WorldData currentWorldData = ProfilesController.Instance.CurrentProfile.GetWorldData(ProfilesController.Instance.CurrentProfile.CurrentWorld);
            // The world star total is rebuilt from every level record rather than incremented.
            currentWorldData.StarsCollectedCount = 0;
            for (int i = 0; i < currentWorldData.LevelsData.Count; i++)
            {
                currentWorldData.StarsCollectedCount += currentWorldData.LevelsData[i].StarsCount;
            }

            for (int i = 0; i < Currencies.Count; i++)
            {
                if (Currencies[i].Type == CurrencyTypes.Coins)
                {
                    // Coins are multiplied by 1 + (max combo − threshold) / 10 when the max combo
                    // beats the threshold; buff 17 doubles the max combo in the formula but not in
                    // the check. E.g. threshold 5, max 12 and 40 coins give 40 × 1.7 = 68, or 40 ×
                    // 2.9 = 116 with buff 17. Convert.ToInt32 rounds to the nearest integer, ties
                    // to even.
                    Currencies[i].Quantity = System.Convert.ToInt32(Currencies[i].Quantity * (MaxComboCollected > MinimalComboSize ? 1f + ((Buffs.Contains(17) ? MaxComboCollected * 2 : MaxComboCollected) - MinimalComboSize) / 10f : 1f)); 
                    // Only coins count toward the world's coin objective.
                    currentWorldData.CoinsCollectedCount += Currencies[i].Quantity;
                }
                // Every currency of the level goes to the profile, coins after the multiplier.
                ProfilesController.Instance.CurrentProfile.AddCurrency(Currencies[i]);
            }

            ProfilesController.Instance.CurrentProfile.IncreaseLevel();
            // Stars appear one by one while the rest of the window is filled.
            StartCoroutine(ShowStars(currentStarsCount));
            HeadWindowText.text = Localizator.GetRegexText("level_window_name", " %s", " " + ((currentWorld - 1) * Game.Instance.LevelInWorldCount + currentLevel).ToString());
            // Elapsed time as zero-padded hh:mm:ss; TimeSpan.Hours leaves out whole days.
            TimeText.text = ((EndTime - StartTime).Hours > 9 ? (EndTime - StartTime).Hours.ToString() + ":" : "0" + (EndTime - StartTime).Hours.ToString() + ":") + ((EndTime - StartTime).Minutes > 9 ? (EndTime - StartTime).Minutes.ToString() + ":" : "0" + (EndTime - StartTime).Minutes.ToString() + ":") + ((EndTime - StartTime).Seconds > 9 ? (EndTime - StartTime).Seconds.ToString() : "0" + (EndTime - StartTime).Seconds.ToString());
            // Currencies[0] is the coins entry after the multiplier.
            EarnedCurrencyText.text = Currencies[0].Quantity.ToString();
            // The profile balance already includes this level's coins added just before.
            AllAmountCurrencyText.text = (ProfilesController.Instance.CurrentProfile.GetCurrency(CurrencyTypes.Coins)).Quantity.ToString();
            MaximumComboText.text = MaxComboCollected.ToString();
            FinishWindowObject.SetActive(true);
        }

        /// <summary>
        /// Shows the tutorial page the loaded level names.
        /// </summary>
        public void EnableTutorial()
        {
            TutorialController.Instance.EnablePage(Level.TutorialPageInLevel);
        }

        /// <summary>
        /// Instantiates a card under CardsParentObject with local z forced to 0, applies the
        /// rotation either to the inner MainElementsObject or to the card root, and initializes it
        /// with no running effect counter and no temp effect. It also registers the card in Cards
        /// and, if it has an effect, in Effects. The caller still has to add the returned card to
        /// the right card list.
        /// </summary>
        public GameplayCard CreateCard(Vector3 position, Quaternion rotation, CardSuits suit, CardValues value, bool isStatic, bool isWildCard, bool isActive, int layer,
            bool isPlayable, bool isInDeck, bool applyForMainElementsObject, CardEffects effect, int effectParameter, CardEffects extraEffect = CardEffects.Blank, int extraEffectParameter = 0)
        {
            GameObject cardObject = Instantiate(CardPrefab);
            GameplayCard gameplayCard = cardObject.GetComponent<GameplayCard>();

            cardObject.transform.SetParent(CardsParentObject.transform);
            // Scale is reset after parenting so the card keeps unit local scale under the parent.
            cardObject.transform.localScale = Vector3.one;
            cardObject.transform.localPosition = new Vector3(position.x, position.y, 0f);
            // Rotating the inner object flips the face while the root keeps its own rotation.
            if (applyForMainElementsObject)
            {
                gameplayCard.MainElementsObject.transform.localRotation = rotation;
            }
            else
            {
                cardObject.transform.localRotation = rotation;
            }
            gameplayCard.Initialize(suit, value, isStatic, isWildCard, isActive, layer, effect, effectParameter, extraEffect, extraEffectParameter, 0, CardTempEffects.Blank);
            // Playable and in-deck flags are set after Initialize and are not among its arguments
            // here.
            gameplayCard.IsPlayable = isPlayable;
            gameplayCard.IsInDeck = isInDeck;

            Cards.Add(gameplayCard);
            // Effect grouping: an existing key gets the effect appended, a new key gets a
            // one-element list.
            if (gameplayCard.Effect != null)
            {
                if (Effects.ContainsKey(gameplayCard.Effect.Effect))
                {
                    Effects[gameplayCard.Effect.Effect].Add(gameplayCard.Effect);
                }
                else
                {
                    Effects.Add(gameplayCard.Effect.Effect, new List<GameplayCardEffect> { gameplayCard.Effect});
                }
            }

            return gameplayCard;
        }

        /// <summary>
        /// Builds a card from a saved or level state. The wild flag comes from
        /// overrideWildCardState instead of the state, and position and rotation come from the
        /// override arguments. Unlike the other overload, the z of overridePosition is kept.
        /// </summary>
        public GameplayCard CreateCard(GameplayCardState cardState, bool isPlayable, bool isInDeck, bool applyForMainElementsObject, Vector3 overridePosition, Quaternion overrideRotation, bool overrideWildCardState)
        {
            GameObject cardObject = Instantiate(CardPrefab);

            cardObject.transform.SetParent(CardsParentObject.transform);
            cardObject.transform.localScale = Vector3.one;
            GameplayCard gameplayCard = cardObject.GetComponent<GameplayCard>();
            gameplayCard.Initialize(cardState.Suit, cardState.Value, cardState.IsStatic, overrideWildCardState, cardState.IsActive, cardState.Layer, cardState.Effect, cardState.EffectParameter, cardState.ExtraEffect, cardState.ExtraEffectParameter, 0, CardTempEffects.Blank);
            gameplayCard.IsPlayable = isPlayable;
            gameplayCard.IsInDeck = isInDeck;
            Cards.Add(gameplayCard);
            // Registered in Effects the same way as in the other overload.
            if (gameplayCard.Effect != null)
            {
                if (Effects.ContainsKey(gameplayCard.Effect.Effect))
                {
                    Effects[gameplayCard.Effect.Effect].Add(gameplayCard.Effect);
                }
                else
                {
                    Effects.Add(gameplayCard.Effect.Effect, new List<GameplayCardEffect> { gameplayCard.Effect });
                }
            }
            cardObject.transform.localPosition = overridePosition;
            if (applyForMainElementsObject)
            {
                gameplayCard.MainElementsObject.transform.localRotation = overrideRotation;
            }
            else
            {
                cardObject.transform.localRotation = overrideRotation;
            }

            return gameplayCard;
        }

        /// <summary>
        /// Rebuilds the reserve from the profile: destroys the current reserve objects and creates
        /// one card per saved wild card, layer equal to its slot, spaced as in LoadLevel.
        /// </summary>
        public void ReloadWildCard()
        {
            for (int i = 0; i < CardsInWildDeck.Count; i++)
            {
                Destroy(CardsInWildDeck[i].gameObject);
            }
            CardsInWildDeck.Clear();

            for (int i = 0; i < ProfilesController.Instance.CurrentProfile.CollectedWildCards.Count; i++)
            {
                GameplayCard gameplayCard = CreateCard(ProfilesController.Instance.CurrentProfile.CollectedWildCards[i], true, false, true, CollectedWildCardPosition + new Vector3(25 * CardsInWildDeck.Count, 0, -0.2f * CardsInWildDeck.Count), Quaternion.Euler(Vector3.zero),
                   true);
                gameplayCard.Layer = CardsInWildDeck.Count;
                CardsInWildDeck.Add(gameplayCard);
            }
        }

        /// <summary>
        /// Shows the buy button beside the next free reserve slot while the profile holds fewer
        /// than 4 wild cards and debuff 10 is absent, 20 units right of that slot and at -50 in z.
        /// A call with no arguments binds to this overload, not to the one with an optional
        /// parameter.
        /// </summary>
        public void ResetBuyWildCardButton()
        {
            if (ProfilesController.Instance.CurrentProfile.CollectedWildCards.Count < 4 && !Debuffs.Contains(10))
            {
                BuyWildCardButtonObject.SetActive(true);
                BuyWildCardButtonObject.transform.localPosition = CollectedWildCardPosition + new Vector3(25 * CardsInWildDeck.Count + 20, 0, -50f);
            }
            else
            {
                BuyWildCardButtonObject.SetActive(false);
            }
        }

        /// <summary>
        /// With predict true the saved count is taken as one higher, for a wild card about to be
        /// added: 3 saved cards then hide the button.
        /// </summary>
        public void ResetBuyWildCardButton(bool predict = false)
        {
            if (predict)
            {
                if (ProfilesController.Instance.CurrentProfile.CollectedWildCards.Count + 1 < 4 && !Debuffs.Contains(10))
                {
                    BuyWildCardButtonObject.SetActive(true);
                    BuyWildCardButtonObject.transform.localPosition = CollectedWildCardPosition + new Vector3(25 * CardsInWildDeck.Count + 20, 0, -50f);
                }
                else
                {
                    BuyWildCardButtonObject.SetActive(false);
                }
            }
            else
            {
                if (ProfilesController.Instance.CurrentProfile.CollectedWildCards.Count < 4 && !Debuffs.Contains(10))
                {
                    BuyWildCardButtonObject.SetActive(true);
                    BuyWildCardButtonObject.transform.localPosition = CollectedWildCardPosition + new Vector3(25 * CardsInWildDeck.Count + 20, 0, -50f);
                }
                else
                {
                    BuyWildCardButtonObject.SetActive(false);
                }
            }
            
        }

        /// <summary>
        /// Handles every card the player takes. Ordinary cards, wild cards when the reserve already
        /// holds 4, and wild cards played from the reserve go to the collected pile. A wild card
        /// drawn from the deck is collected like a deck draw, and any other wild card moves into
        /// the reserve and the profile. Field plays raise combo, chain and coins and advance stamp,
        /// chain and counter effects, while deck draws reset the combo. When the field empties,
        /// completion checks run from movement callbacks so they wait for the animation.
        /// </summary>
        public void AddCardToCollection(GameplayCard card)
        {
            // "&&" binds tighter than "||", so this reads: not wild, or wild with a full reserve
            // of 4, or wild taken from the reserve.
            if (!card.IsWildCard || (card.IsWildCard && CardsInWildDeck.Count >= 4 || card.IsWildCard && CardsInWildDeck.Contains(card)))
            {
                CardsInCollection.Add(card);

                // A reserve card is in neither list and is removed from the reserve further down.
                if (CardsInDeck.Contains(card))
                {
                    CardsInDeck.Remove(card);
                }
                else if (CardsOnThePlayingField.Contains(card))
                {
                    CardsOnThePlayingField.Remove(card);
                }

                // IsInDeck is still true for a card drawn from the deck; it is cleared only after
                // its move starts.
                if (!card.IsInDeck)
                {
                    // Saved so that a restore can put the combo back.
                    BufferComboCollected = ComboCollected;
                    // While the combo-bar lock from the debuff 9 action is shown, field takes do
                    // not raise the combo.
                    if (!ComboBarLockObject.activeInHierarchy)
                    {
                        ComboCollected++;
                    }

                    // The chain rises even while the combo is locked.
                    CardChainValue++;
                    // Coins per field card: 5, or 3 with debuff 14; with buff 4 they are 10, or 5
                    // with debuff 14.
                    AddCurrency(CurrencyTypes.Coins, Buffs.Contains(4) ? (!Debuffs.Contains(14) ? 10 : 5) : (!Debuffs.Contains(14) ? 5 : 3));

                    // Each jack, queen or king taken turns off that rank's pair of images on one
                    // more stamp, counting from the start of the list: two jacks clear images 0
                    // and 1 on stamps 0 and 1.
                    if (card.Value == CardValues.Jack || card.Value == CardValues.Queen || card.Value == CardValues.King)
                    {
                        CardValuesCollected.Add(card.Value);
                        List<CardValues> jackCardStamps = new List<CardValues>();
                        List<CardValues> queenCardStamps = new List<CardValues>();
                        List<CardValues> kingCardStamps = new List<CardValues>();
                        for (int i = 0; i < CardValuesCollected.Count; i++)
                        {
                            switch (CardValuesCollected[i])
                            {
                                case CardValues.Jack:
                                    jackCardStamps.Add(CardValuesCollected[i]);
                                    break;
                                case CardValues.Queen:
                                    queenCardStamps.Add(CardValuesCollected[i]);
                                    break;
                                case CardValues.King:
                                    kingCardStamps.Add(CardValuesCollected[i]);
                                    break;
                            }
                        }

                        if (Effects.ContainsKey(CardEffects.KingStamp))
                        {
                            for (int i = 0; i < jackCardStamps.Count; i++)
                            {
                                // Stamps beyond the list's end are skipped when more face cards
                                // than stamps have been taken.
                                if (i <= Effects[CardEffects.KingStamp].Count - 1)
                                {
                                    Effects[CardEffects.KingStamp][i].EnableExtraImage(0, false);
                                    Effects[CardEffects.KingStamp][i].EnableExtraImage(1, false);
                                }
                            }
                            for (int i = 0; i < queenCardStamps.Count; i++)
                            {
                                if (i <= Effects[CardEffects.KingStamp].Count - 1)
                                {
                                    Effects[CardEffects.KingStamp][i].EnableExtraImage(2, false);
                                    Effects[CardEffects.KingStamp][i].EnableExtraImage(3, false);
                                }
                            }
                            for (int i = 0; i < kingCardStamps.Count; i++)
                            {
                                if (i <= Effects[CardEffects.KingStamp].Count - 1)
                                {
                                    Effects[CardEffects.KingStamp][i].EnableExtraImage(4, false);
                                    Effects[CardEffects.KingStamp][i].EnableExtraImage(5, false);
                                }
                            }
                        }
                    }

                    // A full set removes the first stamp's effect and one of each face value,
                    // leaving any extra face cards for the next set.
                    if (CardValuesCollected.Contains(CardValues.Jack) && CardValuesCollected.Contains(CardValues.Queen) && CardValuesCollected.Contains(CardValues.King))
                    {
                        if (Effects.ContainsKey(CardEffects.KingStamp))
                        {
                            if (Effects[CardEffects.KingStamp].Count > 0)
                            {
                                Effects[CardEffects.KingStamp][0].CardOwner.RemoveEffect(null, true);
                                // The list is checked again after RemoveEffect so that an emptied
                                // key is dropped.
                                if (Effects[CardEffects.KingStamp].Count == 0)
                                {
                                    Effects.Remove(CardEffects.KingStamp);
                                }
                                CardValuesCollected.Remove(CardValues.Jack);
                                CardValuesCollected.Remove(CardValues.Queen);
                                CardValuesCollected.Remove(CardValues.King);
                            }
                        }
                    }
                    
                    // Each red card counts every RedStamp down by one. Stamps that reach 0 are
                    // gathered first and removed in a second loop, after iteration over the live
                    // list is done.
                    if (card.Suit == CardSuits.Hearts || card.Suit == CardSuits.Diamonds)
                    {
                        if (Effects.ContainsKey(CardEffects.RedStamp))
                        {
                            List<GameplayCardEffect> gameplayCardEffects = new List<GameplayCardEffect>();
                            for (int i = 0; i < Effects[CardEffects.RedStamp].Count; i++)
                            {
                                Effects[CardEffects.RedStamp][i].DecreaseParameter();
                                if (Effects[CardEffects.RedStamp][i].CurrentEffectParameter == 0)
                                {
                                    gameplayCardEffects.Add(Effects[CardEffects.RedStamp][i]);
                                }
                            }
                            for (int i = 0; i < gameplayCardEffects.Count; i++)
                            {
                                gameplayCardEffects[i].CardOwner.RemoveEffect(null, true);
                            }
                            if (Effects[CardEffects.RedStamp].Count == 0)
                            {
                                Effects.Remove(CardEffects.RedStamp);
                            }
                        }
                    }

                    // Black cards count down BlackStamp effects the same way.
                    if (card.Suit == CardSuits.Spades || card.Suit == CardSuits.Clubs)
                    {
                        if (Effects.ContainsKey(CardEffects.BlackStamp))
                        {
                            List<GameplayCardEffect> gameplayCardEffects = new List<GameplayCardEffect>();
                            for (int i = 0; i < Effects[CardEffects.BlackStamp].Count; i++)
                            {
                                Effects[CardEffects.BlackStamp][i].DecreaseParameter();
                                if (Effects[CardEffects.BlackStamp][i].CurrentEffectParameter == 0)
                                {
                                    gameplayCardEffects.Add(Effects[CardEffects.BlackStamp][i]);
                                }
                            }
                            for (int i = 0; i < gameplayCardEffects.Count; i++)
                            {
                                gameplayCardEffects[i].CardOwner.RemoveEffect(null, true);
                            }
                            if (Effects[CardEffects.BlackStamp].Count == 0)
                            {
                                Effects.Remove(CardEffects.BlackStamp);
                            }
                        }
                    }

                    // KingChain effects whose parameter the chain has reached are removed, e.g.
                    // parameter 8 with CardChainValue 8.
                    if (Effects.ContainsKey(CardEffects.KingChain))
                    {
                        List<GameplayCardEffect> gameplayCardEffects = new List<GameplayCardEffect>();
                        for (int i = 0; i < Effects[CardEffects.KingChain].Count; i++)
                        {
                            if (CardChainValue >= Effects[CardEffects.KingChain][i].EffectParameter)
                            {
                                gameplayCardEffects.Add(Effects[CardEffects.KingChain][i]);
                            }
                        }
                        for (int i = 0; i < gameplayCardEffects.Count; i++)
                        {
                            gameplayCardEffects[i].CardOwner.RemoveEffect(null, true);
                        }
                        if (Effects[CardEffects.KingChain].Count == 0)
                        {
                            Effects.Remove(CardEffects.KingChain);
                        }
                    }

                    // With AddingCard effects present, the taken card is unlinked from the cards
                    // beneath it and those are checked again; every AddingCard effect counts down
                    // one.
                    if (Effects.ContainsKey(CardEffects.AddingCard))
                    {
                        for (int i = 0; i < card.BottomLyingCards.Count; i++)
                        {
                            card.BottomLyingCards[i].TopLyingCards.Remove(card);
                            card.BottomLyingCards[i].Check(true);
                        }
                        for (int i = 0; i < Effects[CardEffects.AddingCard].Count; i++)
                        {
                            Effects[CardEffects.AddingCard][i].DecreaseParameter();
                        }
                        if (Effects[CardEffects.AddingCard].Count == 0)
                        {
                            Effects.Remove(CardEffects.AddingCard);
                        }
                    }

                    // RemovingCard effects count down once per field card taken.
                    if (Effects.ContainsKey(CardEffects.RemovingCard))
                    {
                        for (int i = 0; i < Effects[CardEffects.RemovingCard].Count; i++)
                        {
                            Effects[CardEffects.RemovingCard][i].DecreaseParameter();
                        }
                        if (Effects[CardEffects.RemovingCard].Count == 0)
                        {
                            Effects.Remove(CardEffects.RemovingCard);
                        }
                    }

                    // Skill cooldowns drop one step per field card taken.
                    StopCoroutine("DecreaseSkillsCooldownTimes");
                    StartCoroutine(DecreaseSkillsCooldownTimes());
                }
                else
                {
                    // A card drawn from the deck ends the combo and the chain; the combo setter
                    // handles the end-of-combo UI and stats.
                    BufferComboCollected = ComboCollected;
                    ComboCollected = 0;
                    CardChainValue = 0;
                }

                // The taken card becomes the match target for CanBeCollected.
                CurrentCardSuit = card.Suit;
                CurrentCardValue = card.Value;

                card.IsPlayable = false;
                // Root rotation is cleared so the card lies straight on the pile.
                card.transform.localEulerAngles = Vector3.zero;
                // A card played from the reserve leaves the reserve and the profile, and the
                // remaining reserve cards close the gap.
                if (card.IsWildCard && CardsInWildDeck.Contains(card))
                {
                    CardsInWildDeck.Remove(card);
                    ProfilesController.Instance.CurrentProfile.RemoveWildCardFromCollectedWildCards(new GameplayCardState(card));
                    ReycastWildCardsPosition();
                }

                // Field now empty: the completion check is tied to the end of the card's flight,
                // or of the resource's flight when there is one, so the end sequence starts after
                // the last animation.
                if (CardsOnThePlayingField.Count <= 0)
                {
                    if (card.CurrencyMovingObject != null)
                    {
                        if (card.IsInDeck)
                        {
                            // Destination is the collected pile at -0.2 in z per card already
                            // there, e.g. z -2.0 with ten collected.
                            Vector3 tempMoveVector = CollectedCardPosition + new Vector3(0f, 0f, -0.2f * CardsInCollection.Count);
                            card.MoveForTime(tempMoveVector, Constants.CardMoveTime, true);
                            // Enable turns a deck card face up as it moves.
                            card.Enable();
                            card.IsInDeck = false;
                        }
                        else
                        {
                            Vector3 tempMoveVector = CollectedCardPosition + new Vector3(0f, 0f, -0.2f * CardsInCollection.Count);
                            // A field card hops up 75 and left 25 over half the move time, then
                            // flies to the pile while the Rotate animation plays.
                            card.MoveForTime(card.transform.localPosition + Vector3.up * 75 + Vector3.left * 25 + Vector3.back, Constants.CardMoveTime / 2, true, () =>
                            {
                                card.MoveForTime(tempMoveVector, Constants.CardMoveTime, true);
                            });
                            card.PlayAnimation("Rotate");
                        }
                        // The resource sprite is drawn above the cards and flies to its panel; its
                        // amount is added on arrival.
                        card.CurrencyMovingObject.MainSpriteRenderer.sortingOrder = 4;
                        card.CurrencyMovingObject.MoveTo(card.CurrencyMovingObject.BufferFinishPosition, 1f, Vector3.one, Vector2.one * 40f, () =>
                        {
                            AddCurrency(card.CurrencyMovingObject.CurrentCurrency);
                            InvokeGameplayEvent("Resource Collected");
                            // Completion is checked from the resource's arrival, since the card's
                            // own move carries no callback in this branch.
                            CheckLevelToComplete();
                        });
                        if (card.CurrentGameplayItem != null)
                        {
                            // An item on this card is asked for pickup.
                            card.CurrentGameplayItem.RequestForReceipt();
                        }
                    }
                    else
                    {
                        if (card.IsInDeck)
                        {
                            Vector3 tempMoveVector = CollectedCardPosition + new Vector3(0f, 0f, -0.2f * CardsInCollection.Count);
                            card.MoveForTime(tempMoveVector, Constants.CardMoveTime, true, () =>
                            {
                                CheckLevelToComplete();
                            });
                            card.Enable();
                            card.IsInDeck = false;
                        }
                        else
                        {
                            Vector3 tempMoveVector = CollectedCardPosition + new Vector3(0f, 0f, -0.2f * CardsInCollection.Count);
                            card.MoveForTime(card.transform.localPosition + Vector3.up * 75 + Vector3.left * 25 + Vector3.back, Constants.CardMoveTime / 2, true, () =>
                            {
                                card.MoveForTime(tempMoveVector, Constants.CardMoveTime, true, () =>
                                {
                                    CheckLevelToComplete();
                                });
                            });
                            card.PlayAnimation("Rotate");
                        }
                        if (card.CurrentGameplayItem != null)
                        {
                            card.CurrentGameplayItem.RequestForReceipt();
                        }
                    }
                }
                else
                {
                    // Field not empty: the card moves, any resource or item is released, and the
                    // buttons are refreshed at once.
                    if (card.IsInDeck)
                    {
                        Vector3 tempMoveVector = CollectedCardPosition + new Vector3(0f, 0f, -0.2f * CardsInCollection.Count);
                        card.MoveForTime(tempMoveVector, Constants.CardMoveTime, true);
                        card.Enable();
                        card.IsInDeck = false;
                    }
                    else
                    {
                        Vector3 tempMoveVector = CollectedCardPosition + new Vector3(0f, 0f, -0.2f * CardsInCollection.Count);
                        card.MoveForTime(card.transform.localPosition + Vector3.up * 75 + Vector3.left * 25 + Vector3.back, Constants.CardMoveTime / 2, true, () =>
                        {
                            card.MoveForTime(tempMoveVector, Constants.CardMoveTime, true);
                        });
                        card.PlayAnimation("Rotate");
                    }
                    if (card.CurrencyMovingObject != null)
                    {
                        card.CurrencyMovingObject.MainSpriteRenderer.sortingOrder = 4;
                        card.CurrencyMovingObject.MoveTo(card.CurrencyMovingObject.BufferFinishPosition, 1f, Vector3.one, Vector2.one * 40f, () =>
                        {
                            AddCurrency(card.CurrencyMovingObject.CurrentCurrency);
                            InvokeGameplayEvent("Resource Collected");
                            CheckLevelToComplete();
                        });
                    }
                    if (card.CurrentGameplayItem != null)
                    {
                        card.CurrentGameplayItem.RequestForReceipt();
                    }
                    // The check runs before the animations end; with cards left on the field it
                    // only updates the buttons.
                    CheckLevelToComplete();
                    InvokeGameplayEvent("Card Collected");
                } 
            }
            else
            {
                // A wild card drawn from the deck while the reserve has room is collected like a
                // deck draw: the combo resets, the chain is left as it is and the card does not
                // join the reserve.
                if (card.IsInDeck)
                {
                    CardsInCollection.Add(card);

                    if (CardsInDeck.Contains(card))
                    {
                        CardsInDeck.Remove(card);
                    }

                    
                    BufferComboCollected = ComboCollected;
                    ComboCollected = 0;
                    CurrentCardSuit = card.Suit;
                    CurrentCardValue = card.Value;
                    card.IsPlayable = false;
                    card.IsInDeck = false;
                    // The same empty-field and non-empty cases as for ordinary cards follow,
                    // without the field-card hop.
                    if (CardsOnThePlayingField.Count <= 0)
                    {
                        if (card.CurrencyMovingObject != null)
                        {
                            Vector3 tempMoveVector = CollectedCardPosition + new Vector3(0f, 0f, -0.2f * CardsInCollection.Count);
                            card.MoveForTime(tempMoveVector, Constants.CardMoveTime, true);
                            card.Enable();
                            card.IsInDeck = false;
                            card.CurrencyMovingObject.MainSpriteRenderer.sortingOrder = 4;
                            card.CurrencyMovingObject.MoveTo(card.CurrencyMovingObject.BufferFinishPosition, 1f, Vector3.one, Vector2.one * 40f, () =>
                            {
                                AddCurrency(card.CurrencyMovingObject.CurrentCurrency);
                                InvokeGameplayEvent("Resource Collected");
                                CheckLevelToComplete();
                            });
                            if (card.CurrentGameplayItem != null)
                            {
                                card.CurrentGameplayItem.RequestForReceipt();
                            }
                        }
                        else
                        {
                            Vector3 tempMoveVector = CollectedCardPosition + new Vector3(0f, 0f, -0.2f * CardsInCollection.Count);
                            card.MoveForTime(tempMoveVector, Constants.CardMoveTime, true, () =>
                            {
                                CheckLevelToComplete();
                            });
                            card.Enable();
                            card.IsInDeck = false;
                            if (card.CurrentGameplayItem != null)
                            {
                                card.CurrentGameplayItem.RequestForReceipt();
                            }
                        }
                    }
                    else
                    {
                        Vector3 tempMoveVector = CollectedCardPosition + new Vector3(0f, 0f, -0.2f * CardsInCollection.Count);
                        card.MoveForTime(tempMoveVector, Constants.CardMoveTime, true);
                        card.Enable();
                        card.IsInDeck = false;
                        if (card.CurrencyMovingObject != null)
                        {
                            card.CurrencyMovingObject.MainSpriteRenderer.sortingOrder = 4;
                            card.CurrencyMovingObject.MoveTo(card.CurrencyMovingObject.BufferFinishPosition, 1f, Vector3.one, Vector2.one * 40f, () =>
                            {
                                AddCurrency(card.CurrencyMovingObject.CurrentCurrency);
                                InvokeGameplayEvent("Resource Collected");
                                CheckLevelToComplete();
                            });
                        }
                        if (card.CurrentGameplayItem != null)
                        {
                            card.CurrentGameplayItem.RequestForReceipt();
                        }
                        CheckLevelToComplete();
                        InvokeGameplayEvent("Card Collected");
                    }
                }
                else
                {
                    // A wild card from the field while the reserve has room: a snapshot is taken
                    // first, then the card moves to the end of the reserve, stays playable and is
                    // saved to the profile.
                    AddCardsStateToBuffer();
                    CardsInWildDeck.Add(card);
                    if (CardsInDeck.Contains(card))
                    {
                        CardsInDeck.Remove(card);
                    }
                    else if (CardsOnThePlayingField.Contains(card))
                    {
                        CardsOnThePlayingField.Remove(card);
                    }

                    // Layer and slot are the new last index in the reserve.
                    card.Layer = CardsInWildDeck.Count - 1;
                    card.IsPlayable = true;
                    card.IsInDeck = false;
                    card.transform.localEulerAngles = Vector3.zero;
                    // Z uses the new reserve count, one step further back than the slot index.
                    card.MoveForTime(CollectedWildCardPosition + new Vector3(25 * (CardsInWildDeck.Count - 1), 0, -0.2f * CardsInWildDeck.Count), Constants.CardMoveTime, true, () =>
                    {
                        // The lock under debuff 10 is applied only after the card arrives.
                        if (Debuffs.Contains(10))
                        {
                            card.Lock(true);
                        }
                    });
                    card.Enable();
                    ProfilesController.Instance.CurrentProfile.AddWildCardToCollectedWildCards(new GameplayCardState(card));
                    // Counts this level's wild pickup, which LoadLevel subtracts when deciding how
                    // many field wild cards stay wild next time.
                    ProfilesController.Instance.CurrentProfile.IncreaseCollectedWildCardsInLevelsCount(ProfilesController.Instance.CurrentProfile.CurrentWorld, ProfilesController.Instance.CurrentProfile.CurrentLevel);

                    if (card.CurrencyMovingObject != null)
                    {
                        card.CurrencyMovingObject.MainSpriteRenderer.sortingOrder = 4;
                        card.CurrencyMovingObject.MoveTo(card.CurrencyMovingObject.BufferFinishPosition, 1f, Vector3.one, Vector2.one * 40f, () =>
                        {
                            AddCurrency(card.CurrencyMovingObject.CurrentCurrency);
                            InvokeGameplayEvent("Resource Collected");
                            CheckLevelToComplete();
                        });
                    }
                    if (card.CurrentGameplayItem != null)
                    {
                        card.CurrentGameplayItem.RequestForReceipt();
                    }
                    CheckLevelToComplete();
                    InvokeGameplayEvent("Wild Card Collected");
                }
            }

            // After any take, highlights are refreshed under buff 5 and the buy button is
            // repositioned.
            HighlightAvailableSteps();
            ResetBuyWildCardButton();
        }

        /// <summary>
        /// Draws the top deck card, the last element, into the collected pile; with an empty deck
        /// nothing happens. Unless the current value is Joker, it first calls Drag on every active,
        /// collectable, non-wild field card that has no Block, stamp or KingChain effect.
        /// </summary>
        public void AddLastCardInDeckToCollection()
        {
            if (CardsInDeck.Count > 0)
            {
                // Joker as current value is the empty-pile state that RemoveLastCardInCollection
                // sets, and the Drag pass is skipped then.
                if (CurrentCardValue != CardValues.Joker)
                {
                    List<GameplayCard> tempCardsOnThePlayingField = new List<GameplayCard>();
                    for (int i = 0; i < CardsOnThePlayingField.Count; i++)
                    {
                        if (CanBeCollected(CardsOnThePlayingField[i]) && CardsOnThePlayingField[i].IsActive && !CardsOnThePlayingField[i].IsWildCard)
                        {
                            if (CardsOnThePlayingField[i].Effect != null)
                            {
                                if (CardsOnThePlayingField[i].Effect.Effect != CardEffects.Block && CardsOnThePlayingField[i].Effect.Effect != CardEffects.KingStamp && CardsOnThePlayingField[i].Effect.Effect != CardEffects.RedStamp && CardsOnThePlayingField[i].Effect.Effect != CardEffects.BlackStamp && CardsOnThePlayingField[i].Effect.Effect != CardEffects.KingChain)
                                {
                                    tempCardsOnThePlayingField.Add(CardsOnThePlayingField[i]);
                                }
                            }
                            else
                            {
                                tempCardsOnThePlayingField.Add(CardsOnThePlayingField[i]);
                            }
                        }
                    }
                    for (int i = 0; i < tempCardsOnThePlayingField.Count; i++)
                    {
                        tempCardsOnThePlayingField[i].Drag();
                    }
                }
                // The top card always goes through AddCardToCollection, which treats it as a deck
                // draw.
                AddCardToCollection(CardsInDeck[CardsInDeck.Count - 1]);
            }
            
        }

        /// <summary>
        /// Random start spot for dealing: x from 750 to 999 on either side, y from -100 to 149; the
        /// int overload of Random.Range excludes the upper bound.
        /// </summary>
        public Vector3 GetRandomCardPosition()
        {
            int x = Random.Range(750, 1000) * (Random.Range(0, 2) > 0 ? 1 : -1);
            int y = Random.Range(-100, 150);
            return new Vector3(x, y, 0);
        }

        /// <summary>
        /// Counts how many of the current world's objectives the world data meets, one branch per
        /// objective type, and shows ObjectivePointObject when the count rose since the last check.
        /// </summary>
        public void CheckWorldObjectives()
        {
            WorldData worldData = ProfilesController.Instance.CurrentProfile.GetWorldData(ProfilesController.Instance.CurrentProfile.CurrentWorld);
            WorldObjective currentWorldObjective = Game.Instance.GetWorldObjective(ProfilesController.Instance.CurrentProfile.CurrentWorld);
            int achievedCount = 0;
            for (int i = 0; i < currentWorldObjective.Objectives.Count; i++)
            {
                if (currentWorldObjective.Objectives[i].Type == ObjectiveTypes.CollectStars)
                {
                    if (currentWorldObjective.Objectives[i].Achieved(worldData.StarsCollectedCount))
                    {
                        achievedCount++;
                    }
                }
                else if (currentWorldObjective.Objectives[i].Type == ObjectiveTypes.CollectCoins)
                {
                    if (currentWorldObjective.Objectives[i].Achieved(worldData.CoinsCollectedCount))
                    {
                        achievedCount++;
                    }
                }
                else if (currentWorldObjective.Objectives[i].Type == ObjectiveTypes.FindItems)
                {
                    if (currentWorldObjective.Objectives[i].Achieved(worldData.ItemsFoundCount))
                    {
                        achievedCount++;
                    }
                }
                else if (currentWorldObjective.Objectives[i].Type == ObjectiveTypes.MakeCombo)
                {
                    if (currentWorldObjective.Objectives[i].Achieved(worldData.DoneComboCount))
                    {
                        achievedCount++;
                    }
                }
                else if (currentWorldObjective.Objectives[i].Type == ObjectiveTypes.MakeComboOf)
                {
                    // MakeComboOf counts every finished combo at least ExtraParameter long: with
                    // {5: 2, 7: 1, 9: 3} and ExtraParameter 7 the total is 4.
                    List<int> comboSizes = new List<int>(worldData.DoneComboOfCount.Keys);
                    int newParameter = 0;
                    for (int j = 0; j < comboSizes.Count; j++)
                    {
                        if (comboSizes[j] >= currentWorldObjective.Objectives[i].ExtraParameter)
                        {
                            newParameter += worldData.DoneComboOfCount[comboSizes[j]];
                        }
                    }
                    if (currentWorldObjective.Objectives[i].Achieved(newParameter, currentWorldObjective.Objectives[i].ExtraParameter))
                    {
                        achievedCount++;
                    }
                }
                else if (currentWorldObjective.Objectives[i].Type == ObjectiveTypes.UseSkills)
                {
                    if (currentWorldObjective.Objectives[i].Achieved(worldData.SkillsUsedCount))
                    {
                        achievedCount++;
                    }
                }
            }
            // A stored -1 skips the marker for this check; the new count is stored either way.
            if (ObjectiveAchievedCount != -1 && ObjectiveAchievedCount < achievedCount)
            {
                ObjectiveAchievedCount = achievedCount;
                ObjectivePointObject.SetActive(true);
            }
            else
            {
                ObjectiveAchievedCount = achievedCount;
            }
        }

        /// <summary>
        /// An empty field starts the end sequence. With cards left and an empty deck, the complete
        /// button appears only when no move remains, and the finish-combo button is hidden then.
        /// With cards in the deck, the complete button is hidden and the finish-combo button shows
        /// during a combo. An empty deck with moves left changes nothing.
        /// </summary>
        public void CheckLevelToComplete()
        {
            if (CardsOnThePlayingField.Count <= 0)
            {
                StartCoroutine(ConvertCardsInDeckToCurrency());
            }
            else
            {
                if (CardsInDeck.Count <= 0)
                {
                    if (!HasStep())
                    {
                        CompleteLevelButtonObject.SetActive(true);
                        if (FinishComboButtonObject.activeInHierarchy)
                        {
                            FinishComboButtonObject.SetActive(false);
                        }
                    }
                }
                else
                {
                    CompleteLevelButtonObject.SetActive(false);
                    if (ComboCollected >= MinimalComboSize)
                    {
                        FinishComboButtonObject.SetActive(true);
                    }
                }
            }
        }

        /// <summary>
        /// True if any active field card can be played on the current card; playability and effects
        /// are not checked.
        /// </summary>
        public bool HasStep()
        {
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if (CanBeCollected(CardsOnThePlayingField[i]) && CardsOnThePlayingField[i].IsActive)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only with buff 5: marks field cards that are collectable, active and playable, and
        /// clears the mark on all others.
        /// </summary>
        public void HighlightAvailableSteps()
        {
            if (Buffs.Contains(5))
            {
                for (int i = 0; i < CardsOnThePlayingField.Count; i++)
                {
                    if (CanBeCollected(CardsOnThePlayingField[i]) && CardsOnThePlayingField[i].IsActive && CardsOnThePlayingField[i].IsPlayable)
                    {
                        CardsOnThePlayingField[i].IsHighlighting = true;
                    }
                    else
                    {
                        CardsOnThePlayingField[i].IsHighlighting = false;
                    }
                }
            }
        }

        /// <summary>
        /// A card can go on the current one when its value is one above or below it (a Queen takes
        /// a Jack or a King), when Ace and King meet across the ends, when the card is wild, or
        /// when the current value is Joker. Callers check that the card is active and playable.
        /// </summary>
        public bool CanBeCollected(GameplayCard card)
        {
            if ((CurrentCardValue + 1 == card.Value) || (CurrentCardValue - 1 == card.Value))
            {
                return true;
            }
            else
            {
                if ((CurrentCardValue == CardValues.Ace && card.Value == CardValues.King) || (CurrentCardValue == CardValues.King && card.Value == CardValues.Ace))
                {
                    return true;
                }
                if (card.IsWildCard)
                {
                    return true;
                }
                if (CurrentCardValue == CardValues.Joker)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Needs a Block key in Effects. The loop always reads index 0, so it ends only if
        /// RemoveEffect takes each effect out of the Block list.
        /// </summary>
        public void UnlockAllBlockedCards()
        {
            while (Effects[CardEffects.Block].Count > 0)
            {
                Effects[CardEffects.Block][0].CardOwner.RemoveEffect(null, true);
            }
            Effects.Remove(CardEffects.Block);
        }

        /// <summary>
        /// Coroutine that plays the disappear animation on the top collected card and drops it from
        /// the pile at once, then after 1.5 s makes the new top the current card. With the pile
        /// emptied, the current card resets to Joker, which matches anything, and a deck card is
        /// drawn. The card stays in Cards.
        /// </summary>
        public IEnumerator RemoveLastCardInCollection()
        {
            CardsInCollection[CardsInCollection.Count - 1].PlayAnimation("Effective Disappearance Active");
            CardsInCollection.RemoveAt(CardsInCollection.Count - 1);
            yield return new WaitForSeconds(1.50f);
            if (CardsInCollection.Count > 0)
            {
                CurrentCardSuit = CardsInCollection[CardsInCollection.Count - 1].Suit;
                CurrentCardValue = CardsInCollection[CardsInCollection.Count - 1].Value;
            }
            else
            {
                CurrentCardSuit = CardSuits.Diamonds;
                CurrentCardValue = CardValues.Joker;
                AddLastCardInDeckToCollection();
            }

            HighlightAvailableSteps();
            CheckLevelToComplete();
        }

        /// <summary>
        /// Re-lays the reserve from slot 0, 25 units apart and -0.2 in z per slot, with layer equal
        /// to the slot.
        /// </summary>
        public void ReycastWildCardsPosition()
        {
            for (int i = 0; i < CardsInWildDeck.Count; i++)
            {
                CardsInWildDeck[i].transform.localPosition = CollectedWildCardPosition + new Vector3(25 * i, 0, -0.2f * i);
                CardsInWildDeck[i].Layer = i;
            }
        }

        /// <summary>
        /// Binds each clothed item that has an active skill and whose id is still in Buffs to the
        /// next Skills slot, with an action chosen by id; ids without a case get a null action.
        /// Then every slot, used or not, gets Display.
        /// </summary>
        public void InitializeSkills()
        {
            int currentSkillCount = 0;
            for (int i = 0; i < ProfilesController.Instance.CurrentProfile.ClothedItemsIds.Count; i++)
            {
                SkillData currentSkillData = Game.Instance.GetSkillData(ProfilesController.Instance.CurrentProfile.ClothedItemsIds[i]);
                // Ids removed from Buffs by the buff 8 and debuff 8 rolls give no skill.
                if (currentSkillData.IsActiveSkill && Buffs.Contains(currentSkillData.Id))
                {
                    UnityEngine.Events.UnityAction skillAction = null;
                    // Skill 1 re-rolls the top collected card, 7 reveals two hidden field cards,
                    // 18 reshuffles, 19 arms the destroy cursor and 20 removes two random field
                    // cards.
                    switch (currentSkillData.Id)
                    {
                        case 1:
                            skillAction = () =>
                            {
                                SetLastCardInCollectionToAvailableCard();
                            };
                            break;
                        case 7:
                            skillAction = () =>
                            {
                                DiscloseCards(2);
                            };
                            break;
                        case 18:
                            skillAction = () =>
                            {
                                ShuffleAllCards();
                            };
                            break;
                        case 19:
                            skillAction = () =>
                            {
                                EnableDestroyEffect();
                            };
                            break;
                        case 20:
                            skillAction = () =>
                            {
                                RemoveRandomCards(2);
                            };
                            break;
                    }
                    Skills[currentSkillCount].Initialize(currentSkillData, skillAction);
                    currentSkillCount++;
                }
            }
            for (int i = 0; i < Skills.Count; i++)
            {
                Skills[i].Display();
            }
        }

        /// <summary>
        /// Coroutine that plays Activate on every visible icon whose id is still in its Buffs or
        /// Debuffs list, 0.1 s apart. It then waits 1.5 s when buff 3 or debuff 11 is present and
        /// 0.5 s otherwise, runs the callback, unblocks input and fires "Skills Effects
        /// Initialized".
        /// </summary>
        public IEnumerator InitializeSkillsEffects(UnityEngine.Events.UnityAction callback)
        {
            for (int i = 0; i < SkillsEffectsIcons.Count; i++)
            {
                if (SkillsEffectsIcons[i].gameObject.activeInHierarchy)
                {
                    if (SkillsEffectsIcons[i].SkillEffectType == SkillEffectType.Buff && Buffs.Contains(SkillsEffectsIcons[i].SkillEffectId))
                    {
                        SkillsEffectsIcons[i].Animator.Play("Activate");
                        yield return new WaitForSeconds(0.1f);
                    }
                    else if (SkillsEffectsIcons[i].SkillEffectType == SkillEffectType.Debuff && Debuffs.Contains(SkillsEffectsIcons[i].SkillEffectId))
                    {
                        SkillsEffectsIcons[i].Animator.Play("Activate");
                        yield return new WaitForSeconds(0.1f);
                    }
                }
            }
            if (Buffs.Contains(3) || Debuffs.Contains(11))
            {
                yield return new WaitForSeconds(1.5f);
            }
            else
            {
                yield return new WaitForSeconds(0.5f);
            }
            // The callback from MoveCardsToStartPosition draws the first deck card here, before
            // input is unblocked.
            callback?.Invoke();
            UIBlockerObject.SetActive(false);
            InvokeGameplayEvent("Skills Effects Initialized");
        }

        /// <summary>
        /// Returns the one-off action an icon runs for a buff or debuff id. It returns null for ids
        /// whose rule is applied elsewhere through Buffs.Contains or Debuffs.Contains, and for ids
        /// outside 1 to 20.
        /// </summary>
        public UnityEngine.Events.UnityAction GetSkillsEffectAction(int skillId, SkillEffectType type)
        {
            switch (type)
            {
                case SkillEffectType.Buff:
                    switch (skillId)
                    {
                        case 1:
                            return null;
                        case 2:
                            return () => 
                            {
                                // Shows the card counter object.
                                CardCounterObject.SetActive(true);
                            };
                        case 3:
                            return () =>
                            {
                                // Adds two random cards on top of the deck.
                                CreateDeckCards(2);
                            };
                        case 4:
                            return null;
                        case 5:
                            return null;
                        case 6:
                            return () =>
                            {
                                // Lets the next restore keep the undo button enabled.
                                IsSecondRemoveActionAvailable = true;
                            };
                        case 7:
                            return null;
                        case 8:
                            return () =>
                            {
                                // When the buff 8 roll has cleared all debuffs, every debuff icon
                                // plays Disable.
                                if (Debuffs.Count == 0)
                                {
                                    for (int i = 0; i < SkillsEffectsIcons.Count; i++)
                                    {
                                        if (SkillsEffectsIcons[i].SkillEffectId != 0 && SkillsEffectsIcons[i].SkillEffectType == SkillEffectType.Debuff)
                                        {
                                            SkillsEffectsIcons[i].Animator.Play("Disable");
                                        }
                                    }
                                }
                            };
                        case 9:
                            return () =>
                            {
                                // Turns the bottom deck card, which is drawn last, into a wild
                                // Joker.
                                CardsInDeck[0].IsWildCard = true;
                                CardsInDeck[0].Value = CardValues.Joker;
                            };
                        case 10:
                            return () =>
                            {
                                // Removes one random non-wild field card.
                                RemoveRandomCards(1);
                            };
                        case 11:
                            return () =>
                            {
                                // Removes one Block, stamp or KingChain effect from a random field
                                // card.
                                DisableRandomBlockEffect();
                            };
                        case 12:
                            return null;
                        case 13:
                            return () =>
                            {
                                // Every wild card on the field becomes a Joker.
                                ChangeAllWildCardsToJokers();
                            };
                        case 14:
                            return null;
                        case 15:
                            return () =>
                            {
                                // Lowers the combo threshold by one for this level.
                                MinimalComboSize--;
                            };
                        case 16:
                            return null;
                        case 17:
                            return null;
                        case 18:
                            return null;
                        case 19:
                            return null;
                        case 20:
                            return null;
                    }

                    break;
                case SkillEffectType.Debuff:
                    switch (skillId)
                    {
                        case 1:
                            return null;
                        case 2:
                            return null;
                        case 3:
                            return null;
                        case 4:
                            return null;
                        case 5:
                            return null;
                        case 6:
                            return () =>
                            {
                                // Adds two random cards on top of random effect-free active field
                                // cards.
                                AddCardToThePlayingField(2);
                            };
                        case 7:
                            return null;
                        case 8:
                            return () => 
                            {
                                // When the debuff 8 roll has cleared all buffs, every buff icon
                                // plays Disable.
                                if (Buffs.Count == 0)
                                {
                                    for (int i = 0; i < SkillsEffectsIcons.Count; i++)
                                    {
                                        if (SkillsEffectsIcons[i].SkillEffectId != 0 && SkillsEffectsIcons[i].SkillEffectType == SkillEffectType.Buff)
                                        {
                                            SkillsEffectsIcons[i].Animator.Play("Disable");
                                        }
                                    }
                                }
                            };
                        case 9:
                            return () =>
                            {
                                // Hides the multiplier and shows the combo-bar lock;
                                // AddCardToCollection stops raising the combo while the lock is
                                // shown.
                                ComboMultiplierText.gameObject.SetActive(false);
                                ComboBarLockObject.SetActive(true);
                            };
                        case 10:
                            return null;
                        case 11:
                            return () =>
                            {
                                // Destroys the top deck card.
                                RemoveRandomCardsFromDeck(1);
                            };
                        case 12:
                            return null;
                        case 13:
                            return () =>
                            {
                                // Disables the undo button from the start.
                                RemoveLastActionButtonState.Disabled();
                            };
                        case 14:
                            return null;
                        case 15:
                            return null;
                        case 16:
                            return null;
                        case 17:
                            return null;
                        case 18:
                            return null;
                        case 19:
                            return null;
                        case 20:
                            return null;
                    }

                    break;
            }
            return null;
        }

        /// <summary>
        /// Lowers each skill's cooldown by one step, one skill per frame.
        /// </summary>
        public IEnumerator DecreaseSkillsCooldownTimes()
        {
            for (int i = 0; i < Skills.Count; i++)
            {
                Skills[i].DecreaseCooldownTime();
                yield return null;
            }
            yield return null;
        }

        /// <summary>
        /// Takes a snapshot, then sets the top collected card's value one step from the value of a
        /// random active field card and makes it the current card. Needs a non-empty pile and at
        /// least one active, playable, non-wild field card.
        /// </summary>
        public void SetLastCardInCollectionToAvailableCard()
        {
            AddCardsStateToBuffer();
            CardsInCollection[CardsInCollection.Count - 1].Value = GetRandomAvailableCardValue();
            CurrentCardSuit = CardsInCollection[CardsInCollection.Count - 1].Suit;
            CurrentCardValue = CardsInCollection[CardsInCollection.Count - 1].Value;
        }

        /// <summary>
        /// Same step for the top deck card, without a snapshot; the deal callback uses it under
        /// buff 14 before the first draw.
        /// </summary>
        public void SetLastCardInDeckToAvailableCard()
        {
            CardsInDeck[CardsInDeck.Count - 1].Value = GetRandomAvailableCardValue();
        }

        /// <summary>
        /// Sets the top deck card's value from an int; current suit and value are read again from
        /// the top of the collected pile, which this does not change.
        /// </summary>
        public void SetCardValueForLastCardInDeck(int value)
        {
            CardsInDeck[CardsInDeck.Count - 1].Value = (CardValues)value;
            CurrentCardSuit = CardsInCollection[CardsInCollection.Count - 1].Suit;
            CurrentCardValue = CardsInCollection[CardsInCollection.Count - 1].Value;
        }

        /// <summary>
        /// Arms the destroy cursor; DestroyCard disarms it after a card is destroyed.
        /// </summary>
        public void EnableDestroyEffect()
        {
            DestroyEffectAvailable = true;
        }

        /// <summary>
        /// Disarms the destroy cursor; with resetSkill the first skill with id 19 gets its cooldown
        /// reset.
        /// </summary>
        public void DisableDestroyEffect(bool resetSkill)
        {
            DestroyEffectAvailable = false;

            if (resetSkill)
            {
                for (int i = 0; i < Skills.Count; i++)
                {
                    if (Skills[i].SkillData.Id == 19)
                    {
                        Skills[i].ResetCooldownTime();
                        return;
                    }
                    
                }
            }
        }

        /// <summary>
        /// Removes a card from play without collecting it. The card leaves Cards and the field or
        /// deck, stamp, chain and counter effects advance as for a take, and the card drops 700
        /// units after 0.5 s over 1 s before its object is destroyed and completion is checked.
        /// There is no combo, chain or coin gain.
        /// </summary>
        public void DestroyCard(GameplayCard card)
        {
            Cards.Remove(card);

            if (CardsOnThePlayingField.Contains(card))
            {
                CardsOnThePlayingField.Remove(card);
            }
            else if (CardsInDeck.Contains(card))
            {
                CardsInDeck.Remove(card);
            }

            // Face cards feed KingStamp progress the same way as in AddCardToCollection.
            if (card.Value == CardValues.Jack || card.Value == CardValues.Queen || card.Value == CardValues.King)
            {
                CardValuesCollected.Add(card.Value);
                List<CardValues> jackCardStamps = new List<CardValues>();
                List<CardValues> queenCardStamps = new List<CardValues>();
                List<CardValues> kingCardStamps = new List<CardValues>();
                for ( int i = 0; i < CardValuesCollected.Count; i++) 
                {
                    switch (CardValuesCollected[i])
                    {
                        case CardValues.Jack:
                            jackCardStamps.Add(CardValuesCollected[i]);
                            break;
                        case CardValues.Queen:
                            queenCardStamps.Add(CardValuesCollected[i]);
                            break;
                        case CardValues.King:
                            kingCardStamps.Add(CardValuesCollected[i]);
                            break;
                    }
                }

                if (Effects.ContainsKey(CardEffects.KingStamp))
                {
                    for (int i = 0; i < jackCardStamps.Count; i++)
                    {
                        if (i <= Effects[CardEffects.KingStamp].Count - 1)
                        {
                            Effects[CardEffects.KingStamp][i].EnableExtraImage(0, false);
                            Effects[CardEffects.KingStamp][i].EnableExtraImage(1, false);
                        }
                    }
                    for (int i = 0; i < queenCardStamps.Count; i++)
                    {
                        if (i <= Effects[CardEffects.KingStamp].Count - 1)
                        {
                            Effects[CardEffects.KingStamp][i].EnableExtraImage(2, false);
                            Effects[CardEffects.KingStamp][i].EnableExtraImage(3, false);
                        }
                    }
                    for (int i = 0; i < kingCardStamps.Count; i++)
                    {
                        if (i <= Effects[CardEffects.KingStamp].Count - 1)
                        {
                            Effects[CardEffects.KingStamp][i].EnableExtraImage(4, false);
                            Effects[CardEffects.KingStamp][i].EnableExtraImage(5, false);
                        }
                    }
                }
            }

            if (CardValuesCollected.Contains(CardValues.Jack) && CardValuesCollected.Contains(CardValues.Queen) && CardValuesCollected.Contains(CardValues.King))
            {
                if (Effects.ContainsKey(CardEffects.KingStamp))
                {
                    if (Effects[CardEffects.KingStamp].Count > 0)
                    {
                        Effects[CardEffects.KingStamp][0].CardOwner.RemoveEffect(null, true);
                        if (Effects[CardEffects.KingStamp].Count == 0)
                        {
                            Effects.Remove(CardEffects.KingStamp);
                        }
                        // A full face set clears the whole list here, whereas a take removes one
                        // of each.
                        CardValuesCollected.Clear();
                    }
                }
            }

            if (card.Suit == CardSuits.Hearts || card.Suit == CardSuits.Diamonds)
            {
                if (Effects.ContainsKey(CardEffects.RedStamp))
                {
                    List<GameplayCardEffect> gameplayCardEffects = new List<GameplayCardEffect>();
                    for (int i = 0; i < Effects[CardEffects.RedStamp].Count; i++)
                    {
                        Effects[CardEffects.RedStamp][i].DecreaseParameter();
                        if (Effects[CardEffects.RedStamp][i].CurrentEffectParameter == 0)
                        {
                            gameplayCardEffects.Add(Effects[CardEffects.RedStamp][i]);
                        }
                    }
                    for (int i = 0; i < gameplayCardEffects.Count; i++)
                    {
                        gameplayCardEffects[i].CardOwner.RemoveEffect(null, true);
                    }
                    if (Effects[CardEffects.RedStamp].Count == 0)
                    {
                        Effects.Remove(CardEffects.RedStamp);
                    }
                }
            }

            if (card.Suit == CardSuits.Spades || card.Suit == CardSuits.Clubs)
            {
                if (Effects.ContainsKey(CardEffects.BlackStamp))
                {
                    List<GameplayCardEffect> gameplayCardEffects = new List<GameplayCardEffect>();
                    for (int i = 0; i < Effects[CardEffects.BlackStamp].Count; i++)
                    {
                        Effects[CardEffects.BlackStamp][i].DecreaseParameter();
                        if (Effects[CardEffects.BlackStamp][i].CurrentEffectParameter == 0)
                        {
                            gameplayCardEffects.Add(Effects[CardEffects.BlackStamp][i]);
                        }
                    }
                    for (int i = 0; i < gameplayCardEffects.Count; i++)
                    {
                        gameplayCardEffects[i].CardOwner.RemoveEffect(null, true);
                    }
                    if (Effects[CardEffects.BlackStamp].Count == 0)
                    {
                        Effects.Remove(CardEffects.BlackStamp);
                    }
                }
            }

            if (Effects.ContainsKey(CardEffects.KingChain))
            {
                List<GameplayCardEffect> gameplayCardEffects = new List<GameplayCardEffect>();
                for (int i = 0; i < Effects[CardEffects.KingChain].Count; i++)
                {
                    // KingChain is compared with ComboCollected here, not with CardChainValue.
                    if (ComboCollected >= Effects[CardEffects.KingChain][i].EffectParameter)
                    {
                        gameplayCardEffects.Add(Effects[CardEffects.KingChain][i]);
                    }
                }
                for (int i = 0; i < gameplayCardEffects.Count; i++)
                {
                    gameplayCardEffects[i].CardOwner.RemoveEffect(null, true);
                }
                if (Effects[CardEffects.KingChain].Count == 0)
                {
                    Effects.Remove(CardEffects.KingChain);
                }
            }

            // AddingCard unlinks and counts down as for a take.
            if (Effects.ContainsKey(CardEffects.AddingCard))
            {
                for (int i = 0; i < card.BottomLyingCards.Count; i++)
                {
                    card.BottomLyingCards[i].TopLyingCards.Remove(card);
                    card.BottomLyingCards[i].Check(true);
                }
                for (int i = 0; i < Effects[CardEffects.AddingCard].Count; i++)
                {
                    Effects[CardEffects.AddingCard][i].DecreaseParameter();
                }
                if (Effects[CardEffects.AddingCard].Count == 0)
                {
                    Effects.Remove(CardEffects.AddingCard);
                }
            }

            if (Effects.ContainsKey(CardEffects.RemovingCard))
            {
                for (int i = 0; i < Effects[CardEffects.RemovingCard].Count; i++)
                {
                    Effects[CardEffects.RemovingCard][i].DecreaseParameter();
                }
                if (Effects[CardEffects.RemovingCard].Count == 0)
                {
                    Effects.Remove(CardEffects.RemovingCard);
                }
            }

            // Not playable while it falls.
            card.IsPlayable = false;
            card.MoveForTimeWithDelay(card.transform.localPosition + Vector3.down * 700f, 1f, 0.50f, true, () =>
            {
                Destroy(card.gameObject);
                CheckLevelToComplete();
            });
            card.PlayAnimation("Destroy");
            // A resource on the card still flies to its panel and is counted.
            if (card.CurrencyMovingObject != null)
            {
                card.CurrencyMovingObject.MainSpriteRenderer.sortingOrder = 4;
                card.CurrencyMovingObject.MoveTo(card.CurrencyMovingObject.BufferFinishPosition, 1f, Vector3.one, Vector2.one * 40f, () =>
                {
                    AddCurrency(card.CurrencyMovingObject.CurrentCurrency);
                    InvokeGameplayEvent("Resource Collected");
                    CheckLevelToComplete();
                });
            }
            // The cursor is disarmed without resetting the skill cooldown.
            DisableDestroyEffect(false);
            InvokeGameplayEvent("Destroy Card");
            // Hides the effects blocker if it is up.
            if (UIEffectsBlockerObject.activeInHierarchy)
            {
                UIEffectsBlockerObject.SetActive(false);
            }
        }

        /// <summary>
        /// Starts the shuffle coroutine.
        /// </summary>
        public void ShuffleAllCards()
        {
            StopCoroutine("ShuffleCards");
            StartCoroutine(ShuffleCards());
        }

        /// <summary>
        /// Takes a snapshot, blocks input and turns cards down, then shuffles the suit-value pairs
        /// of all non-wild field cards and all deck cards together. The pairs go back in order,
        /// field first then deck, before the same cards are turned up again and input is unblocked.
        /// Wild cards keep their values.
        /// </summary>
        public IEnumerator ShuffleCards()
        {
            List<GameplayCard> tempActiveCards = GetAllActiveCardsOnThePlayingField();
            List<CardSuits> tempAllCardSuits = new List<CardSuits>();
            List<CardValues> tempAllCardValues = new System.Collections.Generic.List<CardValues>();
            System.Random tempRandom = new System.Random();
            int currentArrayElementIndex = 0;

            AddCardsStateToBuffer();
            UIBlockerObject.SetActive(true);

            // Face-up non-wild cards are found from the inner object's Y rotation of 0 and added
            // to the cards to turn.
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if (CardsOnThePlayingField[i].MainElementsObject.transform.localEulerAngles.y == 0f && !CardsOnThePlayingField[i].IsWildCard)
                {
                    tempActiveCards.Add(CardsOnThePlayingField[i]);
                }
            }

            for (int i = 0; i < tempActiveCards.Count; i++)
            {
                tempActiveCards[i].Disable();
                yield return null;
            }

            // Suits and values are collected as parallel lists, so each pair stays together.
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if (!CardsOnThePlayingField[i].IsWildCard)
                {
                    tempAllCardSuits.Add(CardsOnThePlayingField[i].Suit);
                    tempAllCardValues.Add(CardsOnThePlayingField[i].Value);
                }
            }
            for (int i = 0; i < CardsInDeck.Count; i++)
            {
                tempAllCardSuits.Add(CardsInDeck[i].Suit);
                tempAllCardValues.Add(CardsInDeck[i].Value);
            }

            // Suit and value move to the same index, keeping pairs intact. With 2 or fewer entries
            // the first pair is moved to the end instead, which swaps 2 entries and leaves 1
            // unchanged; with none, index 0 throws.
            if (tempAllCardSuits.Count > 2)
            {
                for (int i = 0;i < tempAllCardSuits.Count; i++)
                {
                    CardSuits tempSuit = tempAllCardSuits[0];
                    CardValues tempValue = tempAllCardValues[0];
                    tempAllCardSuits.RemoveAt(0);
                    tempAllCardValues.RemoveAt(0);
                    currentArrayElementIndex = tempRandom.Next(tempAllCardSuits.Count);
                    tempAllCardSuits.Insert(currentArrayElementIndex, tempSuit);
                    tempAllCardValues.Insert(currentArrayElementIndex, tempValue);
                }
            }
            else
            {
                CardSuits tempSuit = tempAllCardSuits[0];
                CardValues tempValue = tempAllCardValues[0];
                tempAllCardSuits.RemoveAt(0);
                tempAllCardValues.RemoveAt(0);
                tempAllCardSuits.Add(tempSuit);
                tempAllCardValues.Add(tempValue);
            }
            // The pause lets the turn-down finish before values change.
            yield return new WaitForSeconds(0.50f);

            // Pairs are taken from the front in the order they were read, one card per frame.
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if (!CardsOnThePlayingField[i].IsWildCard)
                {
                    CardsOnThePlayingField[i].Suit = tempAllCardSuits[0];
                    CardsOnThePlayingField[i].Value = tempAllCardValues[0];
                    tempAllCardSuits.RemoveAt(0);
                    tempAllCardValues.RemoveAt(0);
                }
                yield return null;
            }
            for (int i = 0; i < CardsInDeck.Count; i++)
            {
                CardsInDeck[i].Suit = tempAllCardSuits[0];
                CardsInDeck[i].Value = tempAllCardValues[0];
                tempAllCardSuits.RemoveAt(0);
                tempAllCardValues.RemoveAt(0);
                yield return null;
            }

            // Short pause before the same cards are turned face up again.
            yield return new WaitForSeconds(0.15f);
            for (int i = 0; i < tempActiveCards.Count; i++)
            {
                tempActiveCards[i].Enable();
                yield return null;
            }

            UIBlockerObject.SetActive(false);
            yield return null;
        }

        /// <summary>
        /// Removes cardCount random non-wild field cards. Each card's effect is removed first, and
        /// the callback unlinks the card from the cards above and below it, checks the lower ones
        /// again and calls DestroyCard. With fewer non-wild cards than requested, every non-wild
        /// card goes, and no snapshot is taken in that case.
        /// </summary>
        public void RemoveRandomCards(int cardCount)
        {
            List<GameplayCard> tempCardsList = new List<GameplayCard>();
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if (!CardsOnThePlayingField[i].IsWildCard)
                {
                    tempCardsList.Add(CardsOnThePlayingField[i]);
                }
            }
            if (cardCount <= tempCardsList.Count)
            {
                // The snapshot is taken before any card is touched.
                AddCardsStateToBuffer();
                for (int i = 0; i < cardCount; i++)
                {
                    GameplayCard tempCard = tempCardsList[UnityEngine.Random.Range(0, tempCardsList.Count)];
                    tempCardsList.Remove(tempCard);
                    // Selection borders are hidden before the card starts leaving.
                    tempCard.CardSelectionBorderObject.SetActive(false);
                    tempCard.CardExtraSelectionBorderObject.SetActive(false);
                    tempCard.RemoveEffect(() =>
                    {
                        tempCard.Rigidbody.simulated = false;
                        for (int j = 0; j < tempCard.TopLyingCards.Count; j++)
                        {
                            tempCard.TopLyingCards[j].BottomLyingCards.Remove(tempCard);
                        }
                        for (int j = 0; j < tempCard.BottomLyingCards.Count; j++)
                        {
                            tempCard.BottomLyingCards[j].TopLyingCards.Remove(tempCard);
                            tempCard.BottomLyingCards[j].Check(true);
                        }
                        DestroyCard(tempCard);

                    }, false);
                }
            }
            else
            {
                List<GameplayCard> allCardsList = new List<GameplayCard>();
                for (int i = 0; i < CardsOnThePlayingField.Count; i++)
                {
                    if (!CardsOnThePlayingField[i].IsWildCard)
                    {
                        allCardsList.Add(CardsOnThePlayingField[i]);
                    }
                }

                for (int i = 0; i < allCardsList.Count; i++)
                {
                    allCardsList[i].CardSelectionBorderObject.SetActive(false);
                    allCardsList[i].CardExtraSelectionBorderObject.SetActive(false);
                    allCardsList[i].RemoveEffect(() =>
                    {
                        allCardsList[i].Rigidbody.simulated = false;
                        for (int j = 0; j < allCardsList[i].TopLyingCards.Count; j++)
                        {
                            allCardsList[i].TopLyingCards[j].BottomLyingCards.Remove(allCardsList[i]);
                        }
                        for (int j = 0; j < allCardsList[i].BottomLyingCards.Count; j++)
                        {
                            allCardsList[i].BottomLyingCards[j].TopLyingCards.Remove(allCardsList[i]);
                            allCardsList[i].BottomLyingCards[j].Check(true);
                        }
                        DestroyCard(allCardsList[i]);

                    }, false);
                }
            }
        }

        /// <summary>
        /// Destroys up to cardCount cards from the top of the deck; DestroyCard removes each from
        /// CardsInDeck at once, so the next pass reaches the new top.
        /// </summary>
        public void RemoveRandomCardsFromDeck(int cardCount)
        {
            if (CardsInDeck.Count < cardCount)
            {
                cardCount = CardsInDeck.Count;
            }
            for (int i = 0; i < cardCount; i++)
            {
                DestroyCard(CardsInDeck[CardsInDeck.Count - 1]);
            }
        }

        /// <summary>
        /// Shuffles the inactive field cards and enables up to cardCount of them, or all when there
        /// are fewer.
        /// </summary>
        private void DiscloseCards(int cardCount)
        {
            System.Random tempRandom = new System.Random();
            List<GameplayCard> tempCardsList = GetAllInactiveCardsOnThePlayingField();
            for (int i = 0; i < tempCardsList.Count; i++)
            {
                GameplayCard tempGameplayCard = tempCardsList[0];
                tempCardsList.RemoveAt(0);
                tempCardsList.Insert(tempRandom.Next(tempCardsList.Count), tempGameplayCard);
            }
            if (tempCardsList.Count >= cardCount)
            {
                for (int i = 0; i < cardCount; i++)
                {
                    tempCardsList[i].Enable();
                }
            }
            else
            {
                for (int i = 0; i < tempCardsList.Count; i++)
                {
                    tempCardsList[i].Enable();
                }
            }
        }

        /// <summary>
        /// Picks one random field card with a Block, stamp or KingChain effect and removes that
        /// effect; nothing happens when there is none.
        /// </summary>
        private void DisableRandomBlockEffect()
        {
            List<GameplayCard> tempCardsList = new List<GameplayCard>();
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if (CardsOnThePlayingField[i].Effect != null)
                {
                    if (CardsOnThePlayingField[i].Effect.Effect == CardEffects.Block || CardsOnThePlayingField[i].Effect.Effect == CardEffects.BlackStamp || CardsOnThePlayingField[i].Effect.Effect == CardEffects.RedStamp || CardsOnThePlayingField[i].Effect.Effect == CardEffects.KingChain || CardsOnThePlayingField[i].Effect.Effect == CardEffects.KingStamp)
                    {
                        tempCardsList.Add(CardsOnThePlayingField[i]);
                    }
                }
            }

            if (tempCardsList.Count > 0)
            {
                tempCardsList[UnityEngine.Random.Range(0, tempCardsList.Count)].RemoveEffect(null, true);
            }
        }

        /// <summary>
        /// Sets every wild card on the field to Joker, which CanBeCollected already accepts on any
        /// value.
        /// </summary>
        private void ChangeAllWildCardsToJokers()
        {
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if (CardsOnThePlayingField[i].IsWildCard)
                {
                    CardsOnThePlayingField[i].Value = CardValues.Joker;
                }
            }
        }

        /// <summary>
        /// Adds cardCount cards on top of the deck with random suit and value, spaced by the
        /// level's deck spacing and layered by pile position. The int overload of Random.Range
        /// excludes the upper bound, so values run from Ace to the last value before EnumCount.
        /// </summary>
        private void CreateDeckCards(int cardCount)
        {
            Vector3 deckCardSpacing = DeckSize / Level.CardsInDeckCount;
            for (int i = 0; i < cardCount; i++)
            {
                GameplayCard card = CreateCard(DeckCardPosition + deckCardSpacing * CardsInDeck.Count, Quaternion.Euler(Vector3.up * 180f), CardSuits.Clubs, CardValues.Ace, false, false, false, CardsInDeck.Count, false, true, true,
                CardEffects.Blank, 0, CardEffects.Blank, 0);
                card.Suit = (CardSuits)UnityEngine.Random.Range(0, (int)CardSuits.EnumCount);
                card.Value = (CardValues)UnityEngine.Random.Range((int)CardValues.Ace, (int)CardValues.EnumCount);
                // New cards play an appearing animation.
                card.PlayAnimation("Effective Emergence Deactive");
                CardsInDeck.Add(card);
            }
        }

        /// <summary>
        /// Adds cardCount random cards, each 25 units below a random active, effect-free field card
        /// and one layer above it. Each copies that card's static, wild and active flags and is
        /// registered as lying on top of it. Needs at least one such card, and the same card can be
        /// picked more than once.
        /// </summary>
        private void AddCardToThePlayingField(int cardCount)
        {
            List<GameplayCard> tempCardsList = new List<GameplayCard>();
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if (CardsOnThePlayingField[i].IsActive && CardsOnThePlayingField[i].Effect == null)
                {
                    tempCardsList.Add(CardsOnThePlayingField[i]);
                }
            }
            for (int i = 0; i < cardCount; i++)
            {
                GameplayCard gameplayCard = tempCardsList[UnityEngine.Random.Range(0, tempCardsList.Count)];
                GameplayCard card = CreateCard(gameplayCard.transform.localPosition + Vector3.down * 25, gameplayCard.transform.localRotation, (CardSuits)UnityEngine.Random.Range(0, (int)CardSuits.EnumCount), (CardValues)UnityEngine.Random.Range((int)CardValues.Ace, (int)CardValues.EnumCount), gameplayCard.IsStatic, gameplayCard.IsWildCard, gameplayCard.IsActive, gameplayCard.Layer + 1, false, false, false,
                CardEffects.Blank, 0, CardEffects.Blank, 0);
                gameplayCard.TopLyingCards.Add(card);
                card.IsPlayable = true;
                CardsOnThePlayingField.Add(card);
            }
        }

        /// <summary>
        /// Active, playable, non-wild field cards.
        /// </summary>
        public List<GameplayCard> GetAllActiveCardsOnThePlayingField()
        {
            List<GameplayCard> tempCardsList = new List<GameplayCard>();
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if (CardsOnThePlayingField[i].IsActive && CardsOnThePlayingField[i].IsPlayable && !CardsOnThePlayingField[i].IsWildCard)
                {
                    tempCardsList.Add(CardsOnThePlayingField[i]);
                }
            }
            return tempCardsList;
        }

        /// <summary>
        /// Field cards that are not active, wild or not.
        /// </summary>
        public List<GameplayCard> GetAllInactiveCardsOnThePlayingField()
        {
            List<GameplayCard> tempCardsList = new List<GameplayCard>();
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if (!CardsOnThePlayingField[i].IsActive)
                {
                    tempCardsList.Add(CardsOnThePlayingField[i]);
                }
            }
            return tempCardsList;
        }

        /// <summary>
        /// Field cards on the given layer.
        /// </summary>
        public List<GameplayCard> GetAllCardsOnThePlayingFieldWithLayer(int layer)
        {
            List<GameplayCard> tempCardsList = new List<GameplayCard>();
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if (CardsOnThePlayingField[i].Layer == layer)
                {
                    tempCardsList.Add(CardsOnThePlayingField[i]);
                }
            }
            return tempCardsList;
        }

        /// <summary>
        /// Active, playable, non-wild field cards whose effect is absent or not in the given list.
        /// </summary>
        public List<GameplayCard> GetAllActiveCardsOnThePlayingFieldWithoutEffects(List<CardEffects> effects)
        {
            List<GameplayCard> tempCardsList = new List<GameplayCard>();
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if (CardsOnThePlayingField[i].IsActive && CardsOnThePlayingField[i].IsPlayable && !CardsOnThePlayingField[i].IsWildCard)
                {
                    if (CardsOnThePlayingField[i].Effect != null)
                    {
                        if (!effects.Contains(CardsOnThePlayingField[i].Effect.Effect))
                        {
                            tempCardsList.Add(CardsOnThePlayingField[i]);
                        }
                    }
                    else
                    {
                        tempCardsList.Add(CardsOnThePlayingField[i]);
                    }
                }
            }
            return tempCardsList;
        }

        /// <summary>
        /// Returns the value one above or one below the given one with equal chance. Results at or
        /// below Joker become Two, and results at or beyond EnumCount become Ace.
        /// </summary>
        public CardValues GetAvailableCardValue(CardValues value)
        {
            int arg = (int)value + (UnityEngine.Random.Range(0, 2) % 2 == 0 ? 1 : -1);
            if (arg <= (int)CardValues.Joker)
            {
                arg = (int)CardValues.Two;
            }
            else if (arg >= (int)CardValues.EnumCount)
            {
                arg = (int)CardValues.Ace;
            }
            return (CardValues)arg;
        }

        /// <summary>
        /// Same step and limits, applied to a random active field card's value; needs at least one
        /// such card.
        /// </summary>
        public CardValues GetRandomAvailableCardValue()
        {
            List<GameplayCard> cards = GetAllActiveCardsOnThePlayingField();
            int arg = (int)cards[UnityEngine.Random.Range(0, cards.Count)].Value + (UnityEngine.Random.Range(0, 2) % 2 == 0 ? 1 : -1);
            if (arg <= (int)CardValues.Joker)
            {
                arg = (int)CardValues.Two;
            }
            else if (arg >= (int)CardValues.EnumCount)
            {
                arg = (int)CardValues.Ace;
            }
            return (CardValues)arg;
        }

        /// <summary>
        /// Shows the pointer arrow on non-wild field cards whose value, cast to int, equals value;
        /// these helpers take ints and compare them with the enum's number.
        /// </summary>
        public void SelectCardsOnThePlayingFieldWithValue(int value)
        {
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if ((int)CardsOnThePlayingField[i].Value == value && !CardsOnThePlayingField[i].IsWildCard)
                {
                    CardsOnThePlayingField[i].EnableArrow(true);
                }
            }
        }

        /// <summary>
        /// Arrow on non-wild field cards with the given suit number.
        /// </summary>
        public void SelectCardsOnThePlayingFieldWithSuit(int value)
        {
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if ((int)CardsOnThePlayingField[i].Suit == value && !CardsOnThePlayingField[i].IsWildCard)
                {
                    CardsOnThePlayingField[i].EnableArrow(true);
                }
            }
        }

        /// <summary>
        /// Arrow on non-wild field cards whose permanent effect has the given number.
        /// </summary>
        public void SelectCardsOnThePlayingFieldWithEffect(int value)
        {
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if (CardsOnThePlayingField[i].Effect != null)
                {
                    if ((int)CardsOnThePlayingField[i].Effect.Effect == value && !CardsOnThePlayingField[i].IsWildCard)
                    {
                        CardsOnThePlayingField[i].EnableArrow(true);
                    }
                }
            }
        }

        /// <summary>
        /// Arrow on non-wild field cards whose temp effect has the given number.
        /// </summary>
        public void SelectCardsOnThePlayingFieldWithTempEffect(int value)
        {
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if (CardsOnThePlayingField[i].TempEffect != null)
                {
                    if ((int)CardsOnThePlayingField[i].TempEffect.Effect == value && !CardsOnThePlayingField[i].IsWildCard)
                    {
                        CardsOnThePlayingField[i].EnableArrow(true);
                    }
                }
            }
        }

        /// <summary>
        /// The value filter again, limited to active cards.
        /// </summary>
        public void SelectActiveCardsOnThePlayingFieldWithValue(int value)
        {
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if ((int)CardsOnThePlayingField[i].Value == value && CardsOnThePlayingField[i].IsActive && !CardsOnThePlayingField[i].IsWildCard)
                {
                    CardsOnThePlayingField[i].EnableArrow(true);
                }
            }
        }

        /// <summary>
        /// The suit filter, limited to active cards.
        /// </summary>
        public void SelectActiveCardsOnThePlayingFieldWithSuit(int value)
        {
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if ((int)CardsOnThePlayingField[i].Suit == value && CardsOnThePlayingField[i].IsActive && !CardsOnThePlayingField[i].IsWildCard)
                {
                    CardsOnThePlayingField[i].EnableArrow(true);
                }
            }
        }

        /// <summary>
        /// The effect filter, limited to active cards.
        /// </summary>
        public void SelectActiveCardsOnThePlayingFieldWithEffect(int value)
        {
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if (CardsOnThePlayingField[i].Effect != null)
                {
                    if (CardsOnThePlayingField[i].IsActive && !CardsOnThePlayingField[i].IsWildCard && (int)CardsOnThePlayingField[i].Effect.Effect == value)
                    {
                        CardsOnThePlayingField[i].EnableArrow(true);
                    }
                }
            }
        }

        /// <summary>
        /// The temp-effect filter, limited to active cards.
        /// </summary>
        public void SelectActiveCardsOnThePlayingFieldWithTempEffect(int value)
        {
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if (CardsOnThePlayingField[i].TempEffect != null)
                {
                    if (CardsOnThePlayingField[i].IsActive && !CardsOnThePlayingField[i].IsWildCard && (int)CardsOnThePlayingField[i].TempEffect.Effect == value)
                    {
                        CardsOnThePlayingField[i].EnableArrow(true);
                    }
                }
            }
        }

        /// <summary>
        /// Arrow on every wild field card.
        /// </summary>
        public void SelectAllWildCardsOnThePlayingField()
        {
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if (CardsOnThePlayingField[i].IsWildCard)
                {
                    CardsOnThePlayingField[i].EnableArrow(true);
                }
            }
        }

        /// <summary>
        /// The deselect helpers clear the arrow and, unlike the select helpers, include wild cards.
        /// </summary>
        public void DeselectCardsOnThePlayingFieldWithValue(int value)
        {
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if ((int)CardsOnThePlayingField[i].Value == value)
                {
                    CardsOnThePlayingField[i].EnableArrow(false);
                }
            }
        }

        /// <summary>
        /// Clears arrows by suit number.
        /// </summary>
        public void DeselectCardsOnThePlayingFieldWithSuit(int value)
        {
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if ((int)CardsOnThePlayingField[i].Suit == value)
                {
                    CardsOnThePlayingField[i].EnableArrow(false);
                }
            }
        }

        /// <summary>
        /// Clears arrows by effect number on cards that have an effect.
        /// </summary>
        public void DeselectCardsOnThePlayingFieldWithEffect(int value)
        {
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if (CardsOnThePlayingField[i].Effect != null)
                {
                    if ((int)CardsOnThePlayingField[i].Effect.Effect == value)
                    {
                        CardsOnThePlayingField[i].EnableArrow(false);
                    }
                }
                
            }
        }

        /// <summary>
        /// Clears arrows by temp-effect number on cards that have one.
        /// </summary>
        public void DeselectCardsOnThePlayingFieldWithTempEffect(int value)
        {
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if (CardsOnThePlayingField[i].TempEffect != null)
                {
                    if ((int)CardsOnThePlayingField[i].TempEffect.Effect == value)
                    {
                        CardsOnThePlayingField[i].EnableArrow(false);
                    }
                }

            }
        }

        /// <summary>
        /// Clears arrows on every wild field card.
        /// </summary>
        public void DeselectAllWildCardsOnThePlayingField()
        {
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if (CardsOnThePlayingField[i].IsWildCard)
                {
                    CardsOnThePlayingField[i].EnableArrow(false);
                }
            }
        }

        /// <summary>
        /// The force-click helpers set IsForceClick on matching field cards, wild or not; this one
        /// matches by value.
        /// </summary>
        public void EnableFocrceClickToCardsOntThePlayingFieldWithValue(int value)
        {
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if ((int)CardsOnThePlayingField[i].Value == value)
                {
                    CardsOnThePlayingField[i].IsForceClick = true;
                }
            }
        }

        /// <summary>
        /// Force click by suit number.
        /// </summary>
        public void EnableFocrceClickToCardsOntThePlayingFieldWithSuit(int value)
        {
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if ((int)CardsOnThePlayingField[i].Suit == value)
                {
                    CardsOnThePlayingField[i].IsForceClick = true;
                }
            }
        }

        /// <summary>
        /// Force click by effect number.
        /// </summary>
        public void EnableFocrceClickToCardsOntThePlayingFieldWithEffect(int value)
        {
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if (CardsOnThePlayingField[i].Effect != null)
                {
                    if ((int)CardsOnThePlayingField[i].Effect.Effect == value)
                    {
                        CardsOnThePlayingField[i].IsForceClick = true;
                    }
                }
                
            }
        }

        /// <summary>
        /// Force click by temp-effect number.
        /// </summary>
        public void EnableFocrceClickToCardsOntThePlayingFieldWithTempEffect(int value)
        {
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if (CardsOnThePlayingField[i].TempEffect != null)
                {
                    if ((int)CardsOnThePlayingField[i].TempEffect.Effect == value)
                    {
                        CardsOnThePlayingField[i].IsForceClick = true;
                    }
                }

            }
        }

        /// <summary>
        /// Force click on every field card.
        /// </summary>
        public void EnableForceClickToAllCadsOnThePlayingField()
        {
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                CardsOnThePlayingField[i].IsForceClick = true;
            }
        }

        /// <summary>
        /// The disable helpers mirror the enable ones and clear IsForceClick; this one matches by
        /// value.
        /// </summary>
        public void DisableFocrceClickToCardsOntThePlayingFieldWithValue(int value)
        {
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if ((int)CardsOnThePlayingField[i].Value == value)
                {
                    CardsOnThePlayingField[i].IsForceClick = false;
                }
            }
        }

        /// <summary>
        /// Clears force click by suit number.
        /// </summary>
        public void DisableFocrceClickToCardsOntThePlayingFieldWithSuit(int value)
        {
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if ((int)CardsOnThePlayingField[i].Suit == value)
                {
                    CardsOnThePlayingField[i].IsForceClick = false;
                }
            }
        }

        /// <summary>
        /// Clears force click by effect number.
        /// </summary>
        public void DisableFocrceClickToCardsOntThePlayingFieldWithEffect(int value)
        {
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if (CardsOnThePlayingField[i].Effect != null)
                {
                    if ((int)CardsOnThePlayingField[i].Effect.Effect == value)
                    {
                        CardsOnThePlayingField[i].IsForceClick = false;
                    }
                }
                
            }
        }

        /// <summary>
        /// Clears force click by temp-effect number.
        /// </summary>
        public void DisableFocrceClickToCardsOntThePlayingFieldWithTempEffect(int value)
        {
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if (CardsOnThePlayingField[i].TempEffect != null)
                {
                    if ((int)CardsOnThePlayingField[i].TempEffect.Effect == value)
                    {
                        CardsOnThePlayingField[i].IsForceClick = false;
                    }
                }

            }
        }

        /// <summary>
        /// Clears force click on every field card.
        /// </summary>
        public void DisableForceClickToAllCadsOnThePlayingField()
        {
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                CardsOnThePlayingField[i].IsForceClick = false;
            }
        }

        /// <summary>
        /// Lowest layer among field cards, or 999 when the field is empty.
        /// </summary>
        public int GetMinimalCardsLayer()
        {
            int layer = 999;
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if (CardsOnThePlayingField[i].Layer < layer)
                {
                    layer = CardsOnThePlayingField[i].Layer;
                }
            }
            return layer;
        }

        /// <summary>
        /// First event with this name, or null.
        /// </summary>
        public GameplayEvent GetEventWithName(string name)
        {
            for (int i = 0; i < GameplayEvents.Count; i++)
            {
                if (GameplayEvents[i].Name == name)
                {
                    return GameplayEvents[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Expects a List&lt;object&gt; holding the name and then the action. If that event has
        /// already fired and does not repeat, the action runs at once as a VoidDelegate instead of
        /// being stored; otherwise it is added. Unknown names are ignored.
        /// </summary>
        public void AddActionToGameplayEvent(object value)
        {
            string name = (string)((List<object>)value)[0];
            object action = ((List<object>)value)[1];
            for (int i = 0; i < GameplayEvents.Count; i++)
            {
                if (GameplayEvents[i].Name == name)
                {
                    if (GameplayEvents[i].IsTriggered && !GameplayEvents[i].IsRepeatable)
                    {
                        ((VoidDelegate)action).Invoke();
                    }
                    else
                    {
                        GameplayEvents[i].AddEvent(action);
                    }
                    
                    return;
                }
            }
        }

        /// <summary>
        /// Same argument shape; removes the action from the first event with that name.
        /// </summary>
        public void RemoveActionFromGameplayEvent(object value)
        {
            string name = (string)((List<object>)value)[0];
            object action = ((List<object>)value)[1];
            for (int i = 0; i < GameplayEvents.Count; i++)
            {
                if (GameplayEvents[i].Name == name)
                {
                    GameplayEvents[i].RemoveEvent(action);
                    return;
                }
            }
        }

        /// <summary>
        /// Invokes the first event with this name; a missing name does nothing.
        /// </summary>
        public void InvokeGameplayEvent(string name)
        {
            for (int i = 0; i < GameplayEvents.Count; i++)
            {
                if (GameplayEvents[i].Name == name)
                {
                    GameplayEvents[i].Invoke();
                    return;
                }
            }
        }

        /// <summary>
        /// Null when the level has no entry of that type.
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
        /// Adds to each entry of that type and refreshes the panel texts; a type not in the level
        /// is ignored.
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
            ResetCurrencyQuantityText();
        }

        /// <summary>
        /// Same as the type-and-amount form, reading both from the given currency.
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
            ResetCurrencyQuantityText();
        }

        /// <summary>
        /// Subtracts from matching entries and refreshes the panel texts.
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
            ResetCurrencyQuantityText();
        }

        /// <summary>
        /// Same, reading type and amount from the given currency.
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
            ResetCurrencyQuantityText();
        }

        /// <summary>
        /// Falls back to the first panel, the coins panel, when no panel has that type.
        /// </summary>
        public CurrencyPanel GetCurrencyPanelWithType(CurrencyTypes type)
        {
            for (int i = 0; i < CurrencyPanels.Count; i++)
            {
                if (CurrencyPanels[i].Type == type)
                {
                    return CurrencyPanels[i];
                }
            }
            return CurrencyPanels[0];
        }

        /// <summary>
        /// Pairs Currencies[i] with CurrencyPanels[i], relying on the order LoadLevel set up.
        /// </summary>
        public void ResetCurrencyQuantityText()
        {
            for (int i = 0; i < Currencies.Count; i++)
            {
                CurrencyPanels[i].SetQuantityText(Currencies[i].Quantity.ToString());
            }
        }

        /// <summary>
        /// Shows the coin multiplier 1 + (max combo − threshold) / 10, with the max doubled under
        /// buff 17, rounded to one decimal. Threshold 5 and max 15 give 2, shown as "2.0". There is
        /// no lower bound here, so a max of 3 shows "0.8".
        /// </summary>
        public void ResetComboMultiplier()
        {
            double tempValue = System.Math.Round(1f + ((Buffs.Contains(17) ? MaxComboCollected * 2 : MaxComboCollected) - MinimalComboSize) / 10f, 1);
            // ToString follows the current culture, so a comma separator is swapped for a dot.
            ComboMultiplierText.text = System.Math.Round(tempValue, 2).ToString().Replace(',', '.');
            if (!ComboMultiplierText.text.Contains("."))
            {
                ComboMultiplierText.text += ".0";
            }
        }

        /// <summary>
        /// First inactive moving object, or null when all are in use.
        /// </summary>
        public CurrencyMovingObject GetAvailableMovingObject()
        {
            for (int i = 0; i < CurrencyMovingObjects.Count; i++)
            {
                if (!CurrencyMovingObjects[i].gameObject.activeInHierarchy)
                {
                    return CurrencyMovingObjects[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Deals the field. It blocks input until the loading screen is gone and flies each field
        /// card from its start spot to its level position 0.01 s apart. After 0.75 s it makes all
        /// field cards playable, wakes their rigidbodies, starts skills and effect icons, and
        /// finally draws the first deck card. Field index i is read against Level.CardsStates[i],
        /// which holds while the field list is in level order.
        /// </summary>
        public IEnumerator MoveCardsToStartPosition()
        {
            UIBlockerObject.SetActive(true);
            while (LoadingScreen.Instance.LoadingObject.activeInHierarchy)
            {
                yield return new WaitForSeconds(0.05f);
            }
            AudioController.Instance.PlaySound(AudioKey.DistributionOfCards);
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                GameplayCard tempCard = CardsOnThePlayingField[i];
                // Active cards take the level's z angle, and other cards take it negated.
                tempCard.transform.eulerAngles = new Vector3(0f, 0f, tempCard.IsActive ? Level.CardsStates[i].Rotation.eulerAngles.z : -Level.CardsStates[i].Rotation.eulerAngles.z);
                // Active and wild cards turn face up when they arrive; others stay face down.
                if (tempCard.IsActive || tempCard.IsWildCard)
                {
                    tempCard.MoveForTime(Level.CardsStates[i].Position, Constants.CardMoveTime, false, () =>
                    {
                        tempCard.Enable();
                    });
                }
                else
                {
                    tempCard.MoveForTime(Level.CardsStates[i].Position, Constants.CardMoveTime);
                }
                yield return new WaitForSeconds(0.01f);
            }
            
            yield return new WaitForSeconds(0.75f);
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                // Cards become playable only after dealing, so no early click takes a card in
                // flight.
                CardsOnThePlayingField[i].IsPlayable = true;
                CardsOnThePlayingField[i].Rigidbody.WakeUp();
            }
            InvokeGameplayEvent("Cards Handed Out");
            InitializeSkills();
            StartCoroutine(InitializeSkillsEffects(() =>
            {
                // Buff 14 re-rolls the top deck card so it sits one step from a field card before
                // the first draw.
                if (Buffs.Contains(14))
                {
                    SetLastCardInDeckToAvailableCard();
                }
                AddLastCardInDeckToCollection();
            }));
            yield return null;
        }

        /// <summary>
        /// Takes every remaining field card, one per frame, iterating a copy because
        /// AddCardToCollection removes cards from the field list.
        /// </summary>
        public IEnumerator MoveCardsToFinishPosition()
        {
            List<GameplayCard> tempCardsList = new List<GameplayCard>();
            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                tempCardsList.Add(CardsOnThePlayingField[i]);
            }
            for (int i = 0; i < tempCardsList.Count; i++)
            {
                AddCardToCollection(tempCardsList[i]);
                yield return null;
            }
            CheckLevelToComplete();
            yield return null;
        }

        public IEnumerator MoveDeckCardsToFinishPosition()
        {
            yield return null;
        }

        /// <summary>
        /// End sequence once the field is empty. It waits until the item object is hidden, which
        /// closing the item window does, then hides both buttons and blocks input. Each deck card
        /// then becomes a 5-coin pickup that flies to the coins panel while the card moves onto the
        /// collected pile. The last pickup's arrival calls CompleteLevel, and with an empty deck
        /// CompleteLevel runs at once.
        /// </summary>
        private IEnumerator ConvertCardsInDeckToCurrency()
        {
            if (!IsLevelComplete)
            {
                if (GameplayItem != null)
                {
                    while (GameplayItem.gameObject.activeInHierarchy)
                    {
                        yield return new WaitForSeconds(0.05f);
                    }
                }
                FinishComboButtonObject.SetActive(false);
                CompleteLevelButtonObject.SetActive(false);
                UIBlockerObject.SetActive(true);
                IsLevelComplete = true;
                if (CardsInDeck.Count > 0)
                {
                    for (int i = 0; i < CardsInDeck.Count; i++)
                    {
                        // Needs one free moving object per deck card, since earlier ones are still
                        // flying.
                        CurrencyMovingObject currentCurrencyMovingObject = GetAvailableMovingObject();
                        currentCurrencyMovingObject.CurrentCurrency.Type = CurrencyTypes.Coins;
                        currentCurrencyMovingObject.CurrentCurrency.Quantity = 5;
                        currentCurrencyMovingObject.transform.localPosition = CardsInDeck[i].transform.position;
                        currentCurrencyMovingObject.BufferFinishPosition = CardsParentObject.transform.InverseTransformPoint(CurrencyPanels[0].CurrencyIconImage.transform.position);
                        // The pile offset counts the collected cards plus those already moved in
                        // this loop, because CardsInCollection is not updated here.
                        CardsInDeck[i].MoveForTime(CollectedCardPosition + new Vector3(0f, 0f, -0.2f * (CardsInCollection.Count + i)), Constants.CardMoveTime, true);
                        CardsInDeck[i].Enable();
                        yield return new WaitForSeconds(0.05f);
                        currentCurrencyMovingObject.Initialize(CurrencyPanels[0].CurrencyIconImage.sprite, "Gameplay", 4, Vector3.one, Vector2.one * 70f);
                        currentCurrencyMovingObject.PlayAnimation("Emergence");
                        // Only the last pickup's arrival unblocks input and completes the level.
                        if (i != CardsInDeck.Count - 1)
                        {
                            currentCurrencyMovingObject.MoveTo(currentCurrencyMovingObject.BufferFinishPosition, 1f, Vector3.one, Vector2.one * 40f, () =>
                            {
                                AddCurrency(currentCurrencyMovingObject.CurrentCurrency);
                            });
                        }
                        else
                        {
                            currentCurrencyMovingObject.MoveTo(currentCurrencyMovingObject.BufferFinishPosition, 1f, Vector3.one, Vector2.one * 40f, () =>
                            {
                                AddCurrency(currentCurrencyMovingObject.CurrentCurrency);
                                UIBlockerObject.SetActive(false);
                                CompleteLevel();
                            });
                        }
                        yield return new WaitForSeconds(0.075f);
                    }
                }
                else
                {
                    UIBlockerObject.SetActive(false);
                    CompleteLevel();
                    yield return null;
                }
            }
            yield return null;
        }

        /// <summary>
        /// Shows count star objects 0.75 s apart; CompleteLevel passes at most 3.
        /// </summary>
        private IEnumerator ShowStars(int count)
        {
            for (int i = 0; i < count; i++)
            {
                StarsObjects[i].SetActive(true);
                yield return new WaitForSeconds(0.75f);
            }
        }

        /// <summary>
        /// Every 15 to 34 seconds, puts a random temp effect from the level's list on a random
        /// active, playable, non-wild field card. The card must not already have a temp effect or
        /// one of the listed permanent effects. The loop runs until debuff 3 is seen at its top, so
        /// never with debuff 3, and CompleteLevel's StopAllCoroutines also ends it.
        /// </summary>
        private IEnumerator CreatingTempEffect()
        {
            System.Random random = new System.Random();
            List<CardEffects> exceptionEffects = new List<CardEffects>();
            exceptionEffects.Add(CardEffects.Block);
            exceptionEffects.Add(CardEffects.AddingCard);
            exceptionEffects.Add(CardEffects.RemovingCard);
            exceptionEffects.Add(CardEffects.Dublicat);
            exceptionEffects.Add(CardEffects.KingChain);
            exceptionEffects.Add(CardEffects.KingStamp);
            exceptionEffects.Add(CardEffects.RedStamp);
            exceptionEffects.Add(CardEffects.BlackStamp);
            while (!Debuffs.Contains(3))
            {
                // System.Random.Next excludes the upper bound, giving 15 to 34 whole seconds.
                yield return new WaitForSeconds(random.Next(15, 35));
                CardTempEffects tempCardTempEffect = (CardTempEffects)Level.TempEffectsIDInLevel[random.Next(0, Level.TempEffectsIDInLevel.Count)];
                List<GameplayCard> tempCards = GetAllActiveCardsOnThePlayingFieldWithoutEffects(exceptionEffects);
                int currentCardIndex = 0;
                try
                {
                    // With several candidates and at least one free, the loop draws until a free
                    // one comes up; with a single candidate only that card is tried. With no
                    // candidates the indexing throws and the empty catch skips this round.
                    if (tempCards.Count > 1 && tempCards.Exists(card => card.TempEffect == null))
                    {
                        do
                        {
                            currentCardIndex = random.Next(0, tempCards.Count);
                        } while (tempCards[currentCardIndex].TempEffect != null);
                        tempCards[currentCardIndex].CreateTempEffect(tempCardTempEffect);
                    }
                    else
                    {
                        if (tempCards[0].TempEffect == null)
                        {
                            tempCards[0].CreateTempEffect(tempCardTempEffect);
                        }
                    }
                }
                catch { }
                yield return null;
            }
        }

        /// <summary>
        /// Takes the single restore snapshot and replaces any earlier one. It saves the current
        /// face values, every card list as GameplayCardState copies, the profile's saved wild cards
        /// and this level's wild pickup count. Field cards are copied field by field so running
        /// effect counters and temp effects are kept.
        /// </summary>
        public void AddCardsStateToBuffer()
        {
            BufferCardValuesCollected.Clear();
            BufferCardsInDeck.Clear();
            BufferCardsOnThePlayingField.Clear();
            BufferCardsInCollection.Clear();
            BufferCardsInWildDeck.Clear();
            BufferCollectedWildCards.Clear();
            BufferCollectedWildCardsInLevelsCount = ProfilesController.Instance.CurrentProfile.GetCollectedWildCardsInLevelsCount(ProfilesController.Instance.CurrentProfile.CurrentWorld, ProfilesController.Instance.CurrentProfile.CurrentLevel);

            for (int i = 0; i < CardValuesCollected.Count; i++)
            {
                BufferCardValuesCollected.Add(CardValuesCollected[i]);
            }

            for (int i = 0; i < CardsInDeck.Count; i++)
            {
                BufferCardsInDeck.Add(new GameplayCardState(CardsInDeck[i]));
            }

            for (int i = 0; i < CardsOnThePlayingField.Count; i++)
            {
                if (CardsOnThePlayingField[i].Effect != null)
                {
                    if (CardsOnThePlayingField[i].TempEffect != null)
                    {
                        BufferCardsOnThePlayingField.Add(new GameplayCardState(CardsOnThePlayingField[i].transform.localPosition, CardsOnThePlayingField[i].transform.localRotation, CardsOnThePlayingField[i].MainElementsObject.transform.localRotation, CardsOnThePlayingField[i].Suit, CardsOnThePlayingField[i].Value,
                            CardsOnThePlayingField[i].IsStatic, CardsOnThePlayingField[i].IsWildCard, CardsOnThePlayingField[i].IsActive, CardsOnThePlayingField[i].Layer, CardsOnThePlayingField[i].IsPlayable, CardsOnThePlayingField[i].IsInDeck,
                            CardsOnThePlayingField[i].Effect.Effect, CardsOnThePlayingField[i].Effect.EffectParameter, CardEffects.Blank, 0, CardsOnThePlayingField[i].Effect.CurrentEffectParameter, CardsOnThePlayingField[i].TempEffect.Effect));
                    }
                    else
                    {
                        BufferCardsOnThePlayingField.Add(new GameplayCardState(CardsOnThePlayingField[i].transform.localPosition, CardsOnThePlayingField[i].transform.localRotation, CardsOnThePlayingField[i].MainElementsObject.transform.localRotation, CardsOnThePlayingField[i].Suit, CardsOnThePlayingField[i].Value,
                            CardsOnThePlayingField[i].IsStatic, CardsOnThePlayingField[i].IsWildCard, CardsOnThePlayingField[i].IsActive, CardsOnThePlayingField[i].Layer, CardsOnThePlayingField[i].IsPlayable, CardsOnThePlayingField[i].IsInDeck,
                            CardsOnThePlayingField[i].Effect.Effect, CardsOnThePlayingField[i].Effect.EffectParameter, CardEffects.Blank, 0, CardsOnThePlayingField[i].Effect.CurrentEffectParameter, CardTempEffects.Blank));
                    }
                }
                else
                {
                    if (CardsOnThePlayingField[i].TempEffect != null)
                    {
                        BufferCardsOnThePlayingField.Add(new GameplayCardState(CardsOnThePlayingField[i].transform.localPosition, CardsOnThePlayingField[i].transform.localRotation, CardsOnThePlayingField[i].MainElementsObject.transform.localRotation, CardsOnThePlayingField[i].Suit, CardsOnThePlayingField[i].Value,
                            CardsOnThePlayingField[i].IsStatic, CardsOnThePlayingField[i].IsWildCard, CardsOnThePlayingField[i].IsActive, CardsOnThePlayingField[i].Layer, CardsOnThePlayingField[i].IsPlayable, CardsOnThePlayingField[i].IsInDeck,
                            CardEffects.Blank, 0, CardEffects.Blank, 0, 0, CardsOnThePlayingField[i].TempEffect.Effect));
                    }
                    else
                    {
                        BufferCardsOnThePlayingField.Add(new GameplayCardState(CardsOnThePlayingField[i].transform.localPosition, CardsOnThePlayingField[i].transform.localRotation, CardsOnThePlayingField[i].MainElementsObject.transform.localRotation, CardsOnThePlayingField[i].Suit, CardsOnThePlayingField[i].Value,
                            CardsOnThePlayingField[i].IsStatic, CardsOnThePlayingField[i].IsWildCard, CardsOnThePlayingField[i].IsActive, CardsOnThePlayingField[i].Layer, CardsOnThePlayingField[i].IsPlayable, CardsOnThePlayingField[i].IsInDeck,
                            CardEffects.Blank, 0, CardEffects.Blank, 0, 0, CardTempEffects.Blank));
                    }
                }

                
            }

            for (int i = 0; i < CardsInCollection.Count; i++)
            {
                BufferCardsInCollection.Add(new GameplayCardState(CardsInCollection[i]));
            }

            for (int i = 0; i < CardsInWildDeck.Count; i++)
            {
                BufferCardsInWildDeck.Add(new GameplayCardState(CardsInWildDeck[i]));
            }

            for (int i = 0; i < ProfilesController.Instance.CurrentProfile.CollectedWildCards.Count; i++)
            {
                BufferCollectedWildCards.Add(new GameplayCardState(ProfilesController.Instance.CurrentProfile.CollectedWildCards[i]));
            }
        }

        /// <summary>
        /// Restores the snapshot. Every card object is destroyed and each list is rebuilt from its
        /// saved states, then profile wild cards, combo and face values are restored. It runs only
        /// when at least one card buffer is non-empty and clears the card buffers afterwards, so
        /// the same state cannot be restored twice.
        /// </summary>
        public void RemoveCardsStateFromBuffer()
        {
            if (BufferCardsInDeck.Count != 0 || BufferCardsOnThePlayingField.Count != 0 || BufferCardsInCollection.Count != 0 || BufferCardsInWildDeck.Count != 0)
            {
                // Destroy all cards
                for (int i = 0; i < Cards.Count; i++)
                {
                    // An entry whose object is already destroyed throws on access, and the empty
                    // catch skips it.
                    try
                    {
                        Destroy(Cards[i].gameObject);
                    }
                    catch { }
                }
                Cards.Clear();
                CardValuesCollected.Clear();
                CardsInDeck.Clear();
                CardsOnThePlayingField.Clear();
                CardsInCollection.Clear();
                CardsInWildDeck.Clear();
                // Profile wild cards are cleared here and filled again from the buffer below.
                ProfilesController.Instance.CurrentProfile.CollectedWildCards.Clear();
                Effects.Clear();

                // Goes through the setter, so the combo UI and end-of-combo stats react to the
                // restored value.
                ComboCollected = BufferComboCollected;
                for (int i = 0; i < BufferCardValuesCollected.Count; i++)
                {
                    CardValuesCollected.Add(BufferCardValuesCollected[i]);
                }

                // Generate cards from buffer
                for (int i = 0; i < BufferCardsInDeck.Count; i++)
                {
                    GameObject cardObject = Instantiate(CardPrefab);
                    cardObject.transform.SetParent(CardsParentObject.transform);
                    cardObject.transform.localScale = Vector3.one;
                    GameplayCard gameplayCard = cardObject.GetComponent<GameplayCard>();
                    // The restore uses the Initialize overload that also takes playable, in-deck,
                    // the running effect counter and the temp effect from the state.
                    gameplayCard.Initialize(BufferCardsInDeck[i].Suit, BufferCardsInDeck[i].Value, BufferCardsInDeck[i].IsStatic, BufferCardsInDeck[i].IsWildCard, BufferCardsInDeck[i].IsActive, BufferCardsInDeck[i].Layer,
                        BufferCardsInDeck[i].IsPlayable, BufferCardsInDeck[i].IsInDeck, BufferCardsInDeck[i].Effect, BufferCardsInDeck[i].EffectParameter, BufferCardsInDeck[i].ExtraEffect, BufferCardsInDeck[i].ExtraEffectParameter, BufferCardsInDeck[i].CurrentEffectParameter, BufferCardsInDeck[i].TempEffect);
                    cardObject.transform.localPosition = BufferCardsInDeck[i].Position;
                    cardObject.transform.localRotation = BufferCardsInDeck[i].Rotation;
                    // Both root and inner rotations are restored, which keeps face-down cards face
                    // down.
                    gameplayCard.MainElementsObject.transform.localRotation = BufferCardsInDeck[i].MainElementsRotation;
                    if (gameplayCard.Effect != null)
                    {
                        if (Effects.ContainsKey(gameplayCard.Effect.Effect))
                        {
                            Effects[gameplayCard.Effect.Effect].Add(gameplayCard.Effect);
                        }
                        else
                        {
                            Effects.Add(gameplayCard.Effect.Effect, new List<GameplayCardEffect> { gameplayCard.Effect });
                        }
                    }
                    Cards.Add(gameplayCard);
                    CardsInDeck.Add(gameplayCard);
                }
                for (int i = 0; i < BufferCardsOnThePlayingField.Count; i++)
                {
                    GameObject cardObject = Instantiate(CardPrefab);
                    cardObject.transform.SetParent(CardsParentObject.transform);
                    cardObject.transform.localScale = Vector3.one;
                    GameplayCard gameplayCard = cardObject.GetComponent<GameplayCard>();
                    gameplayCard.Initialize(BufferCardsOnThePlayingField[i].Suit, BufferCardsOnThePlayingField[i].Value, BufferCardsOnThePlayingField[i].IsStatic, BufferCardsOnThePlayingField[i].IsWildCard, BufferCardsOnThePlayingField[i].IsActive, BufferCardsOnThePlayingField[i].Layer,
                        BufferCardsOnThePlayingField[i].IsPlayable, BufferCardsOnThePlayingField[i].IsInDeck, BufferCardsOnThePlayingField[i].Effect, BufferCardsOnThePlayingField[i].EffectParameter, BufferCardsOnThePlayingField[i].ExtraEffect, BufferCardsOnThePlayingField[i].ExtraEffectParameter, BufferCardsOnThePlayingField[i].CurrentEffectParameter, BufferCardsOnThePlayingField[i].TempEffect);
                    cardObject.transform.localPosition = BufferCardsOnThePlayingField[i].Position;
                    cardObject.transform.localRotation = BufferCardsOnThePlayingField[i].Rotation;
                    gameplayCard.MainElementsObject.transform.localRotation = BufferCardsOnThePlayingField[i].MainElementsRotation;
                    if (gameplayCard.Effect != null)
                    {
                        if (Effects.ContainsKey(gameplayCard.Effect.Effect))
                        {
                            Effects[gameplayCard.Effect.Effect].Add(gameplayCard.Effect);
                        }
                        else
                        {
                            Effects.Add(gameplayCard.Effect.Effect, new List<GameplayCardEffect> { gameplayCard.Effect });
                        }
                    }
                    Cards.Add(gameplayCard);
                    CardsOnThePlayingField.Add(gameplayCard);
                }
                for (int i = 0; i < BufferCardsInCollection.Count; i++)
                {
                    GameObject cardObject = Instantiate(CardPrefab);
                    cardObject.transform.SetParent(CardsParentObject.transform);
                    cardObject.transform.localScale = Vector3.one;
                    GameplayCard gameplayCard = cardObject.GetComponent<GameplayCard>();
                    gameplayCard.Initialize(BufferCardsInCollection[i].Suit, BufferCardsInCollection[i].Value, BufferCardsInCollection[i].IsStatic, BufferCardsInCollection[i].IsWildCard, BufferCardsInCollection[i].IsActive, BufferCardsInCollection[i].Layer,
                        BufferCardsInCollection[i].IsPlayable, BufferCardsInCollection[i].IsInDeck, BufferCardsInCollection[i].Effect, BufferCardsInCollection[i].EffectParameter, BufferCardsInCollection[i].ExtraEffect, BufferCardsInCollection[i].ExtraEffectParameter, BufferCardsInCollection[i].CurrentEffectParameter, BufferCardsInCollection[i].TempEffect);
                    cardObject.transform.localPosition = BufferCardsInCollection[i].Position;
                    cardObject.transform.localRotation = BufferCardsInCollection[i].Rotation;
                    gameplayCard.MainElementsObject.transform.localRotation = BufferCardsInCollection[i].MainElementsRotation;
                    if (gameplayCard.Effect != null)
                    {
                        if (Effects.ContainsKey(gameplayCard.Effect.Effect))
                        {
                            Effects[gameplayCard.Effect.Effect].Add(gameplayCard.Effect);
                        }
                        else
                        {
                            Effects.Add(gameplayCard.Effect.Effect, new List<GameplayCardEffect> { gameplayCard.Effect });
                        }
                    }
                    Cards.Add(gameplayCard);
                    CardsInCollection.Add(gameplayCard);
                }
                for (int i = 0; i < BufferCardsInWildDeck.Count; i++)
                {
                    GameObject cardObject = Instantiate(CardPrefab);
                    cardObject.transform.SetParent(CardsParentObject.transform);
                    cardObject.transform.localScale = Vector3.one;
                    GameplayCard gameplayCard = cardObject.GetComponent<GameplayCard>();
                    gameplayCard.Initialize(BufferCardsInWildDeck[i].Suit, BufferCardsInWildDeck[i].Value, BufferCardsInWildDeck[i].IsStatic, BufferCardsInWildDeck[i].IsWildCard, BufferCardsInWildDeck[i].IsActive, BufferCardsInWildDeck[i].Layer,
                        BufferCardsInWildDeck[i].IsPlayable, BufferCardsInWildDeck[i].IsInDeck, BufferCardsInWildDeck[i].Effect, BufferCardsInWildDeck[i].EffectParameter, BufferCardsInWildDeck[i].ExtraEffect, BufferCardsInWildDeck[i].ExtraEffectParameter, BufferCardsInWildDeck[i].CurrentEffectParameter, BufferCardsInWildDeck[i].TempEffect);
                    cardObject.transform.localPosition = BufferCardsInWildDeck[i].Position;
                    cardObject.transform.localRotation = BufferCardsInWildDeck[i].Rotation;
                    gameplayCard.MainElementsObject.transform.localRotation = BufferCardsInWildDeck[i].MainElementsRotation;
                    if (gameplayCard.Effect != null)
                    {
                        if (Effects.ContainsKey(gameplayCard.Effect.Effect))
                        {
                            Effects[gameplayCard.Effect.Effect].Add(gameplayCard.Effect);
                        }
                        else
                        {
                            Effects.Add(gameplayCard.Effect.Effect, new List<GameplayCardEffect> { gameplayCard.Effect });
                        }
                    }
                    // Restored reserve cards are locked again under debuff 10.
                    if (Debuffs.Contains(10))
                    {
                        gameplayCard.Lock(true);
                    }
                    Cards.Add(gameplayCard);
                    CardsInWildDeck.Add(gameplayCard);
                }
                // Refills the profile's saved wild cards and the level's wild pickup count from
                // the snapshot.
                for (int i = 0; i < BufferCollectedWildCards.Count; i++)
                {
                    ProfilesController.Instance.CurrentProfile.AddWildCardToCollectedWildCards(BufferCollectedWildCards[i]);
                }
                ProfilesController.Instance.CurrentProfile.SetCollectedWildCardsInLevelsCount(ProfilesController.Instance.CurrentProfile.CurrentWorld, ProfilesController.Instance.CurrentProfile.CurrentLevel, BufferCollectedWildCardsInLevelsCount);

                ResetBuyWildCardButton();
                // Needs a non-empty collected pile in the snapshot.
                CurrentCardSuit = CardsInCollection[CardsInCollection.Count - 1].Suit;
                CurrentCardValue = CardsInCollection[CardsInCollection.Count - 1].Value;

                // Rebuilt cards have no links to resources or the item, so resources still waiting
                // and a visible item go onto random bottom-layer cards and move there; their old
                // spots are not kept.
                List<GameplayCard> tempCardsList = GetAllCardsOnThePlayingFieldWithLayer(GetMinimalCardsLayer());
                for (int i = 0; i < CurrencyMovingObjects.Count; i++)
                {
                    if (CurrencyMovingObjects[i].gameObject.activeInHierarchy && !CurrencyMovingObjects[i].IsMove)
                    {
                        GameplayCard currencyObjectCard = tempCardsList[UnityEngine.Random.Range(0, tempCardsList.Count)];
                        currencyObjectCard.CurrencyMovingObject = CurrencyMovingObjects[i];
                        CurrencyMovingObjects[i].transform.localPosition = currencyObjectCard.transform.localPosition;
                        tempCardsList.Remove(currencyObjectCard);
                    }
                }
                if (GameplayItem.gameObject.activeInHierarchy)
                {
                    GameplayCard itemObjectCard = tempCardsList[UnityEngine.Random.Range(0, tempCardsList.Count)];
                    itemObjectCard.CurrentGameplayItem = GameplayItem;
                    GameplayItem.transform.localPosition = itemObjectCard.transform.localPosition;
                }

                BufferCardValuesCollected.Clear();
                BufferCardsInDeck.Clear();
                BufferCardsOnThePlayingField.Clear();
                BufferCardsInCollection.Clear();
                BufferCardsInWildDeck.Clear();

                // The undo button is disabled after a restore unless the buff 6 flag allows one
                // more, which is then used up.
                if (!IsSecondRemoveActionAvailable)
                {
                    RemoveLastActionButtonState.Disabled();
                }
                else
                {
                    IsSecondRemoveActionAvailable = false;
                }
                // Fired last, after every list and the profile are rebuilt.
                InvokeGameplayEvent("Remove Cards State From Buffer");
            }
        }

        /// <summary>
        /// Asks for confirmation, with the price in the text, while the profile holds fewer than 4
        /// wild cards; confirming closes the window and buys.
        /// </summary>
        public void RequestBuyWildCard()
        {
            if (ProfilesController.Instance.CurrentProfile.CollectedWildCards.Count < 4)
            {
                EnableConfirmWindow(true, Localizator.GetRegexText("store_want_to_buy_for_txt", "%s", Game.Instance.WildCardPrice.Quantity.ToString()), () =>
                {
                    EnableConfirmWindow(false);
                    ConfirmBuyWildCard();
                }, null);
            }
        }

        /// <summary>
        /// Checks the count again and then the profile's balance. It creates a wild Joker at x 750,
        /// slides it into the next reserve slot, saves it to the profile, pays the price and
        /// refreshes the button; without enough currency the no-currency window opens.
        /// </summary>
        public void ConfirmBuyWildCard()
        {
            if (ProfilesController.Instance.CurrentProfile.CollectedWildCards.Count < 4)
            {
                if (ProfilesController.Instance.CurrentProfile.GetCurrency(Game.Instance.WildCardPrice.Type).Quantity >= Game.Instance.WildCardPrice.Quantity)
                {
                    GameplayCard newWildCard = CreateCard(Vector3.right * 750, Quaternion.identity, CardSuits.Diamonds, CardValues.Joker, false, true, true, ProfilesController.Instance.CurrentProfile.CollectedWildCards.Count, true, false, false, CardEffects.Blank, 0, CardEffects.Blank, 0);
                    CardsInWildDeck.Add(newWildCard);
                    // Layer is the new reserve count, set after the card is added.
                    newWildCard.Layer = CardsInWildDeck.Count;
                    newWildCard.MoveForTime(CollectedWildCardPosition + new Vector3(25 * (CardsInWildDeck.Count - 1), 0, -0.2f * CardsInWildDeck.Count), Constants.CardMoveTime, true, () =>
                    {
                        if (Debuffs.Contains(10))
                        {
                            newWildCard.Lock(true);
                        }
                    });
                    ProfilesController.Instance.CurrentProfile.AddWildCardToCollectedWildCards(new GameplayCardState(newWildCard));
                    ProfilesController.Instance.CurrentProfile.RemoveCurrency(Game.Instance.WildCardPrice);
                    ResetBuyWildCardButton();
                }
                else
                {
                    NoCurrencyWindowObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Confirm restarts; cancel closes the confirm window and reopens the pause window.
        /// </summary>
        public void RequestRestart(bool reduceLevel)
        {
            EnableConfirmWindow(true, Localizator.GetText("restart_txt"), () =>
            {
                Restart(reduceLevel);
            }, () =>
            {
                EnablePauseWindow(true);
            });
        }

        /// <summary>
        /// Confirm goes to the map; cancel closes the confirm window and reopens the pause window.
        /// </summary>
        public void RequestToMap()
        {
            EnableConfirmWindow(true, Localizator.GetText("to_map_txt"), () =>
            {
                ToMap();
            }, () =>
            {
                EnablePauseWindow(true);
            });
        }

        /// <summary>
        /// The reloaded scene plays the profile's CurrentLevel, so reduceLevel steps it back one to
        /// play the level before it.
        /// </summary>
        public void Restart(bool reduceLevel)
        {
            if (reduceLevel)
            {
                ProfilesController.Instance.CurrentProfile.CurrentLevel--;
            }
            ScenesController.LoadScene(Scenes.Gameplay);
        }

        /// <summary>
        /// Flags the map to open its levels window, then loads the map scene asynchronously.
        /// </summary>
        public void ToMap()
        {
            Game.Instance.OpenLevelsWindow = true;
            ScenesController.LoadSceneAsync(Scenes.Map);
        }

        /// <summary>
        /// Picks the next scene after the finish window. World 1 with MaximumAvailableLevel at
        /// least 3 and no state for tutorial page 2 goes to the map, and so does a CurrentLevel of
        /// 1. Finishing the level whose Id equals LevelInWorldCount opens the map's levels window.
        /// Anything else reloads gameplay, which loads the profile's current level.
        /// </summary>
        public void NextLevel()
        {
            if (ProfilesController.Instance.CurrentProfile.CurrentWorld == 1 && ProfilesController.Instance.CurrentProfile.MaximumAvailableLevel >= 3 && ProfilesController.Instance.CurrentProfile.GetTutorialPagesOnMapStatesWithId(2) == null)
            {
                ScenesController.LoadScene(Scenes.Map);
            }
            else
            {
                if (ProfilesController.Instance.CurrentProfile.CurrentLevel == 1)
                {
                    ScenesController.LoadScene(Scenes.Map);
                }
                else
                {
                    if (CurrentLevelData.Id == Game.Instance.LevelInWorldCount)
                    {
                        Game.Instance.OpenLevelsWindow = true;
                        ScenesController.LoadScene(Scenes.Map);
                    }
                    else
                    {
                        ScenesController.LoadScene(Scenes.Gameplay);
                    }
                }
            }
        }

        /// <summary>
        /// Opening first syncs the shirt and suit borders (profile indices are 1-based), the
        /// sliders and the toggles with the profile.
        /// </summary>
        public void EnablePauseWindow(bool value)
        {
            if (value)
            {
                for (int i = 0; i < ShirtsBorderObjects.Count; i++)
                {
                    ShirtsBorderObjects[i].SetActive(false);
                }
                for (int i = 0; i < SuitsBorderObjects.Count; i++)
                {
                    SuitsBorderObjects[i].SetActive(false);
                }
                ShirtsBorderObjects[ProfilesController.Instance.CurrentProfile.SelectedShirtIndex - 1].SetActive(true);
                SuitsBorderObjects[ProfilesController.Instance.CurrentProfile.SelectedSuitIndex - 1].SetActive(true);

                MusicSlider.value = ProfilesController.Instance.CurrentProfile.MusicVolumeValue;
                SoundSlider.value = ProfilesController.Instance.CurrentProfile.SoundVolumeValue;
                FullscreenToggle.isOn = Screen.fullScreen;
                CursorToggle.isOn = ProfilesController.Instance.CurrentProfile.IsCursorEnable; 
            }
            PauseWindowObject.SetActive(value);
        }

        /// <summary>
        /// Index is 1-based. Saves the choice and reloads the look of every card in Cards.
        /// </summary>
        public void SelectShirt(int index)
        {
            for (int i = 0; i < ShirtsBorderObjects.Count; i++)
            {
                ShirtsBorderObjects[i].SetActive(false);
            }
            ShirtsBorderObjects[index - 1].SetActive(true);
            AudioController.Instance.PlaySound(AudioKey.Click2);
            ProfilesController.Instance.CurrentProfile.SelectedShirtIndex = index;
            ProfilesController.Instance.SaveProfilesData();

            for (int i = 0; i < Cards.Count; i++)
            {
                Cards[i].LoadAppearance();
            }
        }

        /// <summary>
        /// Index is 1-based. Saves the choice and reloads the look of every card in Cards.
        /// </summary>
        public void SelectSuit(int index)
        {
            for (int i = 0; i < SuitsBorderObjects.Count; i++)
            {
                SuitsBorderObjects[i].SetActive(false);
            }
            SuitsBorderObjects[index - 1].SetActive(true);
            AudioController.Instance.PlaySound(AudioKey.Click2);
            ProfilesController.Instance.CurrentProfile.SelectedSuitIndex = index;
            ProfilesController.Instance.SaveProfilesData();

            for (int i = 0; i < Cards.Count; i++)
            {
                Cards[i].LoadAppearance();
            }
        }

        /// <summary>
        /// Stores and saves the new music volume; the value is not applied to audio here.
        /// </summary>
        public void MusicSliderValueChanged(float value)
        {
            AudioController.Instance.PlaySound(AudioKey.Click3);
            ProfilesController.Instance.CurrentProfile.MusicVolumeValue = value;
            ProfilesController.Instance.SaveProfilesData();
        }

        /// <summary>
        /// Stores and saves the new sound volume; the value is not applied to audio here.
        /// </summary>
        public void SoundSliderValueChanged(float value)
        {
            AudioController.Instance.PlaySound(AudioKey.Click3);
            ProfilesController.Instance.CurrentProfile.SoundVolumeValue = value;
            ProfilesController.Instance.SaveProfilesData();
        }

        /// <summary>
        /// Flips fullscreen relative to the current screen state at a fixed 1366×768 resolution and
        /// saves the choice.
        /// </summary>
        public void FullscreenValueChange()
        {
            ProfilesController.Instance.CurrentProfile.IsFullScreenEnable = !Screen.fullScreen;
            Screen.SetResolution(1366, 768, ProfilesController.Instance.CurrentProfile.IsFullScreenEnable);

            AudioController.Instance.PlaySound(AudioKey.Click1);
            ProfilesController.Instance.SaveProfilesData();
        }

        /// <summary>
        /// Shows the "Cursor" texture from Resources or the system cursor and saves the choice.
        /// </summary>
        public void CursorToggleValueChange(bool value)
        {
            if (value)
            {
                Cursor.SetCursor(Resources.Load<Texture2D>("Cursor"), Vector2.zero, CursorMode.Auto);
            }
            else
            {
                Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
            }

            AudioController.Instance.PlaySound(AudioKey.Click1);
            ProfilesController.Instance.CurrentProfile.IsCursorEnable = value;
            ProfilesController.Instance.SaveProfilesData();
        }

        /// <summary>
        /// Opening fills the texts from localization keys built from the item id and slot type.
        /// Closing also hides the item object, which ConvertCardsInDeckToCurrency waits for.
        /// </summary>
        public void EnableItemWindow(bool value)
        {
            if (value)
            {
                ItemNameText.text = Localizator.GetText("item_" + GameplayItem.InventoryItemData.Id + "_name");
                ItemSlotText.text = Localizator.GetText("item_slot_discription_txt") + " " + Localizator.GetText("item_" + ((int)GameplayItem.InventoryItemData.Type) + "_slot_name");
                ItemBuffEffectText.text = Localizator.GetText("item_buff_effect_discription_txt") + " " + Localizator.GetText("item_" + GameplayItem.InventoryItemData.Id + "_buff_effect_txt");
                ItemDebuffEffectText.text = Localizator.GetText("item_debuff_effect_discription_txt") + " " + Localizator.GetText("item_" + GameplayItem.InventoryItemData.Id + "_debuff_effect_txt");
            }
            else
            {
                GameplayItem.gameObject.SetActive(false);
            }
            ItemWindowObject.SetActive(value);
        }

        /// <summary>
        /// Uses the same objective checks as CheckWorldObjectives and writes "label
        /// progress/target" for each objective, with a strikethrough when it is met. Text key
        /// numbers are the objective type plus one, and MakeComboOf puts ExtraParameter into its
        /// label. Needs as many texts and strikethrough objects as objectives.
        /// </summary>
        public void EnableWorlObjectivesWindow(bool value)
        {
            if (value)
            {
                WorldData worldData = ProfilesController.Instance.CurrentProfile.GetWorldData(ProfilesController.Instance.CurrentProfile.CurrentWorld);
                WorldObjective currentWorldObjective = Game.Instance.GetWorldObjective(ProfilesController.Instance.CurrentProfile.CurrentWorld);
                for (int i = 0; i < currentWorldObjective.Objectives.Count; i++)
                {
                    if (currentWorldObjective.Objectives[i].Type == ObjectiveTypes.CollectStars)
                    {
                        ObjectivesTexts[i].text = Localizator.GetText("world_objective_type_" + ((int)currentWorldObjective.Objectives[i].Type + 1) + "_txt") + " " + worldData.StarsCollectedCount.ToString() + "/" + currentWorldObjective.Objectives[i].Parameter.ToString();
                        if (currentWorldObjective.Objectives[i].Achieved(worldData.StarsCollectedCount))
                        {
                            StrikethroughObjects[i].gameObject.SetActive(true);
                        }
                        else
                        {
                            StrikethroughObjects[i].gameObject.SetActive(false);
                        }
                    }
                    else if (currentWorldObjective.Objectives[i].Type == ObjectiveTypes.CollectCoins)
                    {
                        ObjectivesTexts[i].text = Localizator.GetText("world_objective_type_" + ((int)currentWorldObjective.Objectives[i].Type + 1) + "_txt") + " " + worldData.CoinsCollectedCount.ToString() + "/" + currentWorldObjective.Objectives[i].Parameter.ToString();
                        if (currentWorldObjective.Objectives[i].Achieved(worldData.CoinsCollectedCount))
                        {
                            StrikethroughObjects[i].gameObject.SetActive(true);
                        }
                        else
                        {
                            StrikethroughObjects[i].gameObject.SetActive(false);
                        }
                    }
                    else if (currentWorldObjective.Objectives[i].Type == ObjectiveTypes.FindItems)
                    {
                        ObjectivesTexts[i].text = Localizator.GetText("world_objective_type_" + ((int)currentWorldObjective.Objectives[i].Type + 1) + "_txt") + " " + worldData.ItemsFoundCount.ToString() + "/" + currentWorldObjective.Objectives[i].Parameter.ToString();
                        if (currentWorldObjective.Objectives[i].Achieved(worldData.ItemsFoundCount))
                        {
                            StrikethroughObjects[i].gameObject.SetActive(true);
                        }
                        else
                        {
                            StrikethroughObjects[i].gameObject.SetActive(false);
                        }
                    }
                    else if (currentWorldObjective.Objectives[i].Type == ObjectiveTypes.MakeCombo)
                    {
                        ObjectivesTexts[i].text = Localizator.GetText("world_objective_type_" + ((int)currentWorldObjective.Objectives[i].Type + 1) + "_txt") + " " + worldData.DoneComboCount.ToString() + "/" + currentWorldObjective.Objectives[i].Parameter.ToString();
                        if (currentWorldObjective.Objectives[i].Achieved(worldData.DoneComboCount))
                        {
                            StrikethroughObjects[i].gameObject.SetActive(true);
                        }
                        else
                        {
                            StrikethroughObjects[i].gameObject.SetActive(false);
                        }
                    }
                    else if (currentWorldObjective.Objectives[i].Type == ObjectiveTypes.MakeComboOf)
                    {
                        List<int> comboSizes = new List<int>(worldData.DoneComboOfCount.Keys);
                        int newParameter = 0;
                        for (int j = 0; j < comboSizes.Count; j++)
                        {
                            if (comboSizes[j] >= currentWorldObjective.Objectives[i].ExtraParameter)
                            {
                                newParameter += worldData.DoneComboOfCount[comboSizes[j]];
                            }
                        }
                        ObjectivesTexts[i].text = Localizator.GetRegexText("world_objective_type_" + ((int)currentWorldObjective.Objectives[i].Type + 1) + "_txt", "%s", currentWorldObjective.Objectives[i].ExtraParameter.ToString()) + " " + newParameter.ToString() + "/" + currentWorldObjective.Objectives[i].Parameter.ToString();
                        if (currentWorldObjective.Objectives[i].Achieved(newParameter, currentWorldObjective.Objectives[i].ExtraParameter))
                        {
                            StrikethroughObjects[i].gameObject.SetActive(true);
                        }
                        else
                        {
                            StrikethroughObjects[i].gameObject.SetActive(false);
                        }
                    }
                    else if (currentWorldObjective.Objectives[i].Type == ObjectiveTypes.UseSkills)
                    {
                        ObjectivesTexts[i].text = Localizator.GetText("world_objective_type_" + ((int)currentWorldObjective.Objectives[i].Type + 1) + "_txt") + " " + worldData.SkillsUsedCount.ToString() + "/" + currentWorldObjective.Objectives[i].Parameter.ToString();
                        if (currentWorldObjective.Objectives[i].Achieved(worldData.SkillsUsedCount))
                        {
                            StrikethroughObjects[i].gameObject.SetActive(true);
                        }
                        else
                        {
                            StrikethroughObjects[i].gameObject.SetActive(false);
                        }
                    }
                }
            }
            WorldObjectivesWindowObject.SetActive(value);
        }

        /// <summary>
        /// Only shows or hides the window; listeners stay as set by the other overload.
        /// </summary>
        public void EnableConfirmWindow(bool value)
        {
            ConfirmWindowObject.SetActive(value);
        }

        /// <summary>
        /// Replaces all button listeners on each call so earlier actions cannot fire again. Cancel
        /// always closes the window before running cancelAction. Confirm does not close it, so
        /// confirmAction has to close it or leave the scene.
        /// </summary>
        public void EnableConfirmWindow(bool value, string text, UnityEngine.Events.UnityAction confirmAction, UnityEngine.Events.UnityAction cancelAction)
        {
            ConfirmButton.onClick.RemoveAllListeners();
            CancelButton.onClick.RemoveAllListeners();

            ConfirmText.text = text;

            CancelButton.onClick.AddListener(() =>
            {
                ConfirmWindowObject.SetActive(false);
            });



            if (confirmAction != null)
            {
                ConfirmButton.onClick.AddListener(confirmAction);
            }
            if (cancelAction != null)
            {
                CancelButton.onClick.AddListener(cancelAction);
            }

            ConfirmWindowObject.SetActive(value);
        }
    }
}
