/*
 * On Awake, opens the item window for inventory item id 6 with the lock flag false, reading the
 * data through Game.Instance.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Solitaire
{
    public class InventoryInfoWindow : MonoBehaviour
    {
        [Space]
        [SerializeField] private InventoryItemWindow inventoryItemWindow;

        public InventoryItemWindow InventoryItemWindow { get => inventoryItemWindow; set => inventoryItemWindow = value; }

        private void Awake()
        {
            InventoryItemWindow.Show(Game.Instance.GetInventoryItemData(6), false);
        }
    }
}
