/*
 * Forwards Unity's mouse-up, mouse-enter, mouse-exit and 2D trigger-stay messages from this
 * collider's object to the assigned GameplayCard, which must be set before any of them arrive.
 */
using UnityEngine;

namespace Solitaire
{
	public class GameplayCardColliderEvents : MonoBehaviour
	{
		[SerializeField]
		private GameplayCard card;

		public GameplayCard Card { get { return card; } set { card = value; } }

		private void OnMouseUp()
		{
			card.OnMouseUp();
		}

		private void OnMouseEnter()
		{
			card.OnMouseEnter();
		}

		private void OnMouseExit()
		{
			card.OnMouseExit();
		}

		private void OnTriggerStay2D(Collider2D collision)
		{
			card.OnTriggerStay2D(collision);
		}
	}
}
