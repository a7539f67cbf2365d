/*
 * Holds a serializable snapshot of one card: its local placement, suit and value, state flags,
 * layer and effect settings. A snapshot can be built from a live GameplayCard, copied from another
 * snapshot, or filled from explicit arguments. The private fields carry SerializeField so Unity
 * stores them, and the properties only read and write those fields.
 */
using UnityEngine;

namespace Solitaire
{
	[System.Serializable]
	public class GameplayCardState
	{
		[SerializeField]
		private Vector3 position;
		[SerializeField]
		private Quaternion rotation;
		[SerializeField]
		private Quaternion mainElementsRotation;
		[SerializeField]
		private CardSuits suit;
		[SerializeField]
		private CardValues value;
		[SerializeField]
		private bool isStatic;
		[SerializeField]
		private bool isWildCard;
		[Space]
		[SerializeField]
		private bool isActive;
		[SerializeField]
		private int layer;
		[Space]
		[SerializeField]
		private bool isPlayable;
		[SerializeField]
		private bool isInDeck;
		[Space]
		[SerializeField]
		private CardEffects effect;
		[SerializeField]
		private int effectParameter;
		[SerializeField]
		private CardEffects extraEffect;
		[SerializeField]
		private int extraEffectParameter;
		[SerializeField]
		private int currentEffectParameter;
		[SerializeField]
		private CardTempEffects tempEffect;

		public Vector3 Position { get { return position; } set { position = value; } }
		public Quaternion Rotation { get { return rotation; } set { rotation = value; } }
		public Quaternion MainElementsRotation { get { return mainElementsRotation; } set { mainElementsRotation = value; } }
		public CardSuits Suit { get { return suit; } set { suit = value; } }
		public CardValues Value { get { return value; } set { this.value = value; } }
		public bool IsStatic { get { return isStatic; } set { isStatic = value; } }
		public bool IsWildCard { get { return isWildCard; } set { isWildCard = value; } }
		public bool IsActive { get { return isActive; } set { isActive = value; } }
		public int Layer { get { return layer; } set { layer = value; } }
		public bool IsPlayable { get { return isPlayable; } set { isPlayable = value; } }
		public bool IsInDeck { get { return isInDeck; } set { isInDeck = value; } }
		public CardEffects Effect { get { return effect; } set { effect = value; } }
		public int EffectParameter { get { return effectParameter; } set { effectParameter = value; } }
		public CardEffects ExtraEffect { get { return extraEffect; } set { extraEffect = value; } }
		public int ExtraEffectParameter { get { return extraEffectParameter; } set { extraEffectParameter = value; } }
		public int CurrentEffectParameter { get { return currentEffectParameter; } set { currentEffectParameter = value; } }
		public CardTempEffects TempEffect { get { return tempEffect; } set { tempEffect = value; } }

		/// <summary>
		/// Starts from identity rotations, Hearts, Ace and blank effects. IsPlayable, IsInDeck and
		/// CurrentEffectParameter are never assigned here, so they keep their field defaults of
		/// false, false and 0.
		/// </summary>
		public GameplayCardState()
		{
			Position = Vector3.zero;
			Rotation = Quaternion.Euler(Vector3.zero);
			MainElementsRotation = Quaternion.Euler(Vector3.zero);
			Suit = CardSuits.Hearts;
			Value = CardValues.Ace;
			IsStatic = false;
			IsWildCard = false;
			IsActive = false;
			Layer = 0;
			Effect = CardEffects.Blank;
			EffectParameter = 0;
			ExtraEffect = CardEffects.Blank;
			ExtraEffectParameter = 0;
			TempEffect = CardTempEffects.Blank;
		}

		/// <summary>
		/// Matches the next constructor except that it takes no isPlayable or isInDeck, so both
		/// stay false. The trailing effect arguments are optional and default to Blank or 0.
		/// </summary>
		public GameplayCardState(Vector3 position, Quaternion rotation, Quaternion mainElementsRotation, CardSuits suit, CardValues value, bool isStatic, bool isWildCard, bool isActive, int layer, CardEffects effect, int effectParameter, CardEffects extraEffect = CardEffects.Blank, int extraEffectParameter = 0, int currentEffectParameter = 0, CardTempEffects tempEffect = CardTempEffects.Blank)
		{
			Position = position;
			Rotation = rotation;
			MainElementsRotation = mainElementsRotation;
			Suit = suit;
			Value = value;
			IsStatic = isStatic;
			IsWildCard = isWildCard;
			IsActive = isActive;
			Layer = layer;
			Effect = effect;
			EffectParameter = effectParameter;
			ExtraEffect = extraEffect;
			ExtraEffectParameter = extraEffectParameter;
			CurrentEffectParameter = currentEffectParameter;
			TempEffect = tempEffect;
		}

