/*
 * Shows one inventory slot: it displays an item's sprite, can be dimmed as locked, and reacts to
 * the mouse. InventoryController fills it through Initialize and Lock. Clicking an unlocked,
 * filled slot equips or unequips its item through InventoryController.Instance, plays a sound and
 * hides the info window, while hovering shows and hides that window.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Solitaire
{
    public class InventoryItem : MonoBehaviour
    {
        /// <summary>
        /// All lets the slot take any item; any other value lets it take only items of that Type.
        /// </summary>
        [Space]
        [SerializeField] private InventoryItemType type;
        [Space]
        [SerializeField] private InventoryItemData inventoryItemData;

        [Space]
        [SerializeField] private Image inventoryItemImage;

        [Space]
        [SerializeField] private BoxCollider2D boxCollider2D;

        [Space]
        [SerializeField] private InventoryItemWindow inventoryItemWindow;

        /// <summary>
        /// Set only through Lock, which also applies the matching tint.
        /// </summary>
        [Space]
        [SerializeField] private bool isLock;

        public InventoryItemType Type { get => type; set => type = value; }
        public InventoryItemData InventoryItemData { get => inventoryItemData; set => inventoryItemData = value; }
        public Image InventoryItemImage { get => inventoryItemImage; set => inventoryItemImage = value; }
        public BoxCollider2D BoxCollider2D { get => boxCollider2D; set => boxCollider2D = value; }
        public InventoryItemWindow InventoryItemWindow { get => inventoryItemWindow; set => inventoryItemWindow = value; }
        public bool IsLock { get => isLock; set => isLock = value; }

        /// <summary>
        /// Null clears the slot and hides its image. Non-null data is taken only if the slot Type
        /// is All or equals the data's Type; a mismatch keeps the previous data and sprite.
        /// </summary>
        public void Initialize(InventoryItemData inventoryItemData)
        {
            if(inventoryItemData != null)
            {
                if(Type == InventoryItemType.All)
                {
                    InventoryItemData = inventoryItemData;
                    InventoryItemImage.sprite = inventoryItemData.ItemSprite;
                    InventoryItemImage.gameObject.SetActive(true);
                }
                else
                {
                    if (Type == inventoryItemData.Type)
                    {
                        InventoryItemData = inventoryItemData;
                        InventoryItemImage.sprite = inventoryItemData.ItemSprite;
                        InventoryItemImage.gameObject.SetActive(true);
                    }
                }
            }
            else
            {
                InventoryItemData = inventoryItemData;
                InventoryItemImage.sprite = null;
                InventoryItemImage.gameObject.SetActive(false);
            }
        }
        public void Lock(bool value)
        {
            IsLock = value;

            if(value)
            {
                // Locked slots draw their sprite at 15% alpha; white brings back full opacity.
                InventoryItemImage.color = new Color(1, 1, 1, 0.15f);
            }
            else
            {
                InventoryItemImage.color = Color.white;
            }
        }

        /// <summary>
        /// Empty or locked slots ignore clicks. Whether a click equips or unequips depends only on
        /// whether the id is in the worn list. Either path rebuilds every slot, so this slot's
        /// content may change, and the window is hidden.
        /// </summary>
        public void OnMouseDown()
        {
            if (InventoryItemData != null && !IsLock)
            {
                if (!ProfilesController.Instance.CurrentProfile.ClothedItemsIds.Contains(InventoryItemData.Id))
                {
                    InventoryController.Instance.EquipItem(InventoryItemData);
                    AudioController.Instance.PlaySound(AudioKey.EquipItem);
                    InventoryItemWindow.Hide();
                }
                else
                {
                    InventoryController.Instance.RemoveItem(InventoryItemData);
                    AudioController.Instance.PlaySound(AudioKey.EquipItem);
                    InventoryItemWindow.Hide();
                }
            }
        }
        /// <summary>
        /// Locked items still show their details, and IsLock is passed to the window; the null
        /// checks skip empty slots and slots without a window.
        /// </summary>
        public void OnMouseEnter()
        {
            if (InventoryItemWindow != null && InventoryItemData != null)
            {
                InventoryItemWindow.Show(InventoryItemData, IsLock);
            }
        }
        public void OnMouseExit()
        {
            InventoryItemWindow.Hide();
        }
    }
}
