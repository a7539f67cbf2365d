/*
 * Fills and shows the popup for one inventory item. Its name, slot and effect texts come from
 * Localizator under keys built from the item's Id and type, and a lock overlay shows for a locked
 * item; Hide only deactivates the popup.
 */
using UnityEngine;
using TMPro;

namespace Solitaire
{
    public class InventoryItemWindow : MonoBehaviour
    {
        #region Variables

        [SerializeField] private TMP_Text itemNameText;
        [SerializeField] private TMP_Text itemSlotText;
        [SerializeField] private TMP_Text itemBuffEffectText;
        [SerializeField] private TMP_Text itemDebuffEffectText;

        [Space]
        [SerializeField] private GameObject lockObject;

        public TMP_Text ItemNameText { get => itemNameText; set => itemNameText = value; }
        public TMP_Text ItemSlotText { get => itemSlotText; set => itemSlotText = value; }
        public TMP_Text ItemBuffEffectText { get => itemBuffEffectText; set => itemBuffEffectText = value; }
        public TMP_Text ItemDebuffEffectText { get => itemDebuffEffectText; set => itemDebuffEffectText = value; }
        public GameObject LockObject { get => lockObject; set => lockObject = value; }

        #endregion

        #region Methods

        public void Show(InventoryItemData data, bool isLock)
        {
            // e.g. Id 7 reads item_7_name.
            ItemNameText.text = Localizator.GetText("item_" + data.Id + "_name");
            // The slot key uses the numeric value of Type, so a type cast to 2 reads
            // item_2_slot_name; each label and its value are joined by one space.
            ItemSlotText.text = Localizator.GetText("item_slot_discription_txt") + " " + Localizator.GetText("item_" + ((int)data.Type) + "_slot_name");
            ItemBuffEffectText.text = Localizator.GetText("item_buff_effect_discription_txt") + " " + Localizator.GetText("item_" + data.Id + "_buff_effect_txt");
            ItemDebuffEffectText.text = Localizator.GetText("item_debuff_effect_discription_txt") + " " + Localizator.GetText("item_" + data.Id + "_debuff_effect_txt");
            // The lock is set before the window is activated, so the window appears with the right
            // lock state at once.
            LockObject.SetActive(isLock);
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        #endregion
    }
}
