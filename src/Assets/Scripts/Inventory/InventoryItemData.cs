/*
 * Serializable description of one inventory item as set in the Inspector: its id, the world it
 * belongs to and the world where it drops, its type and sprite, and flags for buffs, debuffs and
 * whether it is static. It holds data only, and every property reads or writes its field without
 * checks.
 */
using System;
using UnityEngine;

namespace Solitaire
{
    [Serializable]
    public class InventoryItemData
    {
        [Space]
        [SerializeField] private int id = 0;
        /// <summary>
        /// WorldId and DropInWorldId are kept separately, so an item can belong to one world and
        /// drop in another.
        /// </summary>
        [Space]
        [SerializeField] private int worldId = 0;
        [Space]
        [SerializeField] private int dropInWorldId = 0;
        [Space]
        [SerializeField] private InventoryItemType type;
        [Space]
        [SerializeField] private Sprite itemSprite = null;
        [Space]
        [SerializeField] private bool isHasBuff = false;
        [Space]
        [SerializeField] private bool isHasDebuff = false;
        [Space]
        [SerializeField] private bool isStatic = false;

        public int Id
        {
            get => id;
            set => id = value;
        }

        public int WorldId
        {
            get => worldId;
            set => worldId = value;
        }

        public int DropInWorldId
        {
            get { return dropInWorldId; }
            set { dropInWorldId = value; }
        }

        public InventoryItemType Type
        {
            get { return type; }
            set { type = value; }
        }

        public Sprite ItemSprite
        {
            get => itemSprite;
            set => itemSprite = value;
        }

        public bool IsHasBuff
        {
            get => isHasBuff;
            set => isHasBuff = value;
        }

        public bool IsHasDebuff
        {
            get => isHasDebuff;
            set => isHasDebuff = value;
        }

        public bool IsStatic
        {
            get => isStatic;
            set => isStatic = value;
        }
    }
}
