/*
 * Handles a temporary effect on a gameplay card: it picks the effect's sprite and, when Apply is
 * called, runs one of four actions on the shared GameplayController. These actions reveal inactive
 * field cards, fly coins to the currency panel, add random face-down cards to the deck, or pick
 * one of those three at random. Setting Effect reloads the sprites right away, so the renderers
 * must be assigned before Initialize runs. When the controller's Buffs contains 12, the card
 * counts are doubled and the coin reward goes from 50 to 100.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Solitaire
{
	public class GameplayCardTempEffect : MonoBehaviour
	{
		[Header("Dynamic Values")]
		[SerializeField]
		private CardTempEffects effect;
		[Space]
		[SerializeField]
		private GameplayCard cardOwner;

		[Space]
		[Header("Static Values")]
		[SerializeField]
		private SpriteRenderer cardEffectSpriteRendererBack;
		[SerializeField]
		private SpriteRenderer cardEffectSpriteRendererFront;

		/// <summary>
		/// Assigning Effect reloads the sprites as a side effect.
		/// </summary>
		public CardTempEffects Effect { get { return effect; } set { effect = value; LoadAppearance(); } }

		public GameplayCard CardOwner { get { return cardOwner; } set { cardOwner = value; } }

		public SpriteRenderer CardEffectSpriteRendererBack { get { return cardEffectSpriteRendererBack; } set { cardEffectSpriteRendererBack = value; } }
		public SpriteRenderer CardEffectSpriteRendererFront { get { return cardEffectSpriteRendererFront; } set { cardEffectSpriteRendererFront = value; } }

		public void Initialize(CardTempEffects effect, GameplayCard cardOwner)
		{
			Effect = effect;
			CardOwner = cardOwner;
		}

		public void LoadAppearance()
		{
			Sprite cardEffectSprite = Resources.Load<Sprite>("Textures/Cards/Cards Temp Effects/Card Temp Effect " + ((int)Effect).ToString());

			CardEffectSpriteRendererBack.sprite = cardEffectSprite;
			CardEffectSpriteRendererFront.sprite = cardEffectSprite;
			CardEffectSpriteRendererBack.size = Constants.CardSize;
			CardEffectSpriteRendererFront.size = Constants.CardSize;
		}

		public void Apply()
		{
			switch(Effect)
			{
				case CardTempEffects.Disclose:
					DiscloseCards(2);
					break;
				case CardTempEffects.Coins:
					CreateCoins();
					break;
				case CardTempEffects.AddingCard:
					CreateDeckCards(2);
					break;
				case CardTempEffects.Enigma:
					ApplyRandomEffect();
					break;
			}
		}

		private void DiscloseCards(int cardCount)
		{
			System.Random rand = new System.Random();

			List<GameplayCard> inactiveCards = GameplayController.Instance.GetAllInactiveCardsOnThePlayingField();
			if (GameplayController.Instance.Buffs.Contains(12))
				cardCount *= 2;

			// Each pass moves the current first card to a random index among the remaining ones,
			// which reorders the list before cards are picked from the front.
			for (int i = 0; i < inactiveCards.Count; i++)
			{
				GameplayCard card = inactiveCards[0];
				inactiveCards.RemoveAt(0);
				inactiveCards.Insert(rand.Next(inactiveCards.Count), card);
			}

			// Enables up to cardCount cards. For example, with buff 12 a count of 2 becomes 4, and
			// with only 3 inactive cards all 3 are enabled.
			if (inactiveCards.Count >= cardCount)
			{
				for (int i = 0; i < cardCount; i++)
					inactiveCards[i].Enable();
			}
			else
			{
				for (int i = 0; i < inactiveCards.Count; i++)
					inactiveCards[i].Enable();
			}
		}

		private void CreateCoins()
		{
			CurrencyMovingObject currency = GameplayController.Instance.GetAvailableMovingObject();
			currency.CurrentCurrency.Type = CurrencyTypes.Coins;
			// Same flight as in GameplayCardEffect, but worth 50 coins, or 100 with buff 12, and
			// it ends at size 40.
			currency.CurrentCurrency.Quantity = GameplayController.Instance.Buffs.Contains(12) ? 100 : 50;
			currency.transform.position = transform.position;

			currency.BufferFinishPosition = GameplayController.Instance.CardsParentObject.transform.InverseTransformPoint(GameplayController.Instance.CurrencyPanels[0].CurrencyIconImage.transform.position);
			currency.Initialize(GameplayController.Instance.CurrencyPanels[0].CurrencyIconImage.sprite, "Gameplay", 2, Vector3.one, Vector2.one * 70);

			currency.MainSpriteRenderer.sortingOrder = 4;
			currency.MoveTo(currency.BufferFinishPosition, 1, Vector3.one, Vector2.one * 40,
				() => GameplayController.Instance.AddCurrency(currency.CurrentCurrency));
		}

		private void CreateDeckCards(int cardCount)
		{
			// Per-card offset: the deck's full size divided by the level's configured deck card
			// count. Each new card is placed at DeckCardPosition plus this offset times the
			// current deck count, so the cards stack.
			Vector3 cardChange = GameplayController.Instance.DeckSize / GameplayController.Instance.Level.CardsInDeckCount;

			if (GameplayController.Instance.Buffs.Contains(12))
				cardCount *= 2;

			for(int i = 0; i < cardCount; i++)
			{
				// Created face down (rotated 180 on Y) as a Clubs Ace on the layer equal to the
				// current deck count. Its suit and value are then replaced with random ones.
				GameplayCard card = GameplayController.Instance.CreateCard(GameplayController.Instance.DeckCardPosition + cardChange * GameplayController.Instance.CardsInDeck.Count, Quaternion.Euler(Vector3.up * 180), CardSuits.Clubs, CardValues.Ace, false, false, false, GameplayController.Instance.CardsInDeck.Count, false, true, true, CardEffects.Blank, 0);
				card.Suit = (CardSuits)Random.Range(0, (int)CardSuits.EnumCount);
				card.Value = (CardValues)Random.Range((int)CardValues.Ace, (int)CardValues.EnumCount);
				card.PlayAnimation("Effective Emergence Deactive");

				// Adding the card after placing it raises the deck count, so the next card goes
				// one offset further along.
				GameplayController.Instance.CardsInDeck.Add(card);
			}
		}

		private void ApplyRandomEffect()
		{
			// A roll of 0 re-rolls by recursion, so in the end each of the three actions is
			// equally likely.
			switch(Random.Range(0, 4))
			{
				case 0:
					ApplyRandomEffect();
					break;
				case 1:
					DiscloseCards(2);
					break;
				case 2:
					CreateCoins();
					break;
				case 3:
					CreateDeckCards(2);
					break;
			}
		}
	}
}
