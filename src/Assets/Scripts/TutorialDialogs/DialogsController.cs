using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Solitaire
{
    /// <summary>
    /// Shows one dialog page at a time, advancing on a mouse click once the step's lock time has
    /// passed, or automatically after its auto time.
    /// </summary>
    public class DialogsController : MonoBehaviour
    {
        private static DialogsController instance;

        [SerializeField] private Animator animator;
        [SerializeField] private Image backgroundImage;
        [SerializeField] private TMP_Text dialogText;
        [SerializeField] private GameObject skipButtonObject;

        [Space][SerializeField] private List<DialogPage> dialogPages;
        [HideInInspector] private DialogPage currentPage;

        [Space][SerializeField] private UnityEvent endDialogEvent;

        [Space][SerializeField] private bool isClickAvailable;

        public static DialogsController Instance
        {
            get => instance;
            set => instance = value;
        }
        public Animator Animator
        {
            get => animator;
            set => animator = value;
        }
        public Image BackgroundImage
        {
            get => backgroundImage;
            set => backgroundImage = value;
        }
        public TMP_Text DialogText
        {
            get => dialogText;
            set => dialogText = value;
        }
        public GameObject SkipButtonObject
        {
            get => skipButtonObject;
            set => skipButtonObject = value;
        }
        public List<DialogPage> DialogPages
        {
            get => dialogPages;
            set => dialogPages = value;
        }
        public DialogPage CurrentPage
        {
            get => currentPage;
            set => currentPage = value;
        }
        public UnityEvent EndDialogEvent
        {
            get => endDialogEvent;
            set => endDialogEvent = value;
        }
        public bool IsClickAvailable
        {
            get => isClickAvailable;
            set => isClickAvailable = value;
        }

        /// <summary>
        /// Instance is set in Awake so that DialogPage calls made during any Start can reach it.
        /// </summary>
        private void Awake()
        {
            Instance = this;
        }

        private void Start()
        {
            // Pages are checked in list order. The first autoplay page that qualifies is shown and
            // recorded, and the loop stops there.
            for (int i = 0; i < DialogPages.Count; i++)
            {
                if (DialogPages[i].Autoplay)
                {
                    try
                    {
                        if (ProfilesController.Instance.CurrentProfile.MaximumAvailableLevel >= DialogPages[i].LevelIdToAvailable && !ProfilesController.Instance.CurrentProfile.GetComicsShowedStateWithId(DialogPages[i].Id).Achieved)
                        {
                            EnablePage(i);
                            ProfilesController.Instance.CurrentProfile.SetComicsShowedStateWithId(DialogPages[i].Id, true);
                            return;
                        }
                    }
                    catch {}
                }
            }
            // Reached only when no autoplay page was started.
            EndDialogEvent.Invoke();
        }

        private void Update()
        {
            // This fires on release of the left mouse button, and only after LockClick has
            // re-enabled clicks.
            if (Input.GetMouseButtonUp(0) && IsClickAvailable)
            {
                NextStep();
            }
        }

        public bool GetDialogIsActive()
        {
            return CurrentPage != null;
        }

        /// <summary>
        /// Skipping also resets the animator to its idle state; the normal end in NextStep does
        /// not.
        /// </summary>
        public void SkipDialog()
        {
            StopAllCoroutines();
            Animator.Play("Dialogs Idle");
            IsClickAvailable = false;
            CurrentPage = null;
            BackgroundImage.gameObject.SetActive(false);
            EndDialogEvent.Invoke();
        }

        public void EnablePage(int value)
        {
            // An out-of-range index or a failure in Initialize is caught here, so the call returns
            // without raising it.
            try
            {
                CurrentPage = DialogPages[value];
                CurrentPage.Initialize();
                BackgroundImage.gameObject.SetActive(true);
            }
            catch {}
        }

        /// <summary>
        /// Opens the first page with a matching key. An unknown key does nothing.
        /// </summary>
        public void EnablePage(string key)
        {
            for (int i = 0; i < DialogPages.Count; i++)
            {
                if (DialogPages[i].Key == key)
                {
                    CurrentPage = DialogPages[i];
                    CurrentPage.Initialize();
                    BackgroundImage.gameObject.SetActive(true);
                    return;
                }
            }
        }

        public void ShowStep(DialogStep step)
        {
            // This stops the previous step's timers so an older auto-advance cannot skip the new
            // step. LockClick runs up to its first yield right away, so clicks are disabled before
            // this method returns.
            StopAllCoroutines();
            StartCoroutine(LockClick(step.LockClickTime));
            StartCoroutine(AutoClick(step.AutoClickTime));
            BackgroundImage.sprite = step.StepBackgroundSprite;
            BackgroundImage.color = step.StepColor;
            SkipButtonObject.SetActive(step.AvailableSkipButton);
            if(step.TextKey != "")
            {
                DialogText.text = Localizator.GetText(step.TextKey);
            }
            // Blank keeps whatever animation is already playing.
            if(step.Animation != DialogAnimations.Blank)
            {
                Animator.Play(step.Animation.ToString());
            }
        }

        public void NextStep()
        {
            if(CurrentPage != null)
            {
                // When the page runs out of steps, the dialog is closed with the same state reset
                // as SkipDialog, minus the idle animation.
                if (!CurrentPage.IncreaseStep())
                {
                    StopAllCoroutines();
                    IsClickAvailable = false;
                    CurrentPage = null;
                    BackgroundImage.gameObject.SetActive(false);
                    EndDialogEvent.Invoke();
                }
            }
        }

        public void PreviousStep()
        {
            if (CurrentPage != null)
            {
                CurrentPage.DecreaseStep();
            }
        }

        /// <summary>
        /// The time is in whole seconds.
        /// </summary>
        private IEnumerator LockClick(int time)
        {
            IsClickAvailable = false;
            yield return new WaitForSeconds(time);
            IsClickAvailable = true;
        }

        private IEnumerator AutoClick(int time)
        {
            yield return new WaitForSeconds(time);
            NextStep();
        }
    }
}
