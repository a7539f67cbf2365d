/*
 * Tints a TextMeshPro label to follow a button's pointer state, and can also pulse the object's
 * scale. Unity's EventSystem calls the four pointer handlers, which share the OnHover and
 * OnPressed flags so each event can pick its color from what came before; for example, releasing
 * while still over the button gives Hover, not Normal. OnDisabled blocks all four handlers and is
 * changed only by Enabled and Disabled, which also switch the linked Button's interactable flag.
 * Pulsate is a separate endless coroutine that the caller starts and stops.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using System.Collections;

namespace Solitaire
{
    public class ButtonTextState : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        #region Fields
        [SerializeField]
        private TMP_Text buttonText = null;

        [SerializeField]
        private Button currentButton = null;

        [Space]
        [Header("Colors")]
        [SerializeField]
        private Color normal;
        [SerializeField]
        private Color hover;
        [SerializeField]
        private Color pressed;
        [SerializeField]
        private Color disable;

        /// <summary>
        /// These flags carry pointer state from one event to the next. OnHover and OnPressed are
        /// cleared in OnEnable, in Enabled, and on the matching exit or release, while OnDisabled
        /// stays set until Enabled is called.
        /// </summary>
        [HideInInspector]
        private bool onNormal = false;
        [HideInInspector]
        private bool onHover = false;
        [HideInInspector]
        private bool onPressed = false;
        [HideInInspector]
        private bool onDisabled = false;
        #endregion

        #region Properties
        public TMP_Text ButtonText
        {
            get
            {
                return buttonText;
            }
            set
            {
                buttonText = value;
            }
        }
        public Button CurrentButton
        {
            get
            {
                return currentButton;
            }
            set
            {
                currentButton = value;
            }
        }
        public Color Normal
        {
            get
            {
                return normal;
            }
            set
            {
                normal = value;
            }
        }
        public Color Hover
        {
            get
            {
                return hover;
            }
            set
            {
                hover = value;
            }
        }
        public Color Pressed
        {
            get
            {
                return pressed;
            }
            set
            {
                pressed = value;
            }
        }
        public Color Disable
        {
            get
            {
                return disable;
            }
            set
            {
                disable = value;
            }
        }
        public bool OnNormal
        {
            get
            {
                return onNormal;
            }
            set
            {
                onNormal = value;
            }
        }
        public bool OnHover
        {
            get
            {
                return onHover;
            }
            set
            {
                onHover = value;
            }
        }
        public bool OnPressed
        {
            get
            {
                return onPressed;
            }
            set
            {
                onPressed = value;
            }
        }
        public bool OnDisabled
        {
            get
            {
                return onDisabled;
            }
            set
            {
                onDisabled = value;
            }
        }
        #endregion

        #region Unity methods
        private void OnEnable()
        {
            // Pointer events are not delivered while the object is inactive, so a release or exit
            // can be missed. Reapplying the color and clearing the two transient flags stops a
            // re-shown button from staying tinted. OnDisabled is kept, so a disabled button shows
            // Disable again.
            ButtonText.color = OnDisabled ? Disable : Normal;

            OnHover = false;
            OnPressed = false;
        }
        #endregion

        #region Main methods
        public void OnPointerDown(PointerEventData eventData)
        {
            if (!OnDisabled)
            {
                ButtonText.color = Pressed;
                OnPressed = true;

                // The click sound plays on press, not on release, and only for an enabled button.
                AudioController.Instance.PlaySound(AudioKey.Click1);
            }
        }
        public void OnPointerUp(PointerEventData eventData)
        {
            if (!OnDisabled)
            {
                // Hover is still true when the pointer is released over the button, so the text
                // returns to Hover; a release outside falls back to Normal.
                if (OnHover)
                {
                    ButtonText.color = Hover;
                }
                else
                {
                    ButtonText.color = Normal;
                }

                OnPressed = false;
            }
        }
        public void OnPointerEnter(PointerEventData eventData)
        {
            if (!OnDisabled)
            {
                // OnPressed is still true here when the pointer was pressed on this button, moved
                // out and came back while held, so the text shows Pressed again instead of Hover.
                if (OnPressed)
                {
                    ButtonText.color = Pressed;
                }
                else
                {
                    ButtonText.color = Hover;
                }

                OnHover = true;
            }
        }
        public void OnPointerExit(PointerEventData eventData)
        {
            if (!OnDisabled)
            {
                // Leaving shows Normal even while the pointer is held. OnPressed stays set, so
                // re-entering restores Pressed.
                ButtonText.color = Normal;
                OnHover = false;
            }
        }

        public void Enabled()
        {
            OnPressed = false;
            OnHover = false;
            OnDisabled = false;

            if (ButtonText != null)
            {
                ButtonText.color = normal;
            }
            if (CurrentButton != null)
            {
                CurrentButton.interactable = true;
            }
        }
        public void Disabled()
        {
            ButtonText.color = Disable;
            OnDisabled = true;

            if (CurrentButton != null)
            {
                CurrentButton.interactable = false;
            }
        }

        /// <summary>
        /// Never ends on its own; it runs until the caller stops the coroutine or the object is
        /// disabled.
        /// </summary>
        public IEnumerator Pulsate()
        {
            bool growing = true;

            while (true)
            {
                if (growing)
                {
                    // Vector3.MoveTowards moves at most 0.01 along the straight line and lands
                    // exactly on the target, so the equality test does flip the direction. The
                    // distance from scale 1 to 1.1 on all three axes is about 0.173, so each half
                    // of the pulse takes about 18 frames.
                    if (gameObject.transform.localScale != new Vector3(1.1f, 1.1f, 1.1f))
                    {
                        gameObject.transform.localScale = Vector3.MoveTowards(gameObject.transform.localScale, new Vector3(1.1f, 1.1f, 1.1f), 0.01f);
                    }
                    else
                    {
                        growing = false;
                    }
                }
                else
                {
                    if (gameObject.transform.localScale != Vector3.one)
                    {
                        gameObject.transform.localScale = Vector3.MoveTowards(gameObject.transform.localScale, Vector3.one, 0.01f);
                    }
                    else
                    {
                        growing = true;
                    }
                }

                yield return null;
            }
        }
        #endregion
    }
}
