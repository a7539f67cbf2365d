/*
 * Drives one buff or debuff icon in the interface. Initialize sets its id and type, loads a
 * base-state and an active-state sprite from Resources and shows the object, while Deinitialize
 * resets it and hides it again. Hovering the icon opens the shared tooltip window for the current
 * id and type, and InvokeActiveEffect runs whatever callback was last assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Solitaire
{
    public class SkillEffectIcon : MonoBehaviour
    {
        #region Variables

        #region Inspector Variables

        [Space]
        [SerializeField] private Animator animator;

        [Space]
        [SerializeField] private int skillEffectId;
        [Space]
        [SerializeField] private SkillEffectType skillEffectType;

        [Space]
        [SerializeField] private Image skillEffectBaseStateImage;
        [Space]
        [SerializeField] private Image skillEffectActiveStateImage;

        [Space]
        [SerializeField] private SkillEffectIconWindow skillEffectIconWindow;

        [Space]
        [SerializeField] private bool ignoreWindowState;

        /// <summary>
        /// Callback run by InvokeActiveEffect; set through the three-argument Initialize or the
        /// ActiveEffect property.
        /// </summary>
        [Space]
        [SerializeField] private UnityAction activeEffect;

        #endregion

        #region Properties

        public UnityEngine.Animator Animator { get => animator; set => animator = value; }
        public int SkillEffectId { get => skillEffectId; set => skillEffectId = value; }
        public SkillEffectType SkillEffectType { get => skillEffectType; set => skillEffectType = value; }
        public UnityEngine.UI.Image SkillEffectBaseStateImage { get => skillEffectBaseStateImage; set => skillEffectBaseStateImage = value; }
        public UnityEngine.UI.Image SkillEffectActiveStateImage { get => skillEffectActiveStateImage; set => skillEffectActiveStateImage = value; }
        public SkillEffectIconWindow SkillEffectIconWindow { get => skillEffectIconWindow; set => skillEffectIconWindow = value; }
        public bool IgnoreWindowState { get => ignoreWindowState; set => ignoreWindowState = value; }
        public UnityAction ActiveEffect { get => activeEffect; set => activeEffect = value; }

        #endregion

        #region Temp Variables



        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// This overload leaves ActiveEffect untouched, so any callback assigned earlier stays in
        /// place.
        /// </summary>
        public void Initialize(int skillEffectId, SkillEffectType skillEffectType)
        {
            SkillEffectId = skillEffectId;
            SkillEffectType = skillEffectType;

            // Any type other than Buff, Blank included, takes the Debuffs folder; for example,
            // Buff with id 3 loads "Textures/Skills/Buffs/Buff Icon Item 3 State 1". If no sprite
            // exists at that path, Resources.Load returns null and the image has no sprite.
            SkillEffectBaseStateImage.sprite = Resources.Load<Sprite>("Textures/Skills/" + (SkillEffectType == SkillEffectType.Buff ? "Buffs/Buff Icon Item " + SkillEffectId + " State 1" : "Debuffs/Debuff Icon Item " + SkillEffectId + " State 1"));
            SkillEffectActiveStateImage.sprite = Resources.Load<Sprite>("Textures/Skills/" + (SkillEffectType == SkillEffectType.Buff ? "Buffs/Buff Icon Item " + SkillEffectId + " State 2" : "Debuffs/Debuff Icon Item " + SkillEffectId + " State 2"));

            // Activating last means the icon only becomes visible once both sprites are assigned.
            gameObject.SetActive(true);
        }

        public void Initialize(int skillEffectId, SkillEffectType skillEffectType, UnityAction activeEffect)
        {
            SkillEffectId = skillEffectId;
            SkillEffectType = skillEffectType;

            SkillEffectBaseStateImage.sprite = Resources.Load<Sprite>("Textures/Skills/" + (SkillEffectType == SkillEffectType.Buff ? "Buffs/Buff Icon Item " + SkillEffectId + " State 1" : "Debuffs/Debuff Icon Item " + SkillEffectId + " State 1"));
            SkillEffectActiveStateImage.sprite = Resources.Load<Sprite>("Textures/Skills/" + (SkillEffectType == SkillEffectType.Buff ? "Buffs/Buff Icon Item " + SkillEffectId + " State 2" : "Debuffs/Debuff Icon Item " + SkillEffectId + " State 2"));

            ActiveEffect = activeEffect;

            gameObject.SetActive(true);
        }

        /// <summary>
        /// Only the base-state sprite is cleared here, while the active-state sprite and
        /// ActiveEffect keep their values.
        /// </summary>
        public void Deinitialize()
        {
            SkillEffectId = 0;
            SkillEffectType = SkillEffectType.Blank;

            SkillEffectBaseStateImage.sprite = null;

            gameObject.SetActive(false);
        }

        public void InvokeActiveEffect()
        {
            // With no callback assigned, the call does nothing.
            if (ActiveEffect != null)
                ActiveEffect();
        }

        #endregion

        #region Events Methods

        /// <summary>
        /// Unity calls this only when the object has a collider. The tooltip stays hidden while any
        /// game window is open, unless IgnoreWindowState is set.
        /// </summary>
        private void OnMouseEnter()
        {
            if (!Game.Instance.AnyWindowActive || IgnoreWindowState)
                SkillEffectIconWindow.Show(SkillEffectId, SkillEffectType);
        }

        /// <summary>
        /// Hide runs on every exit, even when OnMouseEnter skipped Show.
        /// </summary>
        private void OnMouseExit()
        {
            SkillEffectIconWindow.Hide();
        }

        #endregion
    }
}
