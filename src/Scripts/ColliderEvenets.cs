/*
 * Relays Unity's mouse and 2D trigger callbacks on this GameObject to Event fields set up in the
 * inspector, so listeners can be wired without subclassing. Mouse callbacks pass null as their
 * argument; the trigger callback passes the other Collider2D.
 */
using UnityEngine;

namespace Solitaire
{
    public class ColliderEvenets : MonoBehaviour
    {
        #region Fields
        /// <summary>
        /// Each field is a UnityEvent&lt;object&gt;; its listeners receive whatever payload the
        /// matching Unity callback below passes.
        /// </summary>
        [Space]
        [Header("Events")]
        [SerializeField]
        private Event onMouseDownEvent;

        [Space]
        [SerializeField]
        private Event onMouseEnterEvent;

        [Space]
        [SerializeField]
        private Event onMouseExitEvent;

        [Space]
        [SerializeField]
        private Event onTriggerStay2DEvent;
        #endregion

        #region Properties
        /// <summary>
        /// Assigning a property replaces the whole event object, so listeners registered on the
        /// previous instance stop being called.
        /// </summary>
        public Event OnMouseDownEvent
        {
            get
            {
                return onMouseDownEvent;
            }
            set
            {
                onMouseDownEvent = value;
            }
        }
        public Event OnMouseEnterEvent
        {
            get
            {
                return onMouseEnterEvent;
            }
            set
            {
                onMouseEnterEvent = value;
            }
        }
        public Event OnMouseExitEvent
        {
            get
            {
                return onMouseExitEvent;
            }
            set
            {
                onMouseExitEvent = value;
            }
        }
        public Event OnTriggerStay2DEvent
        {
            get
            {
                return onTriggerStay2DEvent;
            }
            set
            {
                onTriggerStay2DEvent = value;
            }
        }
        #endregion

        #region Unity methods
        private void OnMouseDown()
        {
            // Unity sends OnMouseDown, OnMouseEnter and OnMouseExit only when this GameObject has
            // a collider; they carry no data, so null is passed.
            OnMouseDownEvent.Invoke(null);
        }
        private void OnMouseEnter()
        {
            OnMouseEnterEvent.Invoke(null);
        }
        private void OnMouseExit()
        {
            OnMouseExitEvent.Invoke(null);
        }
        private void OnTriggerStay2D(Collider2D collision)
        {
            // Unity calls this every physics step for each collider staying inside the trigger, so
            // listeners can run many times per second.
            OnTriggerStay2DEvent.Invoke(collision);
        }
        #endregion
    }
}
