/*
 * Keeps the equipment and collection displays in line with the current profile's ClothedItemsIds
 * and CollectedItems lists. EquipItem and RemoveItem edit the worn list, save the profiles, and
 * then rebuild both displays through ResetClothedItems and ResetCollectedItems; Start runs the
 * same two rebuilds once. ResetClothedItems clears every slot and buff or debuff icon, refills
 * them from the worn ids, picks one body object by which ids are worn, and switches on the
 * matching item objects by name. ResetCollectedItems lists achieved items that are not worn first,
 * then the unachieved ones as locked. Awake stores the component in the static Instance, which
 * InventoryItem uses to call back in.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Solitaire
{
    public class InventoryController : MonoBehaviour
    {
        private static InventoryController instance;

        [Space]
        [SerializeField] private List<int> collectedItems;

        [Space]
        [SerializeField] private List<InventoryItem> clothedInventoryItems;
        [Space]
        [SerializeField] private List<InventoryItem> collectedInventoryItems;

        /// <summary>
        /// Body objects searched by Name in EnableBody; after each rebuild only the ones whose name
        /// matches stay active.
        /// </summary>
        [Space]
        [SerializeField] private List<NamedObject> bodysObjects;
        /// <summary>
        /// Item objects found by EnableItem, which looks them up by names of the form "Inventory
        /// Item " plus an id.
        /// </summary>
        [Space]
        [SerializeField] private List<NamedObject> inventoryItemsObjects;
        /// <summary>
        /// Buff icons are filled from index 0 in the order of the worn list, so the used ones
        /// always form a block at the front.
        /// </summary>
        [Space]
        [SerializeField] private List<SkillEffectIcon> skillsBuffsIconObjects;
        [Space]
        [SerializeField] private List<SkillEffectIcon> skillsDebuffIconObjects;

        public static InventoryController Instance { get => instance; set => instance = value; }
        public List<int> CollectedItems { get => collectedItems; set => collectedItems = value; }
        public List<InventoryItem> ClothedInventoryItems { get => clothedInventoryItems; set => clothedInventoryItems = value; }
        public List<InventoryItem> CollectedInventoryItems { get => collectedInventoryItems; set => collectedInventoryItems = value; }
        public List<NamedObject> BodysObjects { get => bodysObjects; set => bodysObjects = value; }
        public List<NamedObject> InventoryItemsObjects { get => inventoryItemsObjects; set => inventoryItemsObjects = value; }
        public List<SkillEffectIcon> SkillsBuffsIconObjects { get => skillsBuffsIconObjects; set => skillsBuffsIconObjects = value; }
        public List<SkillEffectIcon> SkillsDebuffIconObjects { get => skillsDebuffIconObjects; set => skillsDebuffIconObjects = value; }

        private void Awake()
        {
            Instance = this;
        }
        private void Start()
        {
            ResetClothedItems();
            ResetCollectedItems();
        }

        public void Initialize()
        {

        }
        /// <summary>
        /// Swaps out only the first worn item whose data has the same Type as the new one, then
        /// appends the new id. Example: worn [3, 8] where 8 shares the Type of new item 12 becomes
        /// [3, 12]; if nothing shares its Type, 12 is simply added.
        /// </summary>
        public void EquipItem(InventoryItemData inventoryItemData)
        {
            for (int i = 0; i < ProfilesController.Instance.CurrentProfile.ClothedItemsIds.Count; i++)
            {
                if (Game.Instance.GetInventoryItemData(ProfilesController.Instance.CurrentProfile.ClothedItemsIds[i]).Type == inventoryItemData.Type)
                {
                    ProfilesController.Instance.CurrentProfile.ClothedItemsIds.RemoveAt(i);
                    break;
                }
            }

            ProfilesController.Instance.CurrentProfile.ClothedItemsIds.Add(inventoryItemData.Id);
            // Both displays read the profile and keep no copy of their own, so the list is saved
            // here and then everything is redrawn from it.
            ProfilesController.Instance.SaveProfilesData();

            ResetClothedItems();
            ResetCollectedItems();
        }
        /// <summary>
        /// Removes the first worn item with the same Type as the argument, matched by Type and not
        /// by id. When called from InventoryItem.OnMouseDown, the id is already worn. If nothing of
        /// that Type is worn, the list stays the same but is still saved and redrawn.
        /// </summary>
        public void RemoveItem(InventoryItemData inventoryItemData)
        {
            for (int i = 0; i < ProfilesController.Instance.CurrentProfile.ClothedItemsIds.Count; i++)
            {
                if (Game.Instance.GetInventoryItemData(ProfilesController.Instance.CurrentProfile.ClothedItemsIds[i]).Type == inventoryItemData.Type)
                {
                    ProfilesController.Instance.CurrentProfile.ClothedItemsIds.RemoveAt(i);
                    break;
                }
            }

            ProfilesController.Instance.SaveProfilesData();

            ResetClothedItems();
            ResetCollectedItems();
        }

        /// <summary>
        /// Rebuilds from scratch: every slot and icon is cleared first so that items no longer worn
        /// leave nothing behind, then each worn id is placed again.
        /// </summary>
        public void ResetClothedItems()
        {
            for (int i = 0; i < ClothedInventoryItems.Count; i++)
            {
                ClothedInventoryItems[i].Initialize(null);
            }
            for (int i = 0; i < skillsBuffsIconObjects.Count; i++)
            {
                skillsBuffsIconObjects[i].Deinitialize();
            }
            for (int i = 0; i < skillsDebuffIconObjects.Count; i++)
            {
                skillsDebuffIconObjects[i].Deinitialize();
            }

            // Separate counters keep buff and debuff icons packed. Example: worn A (buff), B
            // (debuff), C (buff) puts A and C on buff icons 0 and 1, and B on debuff icon 0.
            int buffIndex = 0;
            int debuffIndex = 0;
            for (int i = 0; i < ProfilesController.Instance.CurrentProfile.ClothedItemsIds.Count; i++)
            {
                InventoryItemData inventoryItemData = Game.Instance.GetInventoryItemData(ProfilesController.Instance.CurrentProfile.ClothedItemsIds[i]);

                // Only the first slot whose Type matches gets the item.
                for (int ii = 0; ii < ClothedInventoryItems.Count; ii++)
                {
                    if (inventoryItemData.Type == clothedInventoryItems[ii].Type)
                    {
                        ClothedInventoryItems[ii].Initialize(inventoryItemData);
                        break;
                    }
                }

                if (inventoryItemData.IsHasBuff)
                {
                    skillsBuffsIconObjects[buffIndex].Initialize(inventoryItemData.Id, SkillEffectType.Buff);
                    buffIndex++;
                }
                if (inventoryItemData.IsHasDebuff)
                {
                    skillsDebuffIconObjects[debuffIndex].Initialize(inventoryItemData.Id, SkillEffectType.Debuff);
                    debuffIndex++;
                }
            }

            // Chooses one of four bodies from two id groups. If 14 or 17 is worn together with 7
            // or 13, Body 4 is used; the first group alone gives Body 2, the second group alone
            // Body 3, and neither gives Body 1.
            if (ProfilesController.Instance.CurrentProfile.ClothedItemsIds.Contains(14) || ProfilesController.Instance.CurrentProfile.ClothedItemsIds.Contains(17))
            {
                if(ProfilesController.Instance.CurrentProfile.ClothedItemsIds.Contains(7) || ProfilesController.Instance.CurrentProfile.ClothedItemsIds.Contains(13))
                {
                    EnableBody("Body 4");
                }
                else
                {
                    EnableBody("Body 2");
                }
            }
            else if(ProfilesController.Instance.CurrentProfile.ClothedItemsIds.Contains(7) || ProfilesController.Instance.CurrentProfile.ClothedItemsIds.Contains(13))
            {
                EnableBody("Body 3");
            }
            else
            {
                EnableBody("Body 1");
            }

            // All item objects are switched off first, because EnableItem only turns objects on,
            // so removed items would otherwise stay visible.
            DisableAllItems();

            for (int i = 0; i < ProfilesController.Instance.CurrentProfile.ClothedItemsIds.Count; i++)
            {
                // Id 10 has two object variants, picked by whether 7 or 13 is also worn; every
                // other id maps to the object named "Inventory Item <id>".
                if(ProfilesController.Instance.CurrentProfile.ClothedItemsIds[i] == 10)
                {
                    if(ProfilesController.Instance.CurrentProfile.ClothedItemsIds.Contains(7) || ProfilesController.Instance.CurrentProfile.ClothedItemsIds.Contains(13))
                    {
                        EnableItem("Inventory Item 10 2");
                    }
                    else
                    {
                        EnableItem("Inventory Item 10 1");
                    }

                }
                else
                {
                    EnableItem("Inventory Item " + ProfilesController.Instance.CurrentProfile.ClothedItemsIds[i]);
                }
            }
        }
        /// <summary>
        /// Fills the collection slots in two passes that share one running index. Example: entries
        /// [1 achieved and worn, 2 achieved, 3 unachieved] put 2 in slot 0 and 3, locked, in slot
        /// 1; later slots stay empty.
        /// </summary>
        public void ResetCollectedItems()
        {
            int index = 0;

            for (int i = 0; i < CollectedInventoryItems.Count; i++)
            {
                CollectedInventoryItems[i].Initialize(null);
                // Every slot is unlocked here because only the second pass locks slots, so a slot
                // locked by an earlier rebuild would otherwise stay dimmed.
                CollectedInventoryItems[i].Lock(false);
            }

            for (int i = 0; i < ProfilesController.Instance.CurrentProfile.CollectedItems.Count; i++)
            {
                if (ProfilesController.Instance.CurrentProfile.CollectedItems[i].Achieved)
                {
                    if (!ProfilesController.Instance.CurrentProfile.ClothedItemsIds.Contains(ProfilesController.Instance.CurrentProfile.CollectedItems[i].Id))
                    {
                        CollectedInventoryItems[index].Initialize(Game.Instance.GetInventoryItemData(ProfilesController.Instance.CurrentProfile.CollectedItems[i].Id));
                        index++;
                    }
                }
            }
            for (int i = 0; i < ProfilesController.Instance.CurrentProfile.CollectedItems.Count; i++)
            {
                if (!ProfilesController.Instance.CurrentProfile.CollectedItems[i].Achieved)
                {
                    CollectedInventoryItems[index].Initialize(Game.Instance.GetInventoryItemData(ProfilesController.Instance.CurrentProfile.CollectedItems[i].Id));
                    CollectedInventoryItems[index].Lock(true);
                    index++;
                }
            }
        }

        /// <summary>
        /// Turns on each body whose Name equals the argument and turns off all the others; a name
        /// with no match leaves every body off.
        /// </summary>
        public void EnableBody(string name)
        {
            for (int i = 0; i < BodysObjects.Count; i++)
            {
                if (BodysObjects[i].Name == name)
                {
                    BodysObjects[i].MainObject.SetActive(true);
                }
                else
                {
                    BodysObjects[i].MainObject.SetActive(false);
                }
            }
        }
        public void DisableAllBody()
        {
            for (int i = 0; i < BodysObjects.Count; i++)
            {
                BodysObjects[i].MainObject.SetActive(false);
            }
        }

        /// <summary>
        /// Turns on only the first object with a matching name and leaves the rest alone, which is
        /// why ResetClothedItems calls DisableAllItems first; a name with no match does nothing.
        /// </summary>
        public void EnableItem(string name)
        {
            for (int i = 0; i < InventoryItemsObjects.Count; i++)
            {
                if (InventoryItemsObjects[i].Name == name)
                {
                    InventoryItemsObjects[i].MainObject.SetActive(true);
                    break;
                }
            }
        }

        public void DisableAllItems()
        {
            for (int i = 0; i < InventoryItemsObjects.Count; i++)
            {
                InventoryItemsObjects[i].MainObject.SetActive(false);
            }
        }

        /// <summary>
        /// Unity sends OnMouseDown, OnMouseEnter and OnMouseExit only to objects with an enabled
        /// collider, so these two methods turn clicks and hovers on every collection slot on or
        /// off.
        /// </summary>
        public void EnableAllCollectedInventoryItemColliders()
        {
            for (int i = 0; i < CollectedInventoryItems.Count; i++)
            {
                CollectedInventoryItems[i].BoxCollider2D.enabled = true;
            }
        }
        public void DisableAllCollectedInventoryItemColliders()
        {
            for (int i = 0; i < CollectedInventoryItems.Count; i++)
            {
                CollectedInventoryItems[i].BoxCollider2D.enabled = false;
            }
        }
    }
}
