/*
 * Drives one skill button: its state is a cooldown counter that is mirrored into the current
 * profile every time it changes, and is redrawn as either a cooling-down look or a ready look.
 * Initialize loads the stored cooldown and redraws through ResetState, while Display draws the
 * same two looks and then plays the "Display" animation. A click goes through OnMouseDown and
 * RequestUsing, which only plays the "Using" animation; the listeners fire and the cooldown
 * restarts when Using runs. DecreaseCooldownTime counts down one step at a time, and the mouse
 * handlers play the hover animations.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Solitaire
{
    public class GameplaySkill : MonoBehaviour
    {

        [Space, SerializeField] private int id = 0;

        [Space, SerializeField] private SkillData skillData;

        /// <summary>
        /// Remaining cooldown steps; 0 means the skill is ready. DecreaseCooldownTime lowers it by
        /// one and Using sets it back to SkillData.CooldownTime.
        /// </summary>
        [Space, SerializeField] private int currentCooldownTime = 0;

        /// <summary>
        /// When true, clicks and hover ignore both the cooldown and open windows, and Using fires
        /// the event without starting a cooldown or counting a use.
        /// </summary>
        [Space, SerializeField] private bool isForceClick = false;

        [Space, SerializeField] private Animator animator;

        [Space, SerializeField] private Image mainImage;

        [Space, SerializeField] private Image cooldownImage;

        [Space, SerializeField] private Image extraCooldownImage;

        [Space, SerializeField] private GameObject extraEffectObject;

        /// <summary>
        /// Its MainEvent holds the actions that Using invokes; the second Initialize overload adds
        /// one listener each time it is called.
        /// </summary>
        [Space, SerializeField] private CustomEvent usingEvent;

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Gets or sets the skill data.
        /// </summary>
        /// <value>The skill data.</value>
        public SkillData SkillData
        {
            get { return skillData; }
            set { skillData = value; }
        }

        /// <summary>
        /// Gets or sets the current cooldown time.
        /// </summary>
        /// <value>The current cooldown time.</value>
        public int CurrentCooldownTime
        {
            get { return currentCooldownTime; }
            set { currentCooldownTime = value; }
        }

        /// <summary>
        /// Gets or sets the clickable.
        /// </summary>
        /// <value>The clickable.</value>
        public bool IsForceClick
        {
            get { return isForceClick; }
            set { isForceClick = value; }
        }

        /// <summary>
        /// Gets or sets the animator.
        /// </summary>
        /// <value>The animator.</value>
        public Animator Animator
        {
            get { return animator; }
            set { animator = value; }
        }

        /// <summary>
        /// Gets or sets the main image.
        /// </summary>
        /// <value>The main image.</value>
        public Image MainImage
        {
            get { return mainImage; }
            set { mainImage = value; }
        }

        /// <summary>
        /// Gets or sets the cooldown image.
        /// </summary>
        /// <value>The cooldown image.</value>
        public Image CooldownImage
        {
            get { return cooldownImage; }
            set { cooldownImage = value; }
        }

        /// <summary>
        /// Gets or sets the extra cooldown image.
        /// </summary>
        /// <value>The extra cooldown image.</value>
        public Image ExtraCooldownImage
        {
            get { return extraCooldownImage; }
            set { extraCooldownImage = value; }
        }

        /// <summary>
        /// Gets or sets the extra effect object.
        /// </summary>
        /// <value>The extra effect object.</value>
        public GameObject ExtraEffectObject
        {
            get { return extraEffectObject; }
            set { extraEffectObject = value; }
        }

        /// <summary>
        /// Gets or sets the using event.
        /// </summary>
        /// <value>The using event.</value>
        public CustomEvent UsingEvent
        {
            get { return usingEvent; }
            set { usingEvent = value; }
        }

        private void Awake()
        {
        }

        /// <summary>
        /// Initialize the specified skillData.
        /// </summary>
        /// <param name="skillData">Skill data.</param>
        public void Initialize(SkillData skillData)
        {
            SkillData = skillData;
            // The cooldown comes from the profile, so a skill set up again keeps the steps it had
            // left. ResetState(false) redraws it without the reset sound.
            CurrentCooldownTime = ProfilesController.Instance.CurrentProfile.GetSkillCooldownTimeWithId(SkillData.Id);

            ResetState(false);
        }

        /// <summary>
        /// Initialize the specified skillData and using Action.
        /// </summary>
        /// <param name="skillData">Skill data.</param>
        /// <param name="usingAction">Using action.</param>
        public void Initialize(SkillData skillData, UnityAction usingAction)
        {
            SkillData = skillData;
            CurrentCooldownTime = ProfilesController.Instance.CurrentProfile.GetSkillCooldownTimeWithId(SkillData.Id);

            // AddListener does not check for duplicates, so initializing the same object twice
            // with this overload makes Using run the action twice.
            UsingEvent.MainEvent.AddListener(usingAction);

            ResetState(false);
        }       

        /// <summary>
        /// Display skill.
        /// </summary>
        public void Display()
        {
            // With SkillData.Id equal to 0 the images keep whatever state they had, and only the
            // "Display" animation at the end plays.
            if (SkillData.Id != 0)
            {
                if (CurrentCooldownTime > 0)
                {
                    // The Animator is turned off here so it cannot overwrite the cooldown images
                    // set below; PlayAnimation turns it back on.
                    Animator.enabled = false;

                    MainImage.gameObject.SetActive(false);
                    MainImage.color = Color.white;
                    MainImage.transform.localPosition = Vector3.zero;
                    MainImage.sprite = SkillData.NoActiveStateSkillIcon;

                    CooldownImage.gameObject.SetActive(true);
                    // Alpha grows as the cooldown runs down. With CooldownTime 4 and 4 steps left,
                    // alpha is 0.15 + 0.85 / 4 = 0.3625; with 1 step left it is 0.15 + 3.85 / 4 =
                    // 1.1125, which is above 1.
                    CooldownImage.color = new Color(1, 1, 1,  0.15f + ((SkillData.CooldownTime + 0.85f - CurrentCooldownTime) / SkillData.CooldownTime));
                    CooldownImage.sprite = SkillData.NoActiveStateSkillIcon;

                    ExtraCooldownImage.gameObject.SetActive(true);
                    // The fill grows by 1 / CooldownTime per step. With CooldownTime 4 it is 0.25
                    // with 4 steps left and 1 with 1 step left.
                    ExtraCooldownImage.fillAmount = (SkillData.CooldownTime + 1f - CurrentCooldownTime) / SkillData.CooldownTime;
                    ExtraCooldownImage.sprite = SkillData.ActiveStateSkillIcon;

                    ExtraEffectObject.SetActive(false);
                }
                else
                {
                    MainImage.gameObject.SetActive(true);
                    MainImage.color = Color.white;
                    MainImage.transform.localPosition = Vector3.zero;
                    MainImage.sprite = SkillData.ActiveStateSkillIcon;

                    CooldownImage.gameObject.SetActive(false);
                    CooldownImage.color = Color.white;
                    CooldownImage.sprite = SkillData.ActiveStateSkillIcon;

                    ExtraCooldownImage.gameObject.SetActive(false);
                    ExtraCooldownImage.fillAmount = 1;
                    ExtraCooldownImage.sprite = SkillData.ActiveStateSkillIcon;

                    ExtraEffectObject.SetActive(true);

                    PlayAnimation("Recovery");
                }
            }

            // Runs after either branch, and also for a skill whose Id is 0.
            PlayAnimation("Display");
        }

        /// <summary>
        /// Resets the cooldown time.
        /// </summary>
        public void ResetCooldownTime()
        {
            // Makes the skill ready at once and saves 0 to the profile. Only the main image is
            // shown again; the cooldown images and the effect object are left as they were.
            CurrentCooldownTime = 0;

            MainImage.gameObject.SetActive(true);
            PlayAnimation("Recovery");
            ProfilesController.Instance.CurrentProfile.SetSkillCooldownTimeWithId(SkillData.Id, CurrentCooldownTime);
        }

        /// <summary>
        /// Resets the usage.
        /// </summary>
        public void ResetUsage()
        {
            // The cooldown is left unchanged. The reset sound and the "Recovery" animation play
            // only while a cooldown is still running.
            MainImage.gameObject.SetActive(true);

            if (CurrentCooldownTime != 0)
            {
                AudioController.Instance.PlaySound(AudioKey.SkillReset);
                PlayAnimation("Recovery");
            }

        }

        /// <summary>
        /// Resets the state.
        /// </summary>
        /// <param name="playSound">If set to <c>true</c> play sound.</param>
        public void ResetState(bool playSound)
        {
            if (SkillData.Id != 0)
            {
                // Draws the same two looks as Display, but it adds no "Display" animation and can
                // play the reset sound when the skill is ready.
                if (CurrentCooldownTime > 0)
                {
                    Animator.enabled = false;

                    MainImage.gameObject.SetActive(false);
                    MainImage.color = Color.white;
                    MainImage.transform.localPosition = Vector3.zero;
                    MainImage.sprite = SkillData.NoActiveStateSkillIcon;

                    CooldownImage.gameObject.SetActive(true);
                    CooldownImage.color = new Color(1, 1, 1, 0.15f + ((SkillData.CooldownTime + 0.85f - CurrentCooldownTime) / SkillData.CooldownTime));
                    CooldownImage.sprite = SkillData.NoActiveStateSkillIcon;

                    ExtraCooldownImage.gameObject.SetActive(true);
                    ExtraCooldownImage.fillAmount = (SkillData.CooldownTime + 1f - CurrentCooldownTime) / SkillData.CooldownTime;
                    ExtraCooldownImage.sprite = SkillData.ActiveStateSkillIcon;

                    ExtraEffectObject.SetActive(false);
                }
                else
                {
                    MainImage.gameObject.SetActive(true);
                    MainImage.color = Color.white;
                    MainImage.transform.localPosition = Vector3.zero;
                    MainImage.sprite = SkillData.ActiveStateSkillIcon;

                    CooldownImage.gameObject.SetActive(false);
                    CooldownImage.color = Color.white;
                    CooldownImage.sprite = SkillData.ActiveStateSkillIcon;

                    ExtraCooldownImage.gameObject.SetActive(false);
                    ExtraCooldownImage.fillAmount = 1;
                    ExtraCooldownImage.sprite = SkillData.ActiveStateSkillIcon;
                    ExtraEffectObject.SetActive(true);

                    if (playSound)
                    {
                        AudioController.Instance.PlaySound(AudioKey.SkillReset);
                    }

                    PlayAnimation("Recovery");
                }
            }
        }

        /// <summary>
        /// Unlike ResetState, this does not check SkillData.Id and only shows or hides the main
        /// image. It plays the sound and "Recovery" whenever the skill is ready.
        /// </summary>
        public void ResetStateAfterTutorial()
        {
            if (CurrentCooldownTime > 0)
            {
                MainImage.gameObject.SetActive(false);
            }
            else
            {
                MainImage.gameObject.SetActive(true);
                AudioController.Instance.PlaySound(AudioKey.SkillReset);
                PlayAnimation("Recovery");
            }
        }

        /// <summary>
        /// Decreases the cooldown time.
        /// </summary>
        public void DecreaseCooldownTime()
        {
            // A counter of 0 stays at 0, so it never goes negative. For example, 2 to 1 redraws
            // the cooldown look, and 1 to 0 gives the ready look with the reset sound and
            // "Recovery", because ResetState(true) plays the sound only in its ready branch. The
            // new value is then saved to the profile.
            if (CurrentCooldownTime != 0)
            {
                CurrentCooldownTime--;

                ResetState(true);

                ProfilesController.Instance.CurrentProfile.SetSkillCooldownTimeWithId(SkillData.Id, CurrentCooldownTime);
            }
        }

        /// <summary>
        /// Plaies the animation.
        /// </summary>
        /// <param name="name">Name.</param>
        public void PlayAnimation(string name)
        {
            // Needed because Display and ResetState turn the Animator off while a cooldown runs,
            // and Play does nothing visible while it is off.
            Animator.enabled = true;
            Animator.Play(name);
        }

        /// <summary>
        /// Plays the animation with delay.
        /// </summary>
        /// <returns>The animation with delay.</returns>
        /// <param name="name">Name.</param>
        /// <param name="delay">Delay.</param>
        public System.Collections.IEnumerator PlayAnimationWithDelay(string name, float delay)
        {
            // OnMouseEnter starts this coroutine; StopAllCoroutines in the other handlers cancels
            // a "Select" that is still waiting.
            yield return new WaitForSeconds(delay);
            PlayAnimation(name);
        }

        /// <summary>
        /// Request using skill.
        /// </summary>
        public void RequestUsing()
        {
            // A cooling-down skill responds only when IsForceClick is set, and a skill with Id 0
            // never responds. Stopping the coroutines first keeps a delayed "Select" from
            // replacing "Using".
            if (CurrentCooldownTime == 0 || IsForceClick)
            {
                if (SkillData.Id != 0)
                {
                    StopAllCoroutines();
                    AudioController.Instance.PlaySound(AudioKey.SkillUsed);

                    PlayAnimation("Using");
                }
            }
        }

        /// <summary>
        /// Using this skill.
        /// </summary>
        public void Using()
        {
            // Both branches invoke the listeners before anything else, so they still see the old
            // cooldown value.
            if(IsForceClick)
            {
                UsingEvent.MainEvent.Invoke();
            }
            else
            {
                UsingEvent.MainEvent.Invoke();

                // A normal use restarts the full cooldown, adds one to the current world's
                // SkillsUsedCount, saves the cooldown and re-checks the world objectives.
                CurrentCooldownTime = SkillData.CooldownTime;

                ProfilesController.Instance.CurrentProfile.GetWorldData(ProfilesController.Instance.CurrentProfile.CurrentWorld).SkillsUsedCount++;

                ProfilesController.Instance.CurrentProfile.SetSkillCooldownTimeWithId(SkillData.Id, CurrentCooldownTime);
                GameplayController.Instance.CheckWorldObjectives();
            }          
        }

        private void OnMouseDown()
        {
            // While any window is open a click is ignored unless IsForceClick is set.
            if (Game.Instance.AnyWindowActive == false || IsForceClick)
            {
                RequestUsing();
            }
        }

        private void OnMouseEnter()
        {
            // Because && binds tighter than ||, this reads as (ready and no window open) or
            // forced. The 0.25 s delay means a quick pass of the mouse never starts "Select".
            if (CurrentCooldownTime == 0 &&
                Game.Instance.AnyWindowActive == false || IsForceClick)
            {
                StopAllCoroutines();
                StartCoroutine(PlayAnimationWithDelay("Select", 0.25f));
            }
        }

        private void OnMouseExit()
        {
            if (CurrentCooldownTime == 0 &&
                Game.Instance.AnyWindowActive == false || IsForceClick)
            {
                // "Deselect" plays only once "Select" has reached layer 0; otherwise the pending
                // delayed "Select" is just cancelled.
                if (Animator.GetCurrentAnimatorStateInfo(0).IsName("Select"))
                {
                    StopAllCoroutines();
                    PlayAnimation("Deselect");
                }
                else
                {
                    StopAllCoroutines();
                }

            }
        }
    }
}