		public GameplayCardState(Vector3 position, Quaternion rotation, Quaternion mainElementsRotation, CardSuits suit, CardValues value, bool isStatic, bool isWildCard, bool isActive, int layer, bool isPlayable, bool isInDeck, CardEffects effect, int effectParameter, CardEffects extraEffect = CardEffects.Blank, int extraEffectParameter = 0, int currentEffectParameter = 0, CardTempEffects tempEffect = CardTempEffects.Blank)
		{
			Position = position;
			Rotation = rotation;
			MainElementsRotation = mainElementsRotation;
			Suit = suit;
			Value = value;
			IsStatic = isStatic;
			IsWildCard = isWildCard;
			IsActive = isActive;
			Layer = layer;
			IsPlayable = isPlayable;
			IsInDeck = isInDeck;
			Effect = effect;
			EffectParameter = effectParameter;
			ExtraEffect = extraEffect;
			ExtraEffectParameter = extraEffectParameter;
			CurrentEffectParameter = currentEffectParameter;
			TempEffect = tempEffect;
		}

		/// <summary>
		/// Captures the current state of a live card so it can be stored or restored later.
		/// </summary>
		public GameplayCardState(GameplayCard card)
		{
			// While the card is moving, the snapshot records the position and rotation it is
			// heading to rather than where it is mid-flight, and it resets the main elements
			// rotation to identity instead of reading it from the object.
			if (card.IsMove)
			{
				Position = card.FinishPosition;
				Rotation = card.FinishRotation;
				MainElementsRotation = Quaternion.Euler(Vector3.zero);
			}
			else
			{
				// When the card is at rest, the transform values are local, so they are relative
				// to the card's parent.
				Position = card.transform.localPosition;
				Rotation = card.transform.localRotation;
				MainElementsRotation = card.MainElementsObject.transform.localRotation;
			}
			Suit = card.Suit;
			Value = card.Value;
			IsStatic = card.IsStatic;
			IsWildCard = card.IsWildCard;
			IsActive = card.IsActive;
			Layer = card.Layer;
			IsPlayable = card.IsPlayable;
			IsInDeck = card.IsInDeck;
			// With no main effect, the snapshot stores Blank and zero parameters.
			// CurrentEffectParameter is read only from the main effect.
			if(card.Effect != null)
			{
				Effect = card.Effect.Effect;
				EffectParameter = card.Effect.EffectParameter;
				CurrentEffectParameter = card.Effect.CurrentEffectParameter;
			}
			else
			{
				Effect = CardEffects.Blank;
				EffectParameter = 0;
				CurrentEffectParameter = 0;
			}
			// The extra effect keeps its type and base parameter but no current parameter, so
			// restoring from this snapshot gives the extra effect no running value.
			if(card.ExtraEffect != null)
			{
				ExtraEffect = card.ExtraEffect.Effect;
				ExtraEffectParameter = card.ExtraEffect.EffectParameter;
			}
			else
			{
				ExtraEffect = CardEffects.Blank;
				ExtraEffectParameter = 0;
			}
			// Only the temporary effect's type is stored; no parameter is kept for it.
			if (card.TempEffect != null)
				TempEffect = card.TempEffect.Effect;
			else
				TempEffect = CardTempEffects.Blank;
		}

		/// <summary>
		/// Copies every field of another snapshot, including IsPlayable and IsInDeck, which the
		/// argument constructor above leaves at false.
		/// </summary>
		public GameplayCardState(GameplayCardState card)
		{
			Position = card.Position;
			Rotation = card.Rotation;
			MainElementsRotation = card.MainElementsRotation;
			Suit = card.Suit;
			Value = card.Value;
			IsStatic = card.IsStatic;
			IsWildCard = card.IsWildCard;
			IsActive = card.IsActive;
			Layer = card.Layer;
			IsPlayable = card.IsPlayable;
			IsInDeck = card.IsInDeck;
			Effect = card.Effect;
			EffectParameter = card.EffectParameter;
			CurrentEffectParameter = card.CurrentEffectParameter;
			ExtraEffect = card.ExtraEffect;
			ExtraEffectParameter = card.ExtraEffectParameter;
			TempEffect = card.TempEffect;
		}
	}
}
