/*
 * Swaps a UI image among normal, hover, pressed and disabled sprites in response to pointer
 * events, and plays a click sound on press. Four flags carry state between events: OnPressed and
 * OnHover decide which sprite to show when the pointer leaves, re-enters or releases, and
 * OnDisabled makes every pointer handler do nothing. Enabled and Disabled change that flag
 * together with the Button's interactable setting. Pulsate is a separate scaling coroutine that
 * never ends on its own.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Solitaire
{
    /// <summary>
    /// Class to preset view and default logic for different types of buttons
    /// </summary>
    public class ButtonState : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] private Image buttonImage;
        [SerializeField] private Button currentButton;
        [Header("Sprites")]
        [SerializeField] private Sprite normal;
        [SerializeField] private Sprite hover;
        [SerializeField] private Sprite pressed;
        [SerializeField] private Sprite disable;
        [HideInInspector] private bool onNormal;
        [HideInInspector] private bool onHover;
        [HideInInspector] private bool onPressed;
        [HideInInspector] private bool onDisabled;

        public Image ButtonImage { get => buttonImage; set => buttonImage = value; }
        public Button CurrentButton { get => currentButton; set => currentButton = value; }
        public Sprite Normal { get => normal; set => normal = value; }
        public Sprite Hover { get => hover; set => hover = value; }
        public Sprite Pressed { get => pressed; set => pressed = value; }
        public Sprite Disable { get => disable; set => disable = value; }
        public bool OnNormal { get => onNormal; set => onNormal = value; }
        public bool OnHover { get => onHover; set => onHover = value; }
        public bool OnPressed { get => onPressed; set => onPressed = value; }
        public bool OnDisabled { get => onDisabled; set => onDisabled = value; }

        void Awake()
        {
            // Falls back to components on the same GameObject when the inspector leaves these
            // references empty.
            if(ButtonImage == null)
                ButtonImage = GetComponent<Image>();

            if (CurrentButton == null)
                CurrentButton = GetComponent<Button>();
        }

        void OnEnable()
        {
            // Each enable starts from a fresh look, and hover is cleared because the pointer may
            // have left while the object was inactive; OnPressed is kept as it was.
            ButtonImage.sprite = OnDisabled ? Disable : Normal;
            OnHover = false;
        }

        //Checking is button pressed
        public void OnPointerDown(PointerEventData eventData)
        {
            if (!OnDisabled)
            {
                ButtonImage.sprite = Pressed;
                OnPressed = true;
                AudioController.Instance.PlaySound(AudioKey.Click1);
            }
        }

        //Checking is button released
        public void OnPointerUp(PointerEventData eventData)
        {
            if (!OnDisabled)
            {
                // If the pointer is still over the button at release, the button returns to the
                // hover sprite rather than the normal one.
                if (OnHover)
                    ButtonImage.sprite = Hover;
                else
                    ButtonImage.sprite = Normal;

                OnPressed = false;
            }
        }

        //Checking is button hovering
        public void OnPointerEnter(PointerEventData eventData)
        {
            if (!OnDisabled)
            {
                // If the pointer was dragged off while held and then brought back, OnPressed is
                // still true because OnPointerExit does not clear it, so the pressed sprite comes
                // back.
                if (OnPressed)
                    ButtonImage.sprite = Pressed;
                else
                    ButtonImage.sprite = Hover;

                OnHover = true;
            }
        }

        //Back to normal state after mouse is leaving
        public void OnPointerExit(PointerEventData eventData)
        {
            if (!OnDisabled)
            {
                ButtonImage.sprite = Normal;
                OnHover = false;
            }
        }

        //All methods down is simple Enabled/Disabled logic for button

        public void Enabled()
        {
            // Clears every flag so the next pointer event starts from the normal state.
            OnPressed = false;
            OnHover = false;
            OnDisabled = false;

            if (ButtonImage != null)
                ButtonImage.sprite = normal;

            if(CurrentButton != null)
                CurrentButton.interactable = true;
        }

        public void Disabled()
        {
            // The pressed and hover flags are left as they are, and while OnDisabled is true every
            // pointer handler ignores them.
            ButtonImage.sprite = Disable;
            OnDisabled = true;

            if (CurrentButton != null)
                CurrentButton.interactable = false;
        }

        //Effect to pul that button
        public IEnumerator Pulsate()
        {
            // Runs until its caller stops it, moving the scale 0.01 per frame between 1 and 1.1,
            // so each half-cycle from rest takes 10 frames. MoveTowards returns the target exactly
            // once it is within one step, and that is what lets the != tests flip direction.
            bool growing = true;
            while (true)
            {
                if (growing)
                {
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
    }
}
