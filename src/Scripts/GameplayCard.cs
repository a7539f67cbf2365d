/*
 * Represents one solitaire card on the table as a Unity component. It holds the card's suit,
 * value, layer and play flags, loads its sprites from Resources using the current profile's suit
 * and shirt choices, and owns a main effect, an extra effect and a timed temporary effect, each
 * spawned as a child prefab. 2D trigger overlaps fill the TopLyingCards and BottomLyingCards lists
 * on both cards, and Check uses them to make a card active only when nothing covers it and its
 * effect does not lock it. A click goes through OnMouseUp, which asks GameplayController whether
 * the card can be collected, saves the card state to the controller's buffer, removes the effect
 * and then collects or destroys the card, uncovering the cards beneath it. Moves and rotations run
 * as coroutines that switch off the Rigidbody2D while interpolating and run a callback when they
 * finish.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using System;


namespace Solitaire
{
    public class GameplayCard : MonoBehaviour
    {
        /// <summary>
        /// Runtime state, serialized so it can be watched and set in the inspector; the properties
        /// below wrap these fields.
        /// </summary>
        [Header("Dynamic Values")]
        [SerializeField] private CardSuits suit;
        /// <summary>
        /// Set to Ace by Initialize when a Joker is passed for a card that is not a wild card.
        /// </summary>
        [SerializeField] private CardValues value;
        [SerializeField] private bool isStatic;
        [SerializeField] private bool isWildCard;
        [Space]
        [SerializeField] private bool isActive;
        [Space]
        [SerializeField] private bool isHighlighting;
        /// <summary>
        /// Stacking order: a card with a higher layer lies above overlapping cards with a lower
        /// one, and the Layer setter turns it into depth.
        /// </summary>
        [SerializeField] private int layer;
        [Space]
        [SerializeField] private bool isMove;
        [Space]
        [SerializeField] private bool isPlayable;
        /// <summary>
        /// Marks a card in the deck, whose click draws the deck's last card instead of collecting
        /// this one.
        /// </summary>
        [SerializeField] private bool isInDeck;
        [Space]
        [HideInInspector] private bool isForceClick;
        [Space]
        [SerializeField] private GameplayCardEffect effect;
        /// <summary>
        /// Secondary effect created first by Initialize and then moved out of Effect.
        /// </summary>
        [SerializeField] private GameplayCardEffect extraEffect;
        [Space]
        [SerializeField] private GameplayCardTempEffect tempEffect;
        [Space]
        [SerializeField] private Vector3 basePosition;
        [SerializeField] private Quaternion baseRotation;
        /// <summary>
        /// Set to the target as soon as a move starts, so the destination can be read while the
        /// card is still travelling.
        /// </summary>
        [SerializeField] private Vector3 finishPosition;
        [SerializeField] private Quaternion finishRotation;
        [Space]
        [SerializeField] private List<GameplayCard> bottomLyingCards = new List<GameplayCard>();
        /// <summary>
        /// Cards lying on this one; any entry makes the card inactive in Check.
        /// </summary>
        [SerializeField] private List<GameplayCard> topLyingCards = new List<GameplayCard>();
        [Space]
        [Header("Static Values")]
        [SerializeField] private GameObject mainElementsObject;
        [Space]
        [SerializeField] private SpriteRenderer cardSuitAndValueSpriteRenderer;
        [SerializeField] private SpriteRenderer cardShirtSpriteRenderer;
        [SerializeField] private GameObject cardSelectionBorderObject;
        [SerializeField] private GameObject cardExtraSelectionBorderObject;
        [SerializeField] private GameObject cardLockerObject;
        [Space]
        [SerializeField] private Rigidbody2D rigibody;
        [Space]
        [SerializeField] private GameObject effectsParentObject;
        [Space]
        [SerializeField] private TMP_Text layerBackText;
        [SerializeField] private TMP_Text layerFrontText;
        [Space]
        [SerializeField] private Animator animator;
        [Space]
        [SerializeField] private GameObject arrowObject;
        [Space]
        [SerializeField] private CurrencyMovingObject currencyMovingObject;
        [Space]
        [SerializeField] private GameplayItem currentGameplayItem;

        /// <summary>
        /// Handle to the running move coroutine, kept so a new move can stop the previous one
        /// before starting.
        /// </summary>
        private Coroutine moveCoroutine = null;

        #region СВОЙСТВА

        /// <summary>
        /// Both setters reload the sprites at once, so setting Suit and then Value loads the face
        /// sprite twice.
        /// </summary>
        public CardSuits Suit { get { return suit; } set { suit = value; LoadAppearance(); } }
        public CardValues Value { get { return value; } set { this.value = value; LoadAppearance(); } }
        public bool IsStatic { get { return isStatic; } set { isStatic = value; } }
        public bool IsWildCard { get { return isWildCard; } set { isWildCard = value; } }

        public bool IsActive { get { return isActive; } set { isActive = value; } }

        /// <summary>
        /// The setter also shows or hides the selection border, keeping the visual in step with the
        /// flag.
        /// </summary>
        public bool IsHighlighting { get { return isHighlighting; } set { isHighlighting = value;  CardSelectionBorderObject.SetActive(isHighlighting); } }
        /// <summary>
        /// Depth is -0.2 per layer, so layer 3 gives z = -0.6 while x and y stay put; higher layers
        /// get more negative z.
        /// </summary>
        public int Layer { get { return layer; } set { layer = value; transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, - 0.2f * layer); LayerBackText.text = layer.ToString(); LayerFrontText.text = layer.ToString();   } }

        public bool IsMove { get { return isMove; } set { isMove = value; } }

        public bool IsPlayable { get { return isPlayable; } set { isPlayable = value; } }
        public bool IsInDeck { get { return isInDeck; } set { isInDeck = value; } }
        public bool IsForceClick { get { return isForceClick; } set { isForceClick = value; } }

        public GameplayCardEffect Effect { get { return effect; } set { effect = value; } }
        public GameplayCardEffect ExtraEffect { get { return extraEffect; } set { extraEffect = value; } }
        public GameplayCardTempEffect TempEffect { get { return tempEffect; } set { tempEffect = value; } }

        public List<GameplayCard> BottomLyingCards { get { return bottomLyingCards; } set { bottomLyingCards = value; } }
        public List<GameplayCard> TopLyingCards { get { return topLyingCards; } set { topLyingCards = value; } }

        public Vector3 BasePosition { get { return basePosition; } set { basePosition = value; } }
        public Quaternion BaseRotation { get { return baseRotation; } set { baseRotation = value; } }

        public Vector3 FinishPosition { get { return finishPosition; } set { finishPosition = value; } }
        public Quaternion FinishRotation { get { return finishRotation; } set { finishRotation = value; } }

        public GameObject MainElementsObject { get { return mainElementsObject; } set { mainElementsObject = value; } }

        public SpriteRenderer CardSuitAndValueSpriteRenderer { get { return cardSuitAndValueSpriteRenderer; } set { cardSuitAndValueSpriteRenderer = value; } }
        public SpriteRenderer CardShirtSpriteRenderer { get { return cardShirtSpriteRenderer; } set { cardShirtSpriteRenderer = value; } }
        public GameObject CardSelectionBorderObject { get { return cardSelectionBorderObject; } set { cardSelectionBorderObject = value; } }
        public GameObject CardExtraSelectionBorderObject { get { return cardExtraSelectionBorderObject; } set { cardExtraSelectionBorderObject = value; } }
        public GameObject CardLockerObject { get { return cardLockerObject; } set { cardLockerObject = value; } }

        /// <summary>
        /// Public name for the field declared as rigibody.
        /// </summary>
        public Rigidbody2D Rigidbody { get { return rigibody; } set { rigibody = value; } }

        public GameObject EffectsParentObject { get { return effectsParentObject; } set { effectsParentObject = value; } }

        public TMP_Text LayerBackText { get { return layerBackText; } set { layerBackText = value; } }
        public TMP_Text LayerFrontText { get { return layerFrontText; } set { layerFrontText = value; } }

        public Animator Animator { get { return animator; } set { animator = value; } }

        public GameObject ArrowObject { get { return arrowObject; } set { arrowObject = value; } }

        public CurrencyMovingObject CurrencyMovingObject { get { return currencyMovingObject; } set { currencyMovingObject = value; } }
        public GameplayItem CurrentGameplayItem { get { return currentGameplayItem; } set { currentGameplayItem = value; } }

        #endregion

        #region СИСТЕМНЫЕ КОМАНДЫ

        /// <summary>
        /// Loads the sprites on creation so a card shows its current suit, value and shirt before
        /// Initialize runs.
        /// </summary>
        private void Awake()
        {
            LoadAppearance();
        }

        #endregion

        #region ПУБЛИЧНЫЕ КОМАНДЫ

        /// <summary>
        /// Order matters: the Suit and Value setters load sprites before IsWildCard is assigned, so
        /// LoadAppearance is called again at the end with the final flag. The old main effect is
        /// destroyed, then the extra effect is built through CreateEffect, which writes into
        /// Effect, moved to ExtraEffect, and Effect is cleared so the second CreateEffect call
        /// fills the main slot.
        /// </summary>
        public void Initialize(CardSuits suit, CardValues value, bool isStatic, bool isWildCard, bool isActive, int layer,
            CardEffects effect, int effectParameter, CardEffects extraEffect = CardEffects.Blank, int extraEffectParameter = 0, int currentEffectParameter = 0,
            CardTempEffects tempEffect = CardTempEffects.Blank)
        {
            Suit = suit;
            // A Joker is kept only for wild cards; for example Joker with isWildCard false becomes
            // Ace.
            Value = value == CardValues.Joker && !isWildCard ? CardValues.Ace : value;
            IsStatic = isStatic;
            IsWildCard = isWildCard;
            IsActive = isActive;
            // A layer of zero or below keeps the current layer, so callers can pass 0 to leave
            // stacking unchanged.
            Layer = layer > 0 ? layer : Layer;

            if(Effect != null)
            {
                Destroy(Effect.gameObject);
                Effect = null;
            }

            // CreateEffect always writes into Effect, so the extra effect is created there and
            // then moved into ExtraEffect.
            CreateEffect(extraEffect, extraEffectParameter);
            ExtraEffect = Effect;
            Effect = null;
            CreateEffect(effect, effectParameter);
            CreateTempEffect(tempEffect);

            if(Effect != null)
            {
                // Zero means no saved progress, so the effect starts from its own EffectParameter;
                // any other value, such as a restored count, is used as given.
                Effect.CurrentEffectParameter = currentEffectParameter == 0 ? Effect.EffectParameter : currentEffectParameter;
            }

            LoadAppearance();
        }

        /// <summary>
        /// Same steps as the overload above, and it also sets IsPlayable and IsInDeck, for cards
        /// whose table or deck role is known when they are created.
        /// </summary>
        public void Initialize(CardSuits suit, CardValues value, bool isStatic, bool isWildCard, bool isActive, int layer, bool isPlayable, bool isInDeck,
            CardEffects effect, int effectParameter, CardEffects extraEffect = CardEffects.Blank, int extraEffectParameter = 0, int currentEffectParameter = 0,
            CardTempEffects tempEffect = CardTempEffects.Blank)
        {
            Suit = suit;
            Value = value == CardValues.Joker && !isWildCard ? CardValues.Ace : value;
            IsStatic = isStatic;
            IsWildCard = isWildCard;
            IsActive = isActive;
            Layer = layer > 0 ? layer : Layer;
            IsPlayable = isPlayable;
            IsInDeck = isInDeck;

            if(Effect != null)
            {
                Destroy(Effect.gameObject);
                Effect = null;
            }

            CreateEffect(extraEffect, extraEffectParameter);
            ExtraEffect = Effect;
            Effect = null;
            CreateEffect(effect, effectParameter);
            CreateTempEffect(tempEffect);

            if(Effect != null)
            {
                Effect.CurrentEffectParameter = currentEffectParameter == 0 ? Effect.EffectParameter : currentEffectParameter;
            }

            LoadAppearance();
        }

        /// <summary>
        /// A card is active only when nothing lies on it and its main effect is none of Block,
        /// KingStamp, RedStamp, BlackStamp or KingChain. With rotate true an active card also flips
        /// face up through Enable. An inactive result does not call Disable, so the face stays as
        /// it was.
        /// </summary>
        public void Check(bool rotate)
        {
            if(TopLyingCards.Count > 0)
            {
                IsActive = false;
            }
            else
            {
                if(Effect != null)
                {
                    if(Effect.Effect == CardEffects.Block || Effect.Effect == CardEffects.KingStamp || Effect.Effect == CardEffects.RedStamp || Effect.Effect == CardEffects.BlackStamp || Effect.Effect == CardEffects.KingChain)
                    {
                        IsActive = false;
                    }
                    else
                    {
                        IsActive = true;
                    }
                }
                else
                {
                    IsActive = true;
                }
            }

            if(rotate && IsActive)
            {
                Enable();
            }
        }

        /// <summary>
        /// Reapplies the selection border from IsHighlighting, for example after hover handling has
        /// hidden it.
        /// </summary>
        public void CheckHighlight()
        {
            if(IsHighlighting)
            {
                CardSelectionBorderObject.SetActive(true);
            }
            else
            {
                CardSelectionBorderObject.SetActive(false);
            }
        }

        public void Drag()
        {
            PlayAnimation("Drag");
        }

        /// <summary>
        /// Compares the y component of the local rotation quaternion with zero, so the animation
        /// plays only when the visual root is turned about y. Any exception from the check or the
        /// animation is caught and ignored.
        /// </summary>
        public void Enable()
        {
            try
            {
                if (Math.Abs(MainElementsObject.transform.localRotation.y) != 0)
                {
                    PlayAnimation("Enable");
                }
            }
            catch { }
        }

        /// <summary>
        /// Plays the flip-down animation unless the root's Euler y angle is exactly 180; any
        /// exception is caught and ignored.
        /// </summary>
        public void Disable()
        {
            try
            {
                if (Math.Abs(MainElementsObject.transform.localEulerAngles.y) != 180)
                {
                    PlayAnimation("Disable");
                }
            }
            catch { }
        }

        /// <summary>
        /// Takes the card out of the controller's Cards list before destroying its GameObject, so
        /// the controller never holds a destroyed card. Calls with an argument inside this class
        /// still reach UnityEngine.Object.Destroy.
        /// </summary>
        public void Destroy()
        {
            GameplayController.Instance.Cards.Remove(this);

            Destroy(gameObject);
        }

        /// <summary>
        /// Builds Resources paths from enum values. For a regular card with suit 0, value 5 and
        /// suit style 2 the path ends in "Type 2/Card Suit 1 Value 5": the suit is shifted to count
        /// from one and the value is not. Wild cards use only the value, and the shirt sprite comes
        /// from the profile's shirt index.
        /// </summary>
        public void LoadAppearance()
        {
            if(IsWildCard)
            {
                CardSuitAndValueSpriteRenderer.sprite = Resources.Load<Sprite>("Textures/Cards/Wild Cards Values/Card Value " + Convert.ToInt32(Value));
            }
            else
            {
                CardSuitAndValueSpriteRenderer.sprite = Resources.Load<Sprite>("Textures/Cards/Cards Suits And Values/Type " + ProfilesController.Instance.CurrentProfile.SelectedSuitIndex + "/Card Suit " + (Convert.ToInt32(Suit) + 1) + " Value " + Convert.ToInt32(Value));
            }

            CardShirtSpriteRenderer.sprite = Resources.Load<Sprite>("Textures/Cards/Cards Shirts/Card Shirt " + ProfilesController.Instance.CurrentProfile.SelectedShirtIndex);

            // Forces the face sprite to the shared card size; SpriteRenderer.size takes effect in
            // sliced or tiled draw mode.
            CardSuitAndValueSpriteRenderer.size = Constants.CardSize;
        }

        /// <summary>
        /// Without force the value argument is ignored and activity is recomputed: active only with
        /// nothing on top and no Block effect. Unlike Check, stamp and chain effects do not block
        /// here. With force the given value is set directly.
        /// </summary>
        public void SetActive(bool value, bool force = false)
        {
            if(force == false)
            {
                if(TopLyingCards.Count == 0 && (Effect == null || Effect.Effect != CardEffects.Block))
                {
                    IsActive = true;
                }
                else
                {
                    IsActive = false;
                }
            }
            else IsActive = value;
        }

        /// <summary>
        /// Each SetRotationBy method replaces one Euler angle of the visual root and keeps the
        /// other two.
        /// </summary>
        public void SetRotationByX(float value)
        {
            MainElementsObject.transform.localEulerAngles = new Vector3(value, MainElementsObject.transform.localEulerAngles.y, MainElementsObject.transform.localEulerAngles.z);
        }

        public void SetRotationByY(float value)
        {
            MainElementsObject.transform.localEulerAngles = new Vector3(MainElementsObject.transform.localEulerAngles.x, value, MainElementsObject.transform.localEulerAngles.z);
        }

        public void SetRotationByZ(float value)
        {
            MainElementsObject.transform.localEulerAngles = new Vector3(MainElementsObject.transform.localEulerAngles.x, MainElementsObject.transform.localEulerAngles.y, value);
        }

        /// <summary>
        /// Blank creates nothing and leaves Effect unchanged. Dublicat, Block, Unblock and Burn
        /// load a prefab chosen by the current world, for example effect 3 in world 2 gives "Card
        /// Effect 3 Type 2". Every other effect loads one shared prefab. The new object is parented
        /// under EffectsParentObject, given this card and stored in Effect, replacing any earlier
        /// reference.
        /// </summary>
        public void CreateEffect(CardEffects effect, int effectParameter)
        {
            switch(effect)
            {
                case CardEffects.Blank:
                    break;

                case CardEffects.Dublicat:
                    GameObject duplicateGameObject = Instantiate(Resources.Load<GameObject>("Prefabs/Card Effects/Card Effect " + Convert.ToInt32(effect) + " Type " + ProfilesController.Instance.CurrentProfile.CurrentWorld));
                    // SetParent keeps world placement by default, so the local scale, position and
                    // rotation are reset afterwards to sit the effect exactly on the card.
                    duplicateGameObject.transform.SetParent(EffectsParentObject.transform);
                    duplicateGameObject.transform.localScale = Vector3.one;
                    duplicateGameObject.transform.localPosition = Vector3.zero;
                    duplicateGameObject.transform.localEulerAngles = Vector3.zero;

                    GameplayCardEffect duplicateCardEffect = duplicateGameObject.GetComponent<GameplayCardEffect>();
                    duplicateCardEffect.Initialize(effect, effectParameter, this);

                    Effect = duplicateCardEffect;

                    break;

                case CardEffects.Block:
                case CardEffects.Unblock:
                case CardEffects.Burn:
                    GameObject blockGameObject = Instantiate(Resources.Load<GameObject>("Prefabs/Card Effects/Card Effect " + Convert.ToInt32(effect) + " Type " + ProfilesController.Instance.CurrentProfile.CurrentWorld));
                    blockGameObject.transform.SetParent(EffectsParentObject.transform);
                    blockGameObject.transform.localScale = Vector3.one;
                    blockGameObject.transform.localPosition = Vector3.zero;
                    blockGameObject.transform.localEulerAngles = Vector3.zero;

                    GameplayCardEffect blockCardEffect = blockGameObject.GetComponent<GameplayCardEffect>();
                    blockCardEffect.Initialize(effect, effectParameter, this);

                    Effect = blockCardEffect;

                    break;

                default:
                    GameObject effectObject = Instantiate(Resources.Load<GameObject>("Prefabs/Card Effects/Card Effect " + Convert.ToInt32(effect)));
                    effectObject.transform.SetParent(EffectsParentObject.transform);
                    effectObject.transform.localScale = Vector3.one;
                    effectObject.transform.localPosition = Vector3.zero;
                    effectObject.transform.localEulerAngles = Vector3.zero;

                    GameplayCardEffect cardEffect = effectObject.GetComponent<GameplayCardEffect>();
                    cardEffect.Initialize(effect, effectParameter, this);

                    Effect = cardEffect;

                    break;
            }
        }

        /// <summary>
        /// Blank does nothing. Any other type spawns the shared temp-effect prefab, plays the bonus
        /// sound, raises "Temp Effect N Created" with N as the enum value, and starts the 35-second
        /// expiry. The coroutine is started by name so RemoveTempEffect can stop it by the same
        /// name.
        /// </summary>
        public void CreateTempEffect(CardTempEffects effect)
        {
            if (effect != CardTempEffects.Blank)
            {
                GameObject effectObject = Instantiate(Resources.Load<GameObject>("Prefabs/Card Temp Effects/Card Temp Effect"));
                effectObject.transform.SetParent(EffectsParentObject.transform);
                effectObject.transform.localScale = Vector3.one;
                effectObject.transform.localPosition = Vector3.zero;
                effectObject.transform.localEulerAngles = Vector3.zero;

                GameplayCardTempEffect cardEffect = effectObject.GetComponent<GameplayCardTempEffect>();
                cardEffect.Initialize(effect, this);

                TempEffect = cardEffect;

                AudioController.Instance.PlaySound(AudioKey.Bonus);

                GameplayController.Instance.InvokeGameplayEvent("Temp Effect " + Convert.ToInt32(TempEffect.Effect) + " Created");
                StartCoroutine("DestroyTempEffect");
            }
        }

        /// <summary>
        /// With a main effect, a re-check with isCheck is appended to the callback and the effect
        /// is asked to apply with it. The effect is taken out of the controller's per-type registry
        /// and Effect is cleared right after the request. A null callback becomes just the
        /// re-check. Without an effect the callback is invoked directly, so it must be non-null in
        /// that case.
        /// </summary>
        public void RemoveEffect(UnityAction afterApplyEvent = null, bool isCheck = true)
        {
            if(Effect != null)
            {
                Effect.RequestApply(afterApplyEvent += () =>
                {
                    Check(isCheck);
                });

                GameplayController.Instance.Effects[Effect.Effect].Remove(Effect);

                Effect = null;
            }
            else
            {
                afterApplyEvent();
            }
        }

        /// <summary>
        /// Stops the expiry timer first so it cannot later raise a Destroy event. It then raises
        /// "Temp Effect N Apply", applies the effect and removes its object.
        /// </summary>
        public void RemoveTempEffect()
        {
            if(TempEffect != null)
            {
                StopCoroutine("DestroyTempEffect");

                GameplayController.Instance.InvokeGameplayEvent("Temp Effect " + Convert.ToInt32(TempEffect.Effect) + " Apply");
                TempEffect.Apply();
                Destroy(TempEffect.gameObject);

                TempEffect = null;
            }
        }

        /// <summary>
        /// Runs when the card was not collected within 35 seconds: raises "Temp Effect N Destroy"
        /// and removes the effect without applying it. Nothing happens if RemoveTempEffect already
        /// cleared it.
        /// </summary>
        public IEnumerator DestroyTempEffect()
        {
            yield return new WaitForSeconds(35f);

            if(TempEffect != null)
            {
                GameplayController.Instance.InvokeGameplayEvent("Temp Effect " + Convert.ToInt32(TempEffect.Effect) + " Destroy");
                Destroy(TempEffect.gameObject);

                TempEffect = null;
            }
        }

        /// <summary>
        /// Enables the Animator before playing, since Play by state name has no visible result on a
        /// disabled Animator.
        /// </summary>
        public void PlayAnimation(string name)
        {
            Animator.enabled = true;

            Animator.Play(name);
        }

        public void EnableArrow(bool value)
        {
            ArrowObject.SetActive(value);
        }

        /// <summary>
        /// Locking makes the card unplayable and shows the lock overlay; unlocking does the
        /// reverse.
        /// </summary>
        public void Lock(bool value)
        {
            IsPlayable = !value;

            CardLockerObject.SetActive(value);
        }

        /// <summary>
        /// Clamps x to -630..630 and y to -175..315 and keeps the current depth; for example (700,
        /// -200) becomes (630, -175).
        /// </summary>
        public void SetPosition(Vector3 position)
        {
            transform.localPosition = new Vector3(Mathf.Clamp(position.x, -630, 630), Mathf.Clamp(position.y, -175f, 315f), transform.localPosition.z);
        }

        public void SetRotation(Quaternion rotation)
        {
            transform.localRotation = rotation;
        }

        /// <summary>
        /// Stops any running move, both the one started by name and the stored handle. It then
        /// applies the target depth at once, so layering is correct during the flight, and only x
        /// and y are interpolated.
        /// </summary>
        public void MoveForTime(Vector3 position, float time, bool force = false, UnityAction finishMoveAction = null)
        {
            StopCoroutine("MoveTo");
            if (moveCoroutine != null)
            {
                StopCoroutine(moveCoroutine);
            }

            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, position.z);

            FinishPosition = position;
            moveCoroutine = StartCoroutine(MoveToForTime(position, time, force, finishMoveAction));
        }

        /// <summary>
        /// Runs a chain of moves and sets FinishPosition to the last point. An empty array throws
        /// at that lookup after the previous move has already been stopped.
        /// </summary>
        public void MoveForTime(Vector3[] position, float time, bool force = false, UnityAction finishMoveAction = null)
        {
            StopCoroutine("MoveTo");
            if (moveCoroutine != null)
            {
                StopCoroutine(moveCoroutine);
            }

            FinishPosition = position[position.Length - 1];
            moveCoroutine = StartCoroutine(MoveToForTime(position, time, force, finishMoveAction));
        }

        /// <summary>
        /// Like MoveForTime, but the coroutine waits for the delay before it begins to move.
        /// </summary>
        public void MoveForTimeWithDelay(Vector3 position, float time, float delay, bool force = false, UnityAction finishMoveAction = null)
        {
            StopCoroutine("MoveTo");
            if (moveCoroutine != null)
            {
                StopCoroutine(moveCoroutine);
            }

            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, position.z);

            FinishPosition = position;
            moveCoroutine = StartCoroutine(MoveToForTimeWithDelay(position, time, delay, force, finishMoveAction));
        }

        /// <summary>
        /// Records the target as FinishRotation and starts the rotation coroutine; the other
        /// overloads do the same for arrays and quaternions, and the array forms take the last
        /// element as the target.
        /// </summary>
        public void RotateForTime(Vector3 rotation, float time, UnityAction finishRotateAction = null)
        {
            StopCoroutine("RotateTo");
            StopCoroutine("RotateToForTime");

            FinishRotation = Quaternion.Euler(rotation);
            StartCoroutine(RotateToForTime(rotation, time, finishRotateAction));
        }

        public void RotateForTime(Vector3[] rotation, float time, UnityAction finishRotateAction = null)
        {
            StopCoroutine("RotateTo");
            StopCoroutine("RotateToForTime");

            FinishRotation = Quaternion.Euler(rotation[rotation.Length - 1]);
            StartCoroutine(RotateToForTime(rotation, time, finishRotateAction));
        }

        public void RotateForTime(Quaternion rotation, float time, UnityAction finishRotateAction = null)
        {
            StopCoroutine("RotateTo");
            StopCoroutine("RotateToForTime");

            FinishRotation = rotation;
            StartCoroutine(RotateToForTime(rotation, time, finishRotateAction));
        }

        public void RotateForTime(Quaternion[] rotation, float time, UnityAction finishRotateAction = null)
        {
            StopCoroutine("RotateTo");
            StopCoroutine("RotateToForTime");

            FinishRotation = rotation[rotation.Length - 1];
            StartCoroutine(RotateToForTime(rotation, time, finishRotateAction));
        }

        /// <summary>
        /// The fraction elapsed/time grows every frame, and Vector3.Lerp clamps it to 1, so once
        /// time has passed the position equals the target and the loop ends. Vector3 inequality
        /// uses Unity's small tolerance, so a near hit also ends it. At 60 fps and time 0.5 this
        /// takes about 30 frames, and the first frame stays at the start because the fraction is 0.
        /// </summary>
        private IEnumerator MoveToForTime(Vector3 position, float time, bool force = false, UnityAction finishMoveAction = null)
        {
            IsMove = true;

            // Force applies the target depth with physics paused, so the Rigidbody2D does not
            // react to the jump.
            if(force)
            {
                Rigidbody.simulated = false;
                transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, position.z);
                Rigidbody.simulated = true;
            }

            Vector3 tempBasePosition = transform.localPosition;
            float currentMoveTime = 0;

            while (transform.localPosition != position)
            {
                // Physics stays off for the whole tween so collisions and gravity cannot fight the
                // interpolation; it is switched on again after the loop.
                if (Rigidbody.simulated)
                {
                    Rigidbody.simulated = false;
                }
                transform.localPosition = Vector3.Lerp(tempBasePosition, position, currentMoveTime / time);
                currentMoveTime += Time.deltaTime;
                yield return null;
            }

            // Flags are reset before the callback runs, so the callback sees a settled card and
            // may start a new move.
            Rigidbody.simulated = true;
            IsMove = false;

            if (finishMoveAction != null)
            {
                finishMoveAction();
            }

            yield break;
        }

        /// <summary>
        /// Each point is a leg of its own that starts from wherever the previous leg ended and
        /// lasts the full time, so three points take three times time.
        /// </summary>
        private IEnumerator MoveToForTime(Vector3[] position, float time, bool force = false, UnityAction finishMoveAction = null)
        {
            IsMove = true;

            for (int i = 0; i < position.Length; i++)
            {
                Vector3 tempBasePosition = transform.localPosition;
                Vector3 tempTargetPosition = position[i];
                float currentMoveTime = 0;

                while (transform.localPosition != tempTargetPosition)
                {
                    if (Rigidbody.simulated)
                    {
                        Rigidbody.simulated = false;
                    }
                    transform.localPosition = Vector3.Lerp(tempBasePosition, tempTargetPosition, currentMoveTime / time);
                    currentMoveTime += Time.deltaTime;
                    yield return null;
                }
            }

            Rigidbody.simulated = true;
            IsMove = false;

            if (finishMoveAction != null)
            {
                finishMoveAction();
            }

            yield break;
        }

        /// <summary>
        /// The start point is captured before the delay, so interpolation begins from where the
        /// card stood when the call was made. IsMove is already true during the wait.
        /// </summary>
        private IEnumerator MoveToForTimeWithDelay(Vector3 position, float time, float delay, bool force = false, UnityAction finishMoveAction = null)
        {
            IsMove = true;

            if (force)
            {
                Rigidbody.simulated = false;
                transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, position.z);
                Rigidbody.simulated = true;
            }

            Vector3 tempBasePosition = transform.localPosition;
            float currentMoveTime = 0;

            yield return new WaitForSeconds(delay);

            while (transform.localPosition != position)
            {
                if (Rigidbody.simulated)
                {
                    Rigidbody.simulated = false;
                }
                transform.localPosition = Vector3.Lerp(tempBasePosition, position, currentMoveTime / time);
                currentMoveTime += Time.deltaTime;
                yield return null;
            }

            Rigidbody.simulated = true;
            IsMove = false;

            if (finishMoveAction != null)
            {
                finishMoveAction();
            }

            yield break;
        }

        /// <summary>
        /// Interpolates from the current rotation each frame toward the target with a growing
        /// fraction, so the turn speeds up and lands exactly on the target once the fraction
        /// reaches 1. This uses world rotation, while SetRotation sets the local rotation.
        /// </summary>
        private IEnumerator RotateToForTime(Vector3 rotation, float time, UnityAction finishRotateAction = null)
        {
            IsMove = true;

            Quaternion tempTargetRotation = Quaternion.Euler(rotation);
            float currentTime = 0;

            while (transform.rotation.eulerAngles != tempTargetRotation.eulerAngles)
            {
                if (Rigidbody.simulated)
                {
                    Rigidbody.simulated = false;
                }
                transform.rotation = Quaternion.Lerp(transform.rotation, tempTargetRotation, currentTime / time);
                currentTime += Time.deltaTime;
                yield return null;
            }

            Rigidbody.simulated = true;
            IsMove = false;

            if (finishRotateAction != null)
            {
                finishRotateAction();
            }

            yield break;
        }

        /// <summary>
        /// Same loop as the Euler overload, with the target already given as a quaternion.
        /// </summary>
        private IEnumerator RotateToForTime(Quaternion rotation, float time, UnityAction finishRotateAction = null)
        {
            IsMove = true;

            float currentTime = 0;

            while (transform.rotation.eulerAngles != rotation.eulerAngles)
            {
                if (Rigidbody.simulated)
                {
                    Rigidbody.simulated = false;
                }
                transform.rotation = Quaternion.Lerp(transform.rotation, rotation, currentTime / time);
                currentTime += Time.deltaTime;
                yield return null;
            }

            Rigidbody.simulated = true;
            IsMove = false;

            if (finishRotateAction != null)
            {
                finishRotateAction();
            }

            yield break;
        }

        /// <summary>
        /// Each Euler target is reached in turn, each step taking up to time seconds, and the
        /// callback runs once after the last.
        /// </summary>
        private IEnumerator RotateToForTime(Vector3[] rotation, float time, UnityAction finishRotateAction = null)
        {
            IsMove = true;

            for (int i = 0; i < rotation.Length; i++)
            {
                Quaternion tempTargetRotation = Quaternion.Euler(rotation[i]);
                float currentTime = 0;

                while (transform.rotation.eulerAngles != tempTargetRotation.eulerAngles)
                {
                    if (Rigidbody.simulated)
                    {
                        Rigidbody.simulated = false;
                    }
                    transform.rotation = Quaternion.Lerp(transform.rotation, tempTargetRotation, currentTime / time);
                    currentTime += Time.deltaTime;
                    yield return null;
                }
            }

            Rigidbody.simulated = true;
            IsMove = false;

            if (finishRotateAction != null)
            {
                finishRotateAction();
            }

            yield break;
        }

        /// <summary>
        /// Quaternion form of the chained rotation, with the same per-step timing.
        /// </summary>
        private IEnumerator RotateToForTime(Quaternion[] rotation, float time, UnityAction finishRotateAction = null)
        {
            IsMove = true;

            for (int i = 0; i < rotation.Length; i++)
            {
                Quaternion tempTargetRotation = rotation[i];
                float currentTime = 0;

                while (transform.rotation.eulerAngles != tempTargetRotation.eulerAngles)
                {
                    if (Rigidbody.simulated)
                    {
                        Rigidbody.simulated = false;
                    }
                    transform.rotation = Quaternion.Lerp(transform.rotation, tempTargetRotation, currentTime / time);
                    currentTime += Time.deltaTime;
                    yield return null;
                }
            }

            Rigidbody.simulated = true;
            IsMove = false;

            if (finishRotateAction != null)
            {
                finishRotateAction();
            }

            yield break;
        }

        #endregion

        #region СОБЫТИЯ

        /// <summary>
        /// Ignored while any window is open unless IsForceClick is set. A playable card is first
        /// re-checked without flipping. If active, it is collected when the controller allows it,
        /// or destroyed when destroy mode is on; a failed attempt counts a misclick. An inactive
        /// playable card does nothing, and a deck card draws the deck's last card instead.
        /// </summary>
        public void OnMouseUp()
        {
            if (!Game.Instance.AnyWindowActive || IsForceClick)
            {
                if (IsPlayable)
                {
                    Check(false);

                    if (IsActive && Effect != null)
                    {
                        // This branch covers a main effect that does not lock the card; a locking
                        // effect falls through to the branch that only acts in destroy mode.
                        if (Effect.Effect != CardEffects.Block && Effect.Effect != CardEffects.KingStamp && Effect.Effect != CardEffects.RedStamp && Effect.Effect != CardEffects.BlackStamp && Effect.Effect != CardEffects.KingChain)
                        {
                            if (GameplayController.Instance.CanBeCollected(this))
                            {
                                // A Burn effect is handled apart because in destroy mode the card
                                // is destroyed at once without applying the effect.
                                if (Effect.Effect != CardEffects.Burn)
                                {
                                    CardSelectionBorderObject.SetActive(false);
                                    CardExtraSelectionBorderObject.SetActive(false);
                                    EnableArrow(false);
                                    // The card state is buffered before any change to the card or
                                    // its effect.
                                    GameplayController.Instance.AddCardsStateToBuffer();
                                    if (IsWildCard)
                                    {
                                        GameplayController.Instance.ResetBuyWildCardButton(true);
                                    }

                                    // Collection waits for the effect's apply callback, so the
                                    // card leaves only after its effect is done.
                                    RemoveEffect(() =>
                                    {
                                        // Wild cards are always collected and use up destroy mode:
                                        // with destroy mode on and a wild card,
                                        // DisableDestroyEffect runs and the card goes to the
                                        // collection instead of being destroyed.
                                        if (!GameplayController.Instance.DestroyEffectAvailable || IsWildCard)
                                        {
                                            if (IsWildCard && GameplayController.Instance.DestroyEffectAvailable)
                                            {
                                                GameplayController.Instance.DisableDestroyEffect(true);
                                            }

                                            AudioController.Instance.PlaySound(AudioKey.CardWithdrawal);
                                            GameplayController.Instance.AddCardToCollection(this);
                                        }
                                        else
                                        {
                                            GameplayController.Instance.DestroyCard(this);
                                        }

                                        // Each card below forgets this card and re-checks with
                                        // rotate true, so a card left with nothing on top turns
                                        // active and flips face up.
                                        for (int i = 0; i < BottomLyingCards.Count; i++)
                                        {
                                            BottomLyingCards[i].TopLyingCards.Remove(this);
                                            BottomLyingCards[i].Check(true);
                                        }

                                        GameplayController.Instance.HighlightAvailableSteps();
                                    }, true);
                                    // The temp effect is applied right after the effect removal is
                                    // requested, without waiting for its callback.
                                    RemoveTempEffect();
                                }
                                else
                                {
                                    EnableArrow(false);
                                    GameplayController.Instance.AddCardsStateToBuffer();

                                    if(GameplayController.Instance.DestroyEffectAvailable)
                                    {
                                        GameplayController.Instance.DestroyCard(this);

                                        for (int i = 0; i < BottomLyingCards.Count; i++)
                                        {
                                            BottomLyingCards[i].TopLyingCards.Remove(this);
                                            BottomLyingCards[i].Check(true);
                                        }

                                        GameplayController.Instance.HighlightAvailableSteps();
                                    }
                                    else
                                    {
                                        // Burn outside destroy mode only strips the effect and
                                        // temp effect; the card stays, and the re-check in
                                        // RemoveEffect updates its state.
                                        RemoveEffect(null, true);
                                        RemoveTempEffect();
                                    }
                                }
                            }
                            else
                            {
                                // The card cannot be collected, so it can leave only through
                                // destroy mode, after its effect is removed.
                                if(GameplayController.Instance.DestroyEffectAvailable)
                                {
                                    EnableArrow(false);
                                    GameplayController.Instance.AddCardsStateToBuffer();

                                    RemoveEffect(() =>
                                    {
                                        GameplayController.Instance.DestroyCard(this);

                                        for (int i = 0; i < BottomLyingCards.Count; i++)
                                        {
                                            BottomLyingCards[i].TopLyingCards.Remove(this);
                                            BottomLyingCards[i].Check(true);
                                        }

                                        GameplayController.Instance.HighlightAvailableSteps();
                                    }, true);
                                    RemoveTempEffect();
                                }
                                else
                                {
                                    // A wrong pick plays the mistake sound, the Drag animation and
                                    // raises the controller's misclick count.
                                    AudioController.Instance.PlaySound(AudioKey.Mistake);
                                    Drag();

                                    GameplayController.Instance.MisclickCount++;
                                }
                            }
                        }
                        else
                        {
                            // A locking effect can be removed only in destroy mode, which then
                            // destroys the card; otherwise the click does nothing.
                            if (GameplayController.Instance.DestroyEffectAvailable)
                            {
                                EnableArrow(false);
                                GameplayController.Instance.AddCardsStateToBuffer();
                                RemoveEffect(() =>
                                {
                                    GameplayController.Instance.DestroyCard(this);

                                    for (int i = 0; i < BottomLyingCards.Count; i++)
                                    {
                                        BottomLyingCards[i].TopLyingCards.Remove(this);
                                        BottomLyingCards[i].Check(true);
                                    }

                                    GameplayController.Instance.HighlightAvailableSteps();
                                }, true);
                                RemoveTempEffect();
                            }
                        }
                    }
                    else if(IsActive && Effect == null)
                    {
                        if (GameplayController.Instance.CanBeCollected(this))
                        {
                            CardSelectionBorderObject.SetActive(false);
                            CardExtraSelectionBorderObject.SetActive(false);
                            EnableArrow(false);
                            GameplayController.Instance.AddCardsStateToBuffer();
                            // With no main effect there is no callback to wait for, so the temp
                            // effect is applied before the card leaves.
                            RemoveTempEffect();
                            if (IsWildCard)
                            {
                                GameplayController.Instance.ResetBuyWildCardButton(true);
                            }

                            if (!GameplayController.Instance.DestroyEffectAvailable || IsWildCard)
                            {
                                if (IsWildCard && GameplayController.Instance.DestroyEffectAvailable)
                                {
                                    GameplayController.Instance.DisableDestroyEffect(true);
                                }

                                AudioController.Instance.PlaySound(AudioKey.CardWithdrawal);
                                GameplayController.Instance.AddCardToCollection(this);
                            }
                            else
                            {
                                GameplayController.Instance.DestroyCard(this);
                            }

                            for (int i = 0; i < BottomLyingCards.Count; i++)
                            {
                                BottomLyingCards[i].TopLyingCards.Remove(this);
                                BottomLyingCards[i].Check(true);
                            }

                            GameplayController.Instance.HighlightAvailableSteps();
                        }
                        else
                        {
                            if(GameplayController.Instance.DestroyEffectAvailable)
                            {
                                EnableArrow(false);
                                GameplayController.Instance.AddCardsStateToBuffer();
                                RemoveTempEffect();
                                GameplayController.Instance.DestroyCard(this);

                                for (int i = 0; i < BottomLyingCards.Count; i++)
                                {
                                    BottomLyingCards[i].TopLyingCards.Remove(this);
                                    BottomLyingCards[i].Check(true);
                                }

                                GameplayController.Instance.HighlightAvailableSteps();
                            }
                            else
                            {
                                AudioController.Instance.PlaySound(AudioKey.Mistake);
                                Drag();

                                GameplayController.Instance.MisclickCount++;
                            }
                        }
                    }
                }
                else if (IsInDeck)
                {
                    EnableArrow(false);
                    AudioController.Instance.PlaySound(AudioKey.CardWithdrawalFromDeck);

                    if(GameplayController.Instance.DestroyEffectAvailable)
                    {
                        GameplayController.Instance.DisableDestroyEffect(true);
                    }

                    GameplayController.Instance.AddCardsStateToBuffer();
                    GameplayController.Instance.AddLastCardInDeckToCollection();
                }
            }
        }

        /// <summary>
        /// Hover shows the normal border when a click would collect and the extra border in destroy
        /// mode, where wild cards still get the normal border. Moving and deck cards get no border.
        /// </summary>
        public void OnMouseEnter()
        {
            if (!Game.Instance.AnyWindowActive || IsForceClick)
            {
                if (IsPlayable)
                {
                    if (IsActive && !IsInDeck && !IsMove)
                    {
                        if (!GameplayController.Instance.DestroyEffectAvailable || IsWildCard)
                        {
                            CardSelectionBorderObject.SetActive(true);
                        }
                        else
                        {
                            CardExtraSelectionBorderObject.SetActive(true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the normal border when the card is hint-highlighted and always hides the
        /// destroy-mode border.
        /// </summary>
        public void OnMouseExit()
        {
            if (!Game.Instance.AnyWindowActive || IsForceClick)
            {
                if (IsPlayable)
                {
                    if (IsActive && !IsInDeck)
                    {
                        if (!IsHighlighting)
                        {
                            CardSelectionBorderObject.SetActive(false);
                        }
                        CardExtraSelectionBorderObject.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Runs each physics step while two card colliders overlap and links the pair in both
        /// directions, with higher layer meaning on top. Cards in the wild deck and equal layers
        /// create no link. The Contains checks keep the lists free of duplicates even though this
        /// fires again and again. Both cards are then re-checked without flipping.
        /// </summary>
        public void OnTriggerStay2D(Collider2D collision)
        {
            if(collision.tag == "Card")
            {
                if(IsPlayable)
                {
                    // The overlapping collider carries GameplayCardColliderEvents, which points
                    // back to its card.
                    GameplayCard collisionCard = collision.GetComponent<GameplayCardColliderEvents>().Card;

                    if (!GameplayController.Instance.CardsInWildDeck.Contains(collisionCard) && !GameplayController.Instance.CardsInWildDeck.Contains(this))
                    {
                        // Only a playable upper card counts as covering this one.
                        if (collisionCard.Layer > Layer)
                        {
                            if (!TopLyingCards.Contains(collisionCard) && collisionCard.IsPlayable)
                            {
                                TopLyingCards.Add(collisionCard);

                                if (!collisionCard.BottomLyingCards.Contains(this))
                                {
                                    collisionCard.BottomLyingCards.Add(this);
                                }

                                collisionCard.Check(false);
                            }
                        }
                        else if (collisionCard.Layer < Layer)
                        {
                            if (!BottomLyingCards.Contains(collisionCard))
                            {
                                BottomLyingCards.Add(collisionCard);

                                if (!collisionCard.TopLyingCards.Contains(this))
                                {
                                    collisionCard.TopLyingCards.Add(this);
                                }

                                collisionCard.Check(false);
                            }
                        }

                        Check(false);
                    }
                }
            }
        }

        #endregion
    }
}
