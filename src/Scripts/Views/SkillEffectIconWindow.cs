/*
 * Shows the text of one buff or debuff effect in a popup and hides it again.
 */
using UnityEngine;
using TMPro;

namespace Solitaire
{
    public class SkillEffectIconWindow : MonoBehaviour
    {
        #region Variables

        [SerializeField] private TMP_Text effectText;

        public TMP_Text EffectText { get => effectText; set => effectText = value; }

        #endregion

        #region Methods

        public void Show(int skillEffectId, SkillEffectType type)
        {
            // Buff reads item_<id>_buff_effect_txt and any other type reads the debuff key, so id
            // 3 as a debuff reads item_3_debuff_effect_txt.
            EffectText.text = Localizator.GetText("item_" + skillEffectId + (type == SkillEffectType.Buff ? "_buff_effect_txt" : "_debuff_effect_txt"));
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        #endregion
    }
}
