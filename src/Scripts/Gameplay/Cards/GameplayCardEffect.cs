/*
 * Keeps one special effect attached to a gameplay card: its sprite, a countdown shown on both
 * faces, and what happens when the effect fires. Initialize stores the effect, its starting
 * parameter and the owning card, and fills the countdown. After that, LoadAppearance sets the
 * sprites. Callers then either tick the countdown with DecreaseParameter, which calls Apply on
 * reaching zero, or start the apply animation with RequestApply. Apply dispatches to one private
 * routine per effect, and those routines change the shared GameplayController singleton's card
 * lists, currency and deck. Destroy reverses the input lock set by RequestApply, runs the stored
 * callback once and removes the object.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Solitaire
{
	public class GameplayCardEffect : MonoBehaviour
	{
		[Header("Dynamic Values")]
		[SerializeField]
		private CardEffects effect;
		[SerializeField]
		private int effectParameter;
		[Space]
		[SerializeField]
		private GameplayCard cardOwner;
		[Space]
		[SerializeField]
		private int currentEffectParameter;

		[Header("Static Values")]
		[SerializeField]
		private SpriteRenderer cardEffectSpriteRendererBack;
		[SerializeField]
		private SpriteRenderer cardEffectSpriteRendererFront;
		[Space]
		[SerializeField]
		private TMP_Text cardEffectParameterBackText;
		[SerializeField]
		private TMP_Text cardEffectParameterFrontText;
		[Space]
		[SerializeField]
		private List<GameObject> extraImagesObjects;
		[Space]
		[SerializeField]
		private Animator backAnimator;
		[SerializeField]
		private Animator frontAnimator;
		[Space]
		[HideInInspector]
		private UnityAction afterApplyEvent;

		public CardEffects Effect { get { return effect; } set { effect = value; } }
		public int EffectParameter { get { return effectParameter; } set { effectParameter = value; } }

		public GameplayCard CardOwner { get { return cardOwner; } set { cardOwner = value; } }

		public int CurrentEffectParameter
		{
			get
			{
				return currentEffectParameter;
			}
			// The setter clamps negatives to 0 and writes the result to both text labels, so both
			// text fields must be assigned before the first set.
			set
			{
				currentEffectParameter = value;
				if (currentEffectParameter < 0)
					currentEffectParameter = 0;
				CardEffectParameterBackText.text = currentEffectParameter.ToString();
				CardEffectParameterFrontText.text = currentEffectParameter.ToString();
			}
		}

		public SpriteRenderer CardEffectSpriteRendererBack { get { return cardEffectSpriteRendererBack; } set { cardEffectSpriteRendererBack = value; } }
		public SpriteRenderer CardEffectSpriteRendererFront { get { return cardEffectSpriteRendererFront; } set { cardEffectSpriteRendererFront = value; } }

		public TMP_Text CardEffectParameterBackText { get { return cardEffectParameterBackText; } set { cardEffectParameterBackText = value; } }
		public TMP_Text CardEffectParameterFrontText { get { return cardEffectParameterFrontText; } set { cardEffectParameterFrontText = value; } }

		public List<GameObject> ExtraImagesObjects { get { return extraImagesObjects; } set { extraImagesObjects = value; } }

		public Animator BackAnimator { get { return backAnimator; } set { backAnimator = value; } }
		public Animator FrontAnimator { get { return frontAnimator; } set { frontAnimator = value; } }

		public UnityAction AfterApplyEvent { get { return afterApplyEvent; } set { afterApplyEvent = value; } }

		public void Initialize(CardEffects effect, int effectParameter, GameplayCard cardOwner)
		{
			Effect = effect;
			EffectParameter = effectParameter;
			CardOwner = cardOwner;
			// Goes through the property setter, so the labels show the starting value immediately.
			CurrentEffectParameter = EffectParameter;
		}

		public void LoadAppearance()
		{
			Sprite cardEffectSprite;
			// These four effects have one sprite per world. The suffix is (CurrentLevel - 1) /
			// LevelInWorldCount + 1 in integer math, so with 10 levels per world, level 23 gives
			// 22/10 + 1 = "Type 3" and level 10 gives "Type 1". The other effects use a single
			// sprite.
			if (Effect == CardEffects.Dublicat || Effect == CardEffects.Block || Effect == CardEffects.Unblock || Effect == CardEffects.Burn)
				cardEffectSprite = Resources.Load<Sprite>("Textures/Cards/Cards Effects/Card Effect " + ((int)Effect).ToString() + " Type " + (((ProfilesController.Instance.CurrentProfile.CurrentLevel - 1) / Game.Instance.LevelInWorldCount) + 1).ToString());
			else
				cardEffectSprite = Resources.Load<Sprite>("Textures/Cards/Cards Effects/Card Effect " + ((int)Effect).ToString());
			CardEffectSpriteRendererBack.sprite = cardEffectSprite;
			CardEffectSpriteRendererFront.sprite = cardEffectSprite;
			// Both renderers are sized to the card, whatever the loaded sprite's own size is.
			CardEffectSpriteRendererBack.size = Constants.CardSize;
			CardEffectSpriteRendererFront.size = Constants.CardSize;
		}

		public void EnableExtraImage(int index, bool value)
		{
			// Out-of-range indices, including negatives, are ignored rather than throwing.
			if (ExtraImagesObjects.Count > index && index >= 0)
				ExtraImagesObjects[index].SetActive(value);
		}

		public void DecreaseParameter()
		{
			// Because the setter clamps at 0, decrementing from 0 leaves 0, so Apply runs on every
			// call once the countdown has reached zero. For one-shot effects, that is every call
			// after the first firing.
			CurrentEffectParameter -= 1;
			if (CurrentEffectParameter == 0)
			{
				// Apply must run before the reset below: the AddingCard and RemovingCard routines
				// only act while CurrentEffectParameter is 0.
				Apply();
				// These two effects repeat. With EffectParameter 3, they fire on every third
				// decrement. The other effects stay at 0.
				if (Effect == CardEffects.AddingCard || Effect == CardEffects.RemovingCard)
					CurrentEffectParameter = EffectParameter;
			}
		}

		public void RequestApply(UnityAction afterApplyEvent = null)
		{
			AfterApplyEvent = afterApplyEvent;

			// Locks the owner card and shows the UI blocker until Destroy releases both.
			CardOwner.IsPlayable = false;
			CardOwner.CardSelectionBorderObject.SetActive(false);
			GameplayController.Instance.UIEffectsBlockerObject.SetActive(true);

			// A Y rotation of 180 means the card shows its back, so the animator on that face
			// plays. Any other angle uses the front animator.
			if (Mathf.Abs(CardOwner.MainElementsObject.transform.localEulerAngles.y) == 180)
			{
				BackAnimator.enabled = true;
				BackAnimator.Play("Card Effect Apply");
			}
			else
			{
				FrontAnimator.enabled = true;
				FrontAnimator.Play("Card Effect Apply");
			}
		}

		public void Apply()
		{
			// Block has no case here, so applying it does nothing in this method.
			switch(Effect)
			{
				case CardEffects.Coins:
					CreateCoins();
					break;
				case CardEffects.Dublicat:
					CreateDuplicate();
					break;
				case CardEffects.Unblock:
					UnlockBlockCards();
					break;
				case CardEffects.Burn:
					BurnOut();
					break;
				case CardEffects.AddingCard:
					AddCardToThePlayingField();
					break;
				case CardEffects.RemovingCard:
					RemoveCardFromDeck();
					break;
			}
		}

		private void CreateCoins()
		{
			// Takes a moving currency object from the controller and flies 20 coins from this
			// effect's position to the first currency panel's icon.
			CurrencyMovingObject currency = GameplayController.Instance.GetAvailableMovingObject();
			currency.CurrentCurrency.Type = CurrencyTypes.Coins;
			currency.CurrentCurrency.Quantity = 20;
			currency.transform.position = transform.position;

			// The icon's world position is converted into the cards parent's local space, because
			// MoveTo is given this stored local target.
			currency.BufferFinishPosition = GameplayController.Instance.CardsParentObject.transform.InverseTransformPoint(GameplayController.Instance.CurrencyPanels[0].CurrencyIconImage.transform.position);
			currency.Initialize(GameplayController.Instance.CurrencyPanels[0].CurrencyIconImage.sprite, "Gameplay", 2, Vector3.one, Vector2.one * 70);

			currency.MainSpriteRenderer.sortingOrder = 4;
			currency.MoveTo(currency.BufferFinishPosition, 1, Vector3.one, Vector2.one * 30,
				() => GameplayController.Instance.AddCurrency(currency.CurrentCurrency));
		}

		private void CreateDuplicate()
		{
			// The copy takes the owner's place, face and state, but carries a Blank effect.
			GameplayCard card = GameplayController.Instance.CreateCard(CardOwner.transform.localPosition, CardOwner.transform.localRotation, CardOwner.Suit, CardOwner.Value, CardOwner.IsStatic, CardOwner.IsWildCard, CardOwner.IsActive, CardOwner.Layer, false, false, false, CardEffects.Blank, 0);
			for (int i = 0; i < CardOwner.BottomLyingCards.Count; i++)
				CardOwner.BottomLyingCards[i].TopLyingCards.Add(card);
			card.IsPlayable = true;

			GameplayController.Instance.CardsOnThePlayingField.Add(card);
		}

		private void UnlockBlockCards()
		{
			GameplayController.Instance.UnlockAllBlockedCards();
		}

		private void BurnOut()
		{
			GameplayController.Instance.StartCoroutine(GameplayController.Instance.RemoveLastCardInCollection());
		}

		private void AddCardToThePlayingField()
		{
			if (CurrentEffectParameter == 0)
			{
				List<GameplayCard> cardsList = new List<GameplayCard>();
				// Candidates are active field cards that have no effect. If none exist, nothing is
				// created.
				for (int i = 0; i < GameplayController.Instance.CardsOnThePlayingField.Count; i++)
					if (GameplayController.Instance.CardsOnThePlayingField[i].IsActive && GameplayController.Instance.CardsOnThePlayingField[i].Effect == null)
						cardsList.Add(GameplayController.Instance.CardsOnThePlayingField[i]);

				GameplayCard cardParent = null;
				if(cardsList.Count > 0)
					cardParent = cardsList[Random.Range(0, cardsList.Count)];

				if(cardParent != null)
				{
					// The new card sits 25 units below its parent, one layer higher, with a random
					// suit and a random value from Ace upward. Integer Random.Range excludes
					// EnumCount.
					GameplayCard card = GameplayController.Instance.CreateCard(cardParent.transform.localPosition + Vector3.down * 25, cardParent.transform.localRotation, (CardSuits)Random.Range(0, (int)CardSuits.EnumCount), (CardValues)Random.Range((int)CardValues.Ace, (int)CardValues.EnumCount), cardParent.IsStatic, cardParent.IsWildCard, cardParent.IsActive, cardParent.Layer + 1, false, false, false, CardEffects.Blank, 0);
					cardParent.TopLyingCards.Add(card);
					// The parent is now covered by the new card, so it is deactivated.
					cardParent.IsActive = false;
					card.IsPlayable = true;
					card.PlayAnimation("Effective Emergence Active");

					GameplayController.Instance.CardsOnThePlayingField.Add(card);
				}
			}
		}

		private void RemoveCardFromDeck()
		{
			if (CurrentEffectParameter == 0 && GameplayController.Instance.CardsInDeck.Count > 0)
			{
				// The last card in CardsInDeck is removed from both the full card list and the
				// deck list before its animation plays.
				GameplayCard card = GameplayController.Instance.CardsInDeck[GameplayController.Instance.CardsInDeck.Count - 1];
				GameplayController.Instance.Cards.Remove(card);
				GameplayController.Instance.CardsInDeck.Remove(card);
				card.PlayAnimation("Effective Disappearance Deactivate");
			}
		}

		public void Destroy()
		{
			// Undoes the lock from RequestApply before the callback runs, so the callback sees the
			// card as playable again.
			CardOwner.IsPlayable = true;
			GameplayController.Instance.UIEffectsBlockerObject.SetActive(false);

			if(AfterApplyEvent != null)
			{
				AfterApplyEvent.Invoke();
				AfterApplyEvent = null;
			}
			
			// Any exception raised by destroying the GameObject is swallowed.
			try { Destroy(gameObject); }
			catch { }
		}
	}
}
