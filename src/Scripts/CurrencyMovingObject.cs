/*
 * A MovingObject that carries a Currency and plays a sound matching its type when it starts
 * flying. Its MoveTo has the same signature as the base five-argument MoveTo and runs its own copy
 * of the movement coroutine, using the inherited sprite renderer and IsMove flag.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

namespace Solitaire
{
    public class CurrencyMovingObject : MovingObject
    {
        #region Fields
        [Space]
        [SerializeField]
        private Currency currentCurrency;
        #endregion

        #region Properties
        public Currency CurrentCurrency
        {
            get
            {
                return currentCurrency;
            }
            set
            {
                currentCurrency = value;
            }
        }
        #endregion

        #region Main methods
        public void MoveTo(Vector3 targetPosition, float time, Vector3 finishScale, Vector2 finishSize, UnityAction finishMoveAction)
        {
            transform.localScale = Vector3.one;

            // Coins get the CoinMove sound; every other currency type gets ResourceMove.
            if (CurrentCurrency.Type == CurrencyTypes.Coins)
            {
                AudioController.Instance.PlaySound(AudioKey.CoinMove);
            }
            else
            {
                AudioController.Instance.PlaySound(AudioKey.ResourceMove);
            }

            // Stopping earlier coroutines first means a second call restarts the flight from the
            // current position instead of running two flights at once.
            StopAllCoroutines();
            StartCoroutine(MoveToTarget(targetPosition, time, finishScale, finishSize, finishMoveAction));
        }
        private IEnumerator MoveToTarget(Vector3 targetPosition, float time, Vector3 finishScale, Vector2 finishSize, UnityAction finishMoveAction)
        {
            IsMove = true;

            Vector3 tempBasePosition = transform.localPosition;
            Vector3 tempBaseScale = transform.localScale;
            Vector2 tempBaseSize = MainSpriteRenderer.size;

            float currentMoveTime = 0;

            yield return new WaitForSeconds(0.15f);

            // The loop ends once Lerp, which clamps its factor to 1, has put the object exactly on
            // the target. The callback then runs and the object is deactivated.
            while (transform.localPosition != targetPosition)
            {
                transform.localPosition = Vector3.Lerp(tempBasePosition, targetPosition, currentMoveTime / time);
                transform.localScale = Vector3.Lerp(tempBaseScale, finishScale, currentMoveTime / time);
                MainSpriteRenderer.size = Vector2.Lerp(tempBaseSize, finishSize, currentMoveTime / time);

                currentMoveTime += Time.deltaTime;
                yield return null;
            }

            IsMove = false;

            if (finishMoveAction != null)
            {
                finishMoveAction();
            }

            gameObject.SetActive(false);
        }
        #endregion
    }
}
