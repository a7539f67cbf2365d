/*
 * Moves a sprite object from where it is to a target over a set time, optionally scaling it and
 * resizing its SpriteRenderer, then runs a callback and deactivates itself. Initialize sets
 * sprite, sorting, size and scale and activates the object, since Unity cannot start a coroutine
 * on an inactive object. The parameterless and bool MoveTo overloads use the inspector defaults
 * and leave the renderer size alone. The five-argument overload takes explicit values. IsMove is
 * true from the start of a move until its end.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

namespace Solitaire
{
    public class MovingObject : MonoBehaviour
    {
        #region Fields
        [SerializeField]
        private SpriteRenderer mainSpriteRenderer = null;

        [Space]
        [SerializeField]
        private Animator animator = null;

        [Header("Default Value")]
        [Space]
        [SerializeField]
        private Vector3 defaultStartPosition = Vector3.zero;

        [Space]
        [SerializeField]
        private Vector3 defaultFinishPosition = Vector3.zero;

        [Space]
        [SerializeField]
        private float defaultTime = 1;

        [Space]
        [SerializeField]
        private Vector3 defaultFinishScale = Vector3.one;

        [Space]
        [SerializeField]
        private Vector3 defaultFinishSize = Vector3.one;

        [Space]
        [SerializeField]
        private UnityEvent defaultFinishMoveEvent = null;

        [Space]
        [Header("Buffer")]
        [SerializeField]
        private Vector3 bufferFinishPosition = Vector3.zero;

        [Space]
        [SerializeField]
        private bool isMove = false;
        #endregion

        #region Properties
        public SpriteRenderer MainSpriteRenderer
        {
            get
            {
                return mainSpriteRenderer;
            }
            set
            {
                mainSpriteRenderer = value;
            }
        }
        public Animator Animator
        {
            get
            {
                return animator;
            }
            set
            {
                animator = value;
            }
        }
        public Vector3 DefaultStartPosition
        {
            get
            {
                return defaultStartPosition;
            }
            set
            {
                defaultStartPosition = value;
            }
        }
        public Vector3 DefaultFinishPosition
        {
            get
            {
                return defaultFinishPosition;
            }
            set
            {
                defaultFinishPosition = value;
            }
        }
        public float DefaultTime
        {
            get
            {
                return defaultTime;
            }
            set
            {
                defaultTime = value;
            }
        }
        public Vector3 DefaultFinishScale
        {
            get
            {
                return defaultFinishScale;
            }
            set
            {
                defaultFinishScale = value;
            }
        }
        public Vector3 DefaultFinishSize
        {
            get
            {
                return defaultFinishSize;
            }
            set
            {
                defaultFinishSize = value;
            }
        }
        public UnityEvent DefaultFinishMoveEvent
        {
            get
            {
                return defaultFinishMoveEvent;
            }
            set
            {
                defaultFinishMoveEvent = value;
            }
        }
        public Vector3 BufferFinishPosition
        {
            get
            {
                return bufferFinishPosition;
            }
            set
            {
                bufferFinishPosition = value;
            }
        }
        public bool IsMove
        {
            get
            {
                return isMove;
            }
            set
            {
                isMove = value;
            }
        }
        #endregion

        #region Main methods
        /// <summary>
        /// Call this before any MoveTo: it activates the object, which the end of every move
        /// deactivates.
        /// </summary>
        public void Initialize(Sprite sprite, string sortingLayerName, int sortingOrder, Vector3 startScale, Vector2 startSize)
        {
            MainSpriteRenderer.sprite = sprite;
            MainSpriteRenderer.sortingLayerName = sortingLayerName;
            MainSpriteRenderer.sortingOrder = sortingOrder;
            MainSpriteRenderer.size = startSize;
            transform.localScale = startScale;

            gameObject.SetActive(true);
        }
        public void PlayAnimation(string animationName)
        {
            Animator.enabled = true;
            Animator.Play(animationName);
        }

        public void MoveTo()
        {
            // The callback wraps DefaultFinishMoveEvent, so that event fires at the end of each
            // default move.
            StartCoroutine(MoveToTarget(DefaultFinishPosition, DefaultTime, DefaultFinishScale, delegate { DefaultFinishMoveEvent.Invoke(); }));
        }
        public void MoveTo(bool resetToStartPosition)
        {
            // Without the reset, the move starts from wherever the object currently is.
            if (resetToStartPosition)
            {
                transform.localPosition = DefaultStartPosition;
            }

            // Unlike the five-argument overload, neither default overload stops coroutines that
            // are already running.
            StartCoroutine(MoveToTarget(DefaultFinishPosition, DefaultTime, DefaultFinishScale, delegate { DefaultFinishMoveEvent.Invoke(); }));
        }
        public void MoveTo(Vector3 targetPosition, float time, Vector3 finishScale, Vector2 finishSize, UnityAction finishMoveAction)
        {
            // Scale is reset to 1 before the coroutine captures it as the start scale. Every
            // explicit move therefore grows or shrinks from scale 1 rather than from where a
            // previous move ended.
            transform.localScale = Vector3.one;

            StopAllCoroutines();
            StartCoroutine(MoveToTarget(targetPosition, time, finishScale, finishSize, finishMoveAction));
        }
        /// <summary>
        /// Start values are captured once, and each frame interpolates from them by elapsed/time,
        /// so the motion is linear in time. For example, with time 0.5, the object is halfway 0.25
        /// s after the 0.15 s delay.
        /// </summary>
        private IEnumerator MoveToTarget(Vector3 targetPosition, float time, Vector3 finishScale, Vector2 finishSize, UnityAction finishMoveAction)
        {
            IsMove = true;

            Vector3 tempBasePosition = transform.localPosition;
            Vector3 tempBaseScale = transform.localScale;
            Vector2 tempBaseSize = MainSpriteRenderer.size;
       
            float currentMoveTime = 0;

            yield return new WaitForSeconds(0.15f);

            // Lerp clamps its factor to 1, so after time seconds the position equals the target
            // and the loop ends. If the object already sits on the target, the loop is skipped and
            // scale and size stay as they were.
            while (transform.localPosition != targetPosition)
            {
                transform.localPosition = Vector3.Lerp(tempBasePosition, targetPosition, currentMoveTime / time);
                transform.localScale = Vector3.Lerp(tempBaseScale, finishScale, currentMoveTime / time);
                MainSpriteRenderer.size = Vector2.Lerp(tempBaseSize, finishSize, currentMoveTime / time);

                // Time is added after applying, so the first frame uses factor 0 and starts
                // exactly at the captured position.
                currentMoveTime += Time.deltaTime;
                yield return null;
            }

            IsMove = false;
        
            if (finishMoveAction != null)
            {
                finishMoveAction();
            }

            // Deactivating also ends any other coroutine on the object. It has to be activated
            // again, for example by Initialize, before it can move.
            gameObject.SetActive(false);
        }
        /// <summary>
        /// Same flow as the five-argument version, without touching the renderer size.
        /// </summary>
        private IEnumerator MoveToTarget(Vector3 targetPosition, float time, Vector3 finishScale, UnityAction finishMoveAction)
        {
            IsMove = true;

            Vector3 tempBasePosition = transform.localPosition;
            Vector3 tempBaseScale = transform.localScale;

            float currentMoveTime = 0;

            yield return new WaitForSeconds(0.15f);

            while (transform.localPosition != targetPosition)
            {
                transform.localPosition = Vector3.Lerp(tempBasePosition, targetPosition, currentMoveTime / time);
                transform.localScale = Vector3.Lerp(tempBaseScale, finishScale, currentMoveTime / time);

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
