/*
 * Keeps the player's inventory as a grid of ItemButtons and carries out what happens when one is
 * used, discarded or broken. AddItem creates a button and hands it this window's UseItem,
 * DiscardItem and BrokenItem as callbacks. Up to one weapon and one shield are equipped at a time,
 * and each equip adds a stat hook to the player, kept in weaponHook or shieldHook so it can be
 * removed later. Init must run before any callback fires, since they read player and rogueManager.
 */
using Alvimex.ScriptableObjects;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Alvimex.Data;
using Alvimex.Common;
using Alvimex.Manager;

namespace Alvimex.Rogue{
    public class ItemsWindow : MonoBehaviour{
        [SerializeField] private ItemButton itemButtonPrefab;
        [SerializeField] private Transform itemsGrid;
        [SerializeField] private Text description;
        private Player player;
        private RogueManager rogueManager;
        private List<ItemButton> itemButtons = new List<ItemButton>();
        /// <summary>
        /// Currently equipped buttons, or null; each pairs with the hook in the field below that
        /// was added to the player for it.
        /// </summary>
        private ItemButton equipWeaponButton, equipShieldButton;
        private HookInfo weaponHook, shieldHook;

        public  void Init(Player player, RogueManager rogueManager){
            this.player = player;
            this.rogueManager = rogueManager;
        }

        public void AddItem(ItemData item){
            var itemButton = Instantiate(itemButtonPrefab);
            itemButton.Init(item, description, UseItem, DiscardItem, BrokenItem);
            itemButton.transform.SetParent(itemsGrid, false);
            itemButtons.Add(itemButton);
        }

        public void UseItem(ItemButton itemButton){
            SoundManager.Inst.PlaySE("SelectItem");
            if(itemButton.item.Type == Consts.WEAPON_TYPE){
                if(equipWeaponButton != null){
                    equipWeaponButton.UnEquip();
                    player.RemoveHook(weaponHook);
                }
                // The old hook is already removed above, so selecting the equipped weapon again
                // leaves nothing equipped, while selecting a different weapon falls through and
                // swaps to it.
                if(equipWeaponButton == itemButton){
                    equipWeaponButton = null;
                    return;
                }
                equipWeaponButton = itemButton;
                equipWeaponButton.Equip();
                // Captured in a local so the hook reads this item's values; Param3 overwrites
                // hitRate instead of adding to it.
                var item = itemButton.item;
                weaponHook = default(HookInfo);
                weaponHook.hook = param => {
                    param.atk += item.Param1;
                    param.atkSpeed += item.Param2;
                    param.hitRate = item.Param3;
                    return param;
                };
                player.AddHook(weaponHook);
            }else if(itemButton.item.Type == Consts.SHIELD_TYPE){
                if(equipShieldButton != null){
                    equipShieldButton.UnEquip();
                    player.RemoveHook(shieldHook);
                }
                if(equipShieldButton == itemButton){
                    equipShieldButton = null;
                    return;
                }
                equipShieldButton = itemButton;
                equipShieldButton.Equip();
                var item = itemButton.item;
                shieldHook = default(HookInfo);
                shieldHook.hook = param => {
                    param.def += item.Param1;
                    return param;
                };
                player.AddHook(shieldHook);
            }else if(itemButton.item.Type == Consts.ARROW_TYPE){
                // Arrows are fired at once, and the button's Waste is called instead of removing
                // it here.
                RogueEffectManager.Inst.ShotArrow(player);
                itemButton.Waste();
            }else{
                // Any other type is consumed: its button is removed, then ItemManager applies the
                // item to the player.
                RemoveItem(itemButton);
                ItemManager.Inst.UseItem(player, itemButton.item);
            }
        }

        public void DiscardItem(ItemButton itemButton){
            RemoveItem(itemButton);
            SoundManager.Inst.PlaySE("DiscardItem");
            rogueManager.DiscardItemAction(itemButton.item);
        }
        
        /// <summary>
        /// Same path as DiscardItem apart from the sound, so a broken item is reported to
        /// rogueManager like a discarded one.
        /// </summary>
        public void BrokenItem(ItemButton itemButton){
            RemoveItem(itemButton);
            SoundManager.Inst.PlaySE("BrokenItem");
            rogueManager.DiscardItemAction(itemButton.item);
        }

        /// <summary>
        /// Removes the stat hook this button owns, if it is equipped, then destroys the first
        /// matching button and drops it from the list.
        /// </summary>
        private void RemoveItem(ItemButton itemButton){
            if(equipWeaponButton == itemButton){
                player.RemoveHook(weaponHook);
            }else if(equipShieldButton == itemButton){
                player.RemoveHook(shieldHook);
            }
            for(int i = 0; i < itemButtons.Count; i++){
                if(itemButtons[i] == itemButton){
                    Destroy(itemButtons[i].gameObject);
                    itemButtons.RemoveAt(i);
                    break;
                }
            }
        }

        public int CountItem(){
            return itemButtons.Count;
        }

        /// <summary>
        /// WeaponUse and ShieldUse do nothing when no weapon or shield is equipped.
        /// </summary>
        public void WeaponUse(){
            if(equipWeaponButton != null){
                equipWeaponButton.Waste();
            }
        }

        public void ShieldUse(){
            if(equipShieldButton != null){
                equipShieldButton.Waste();
            }
        }

        /// <summary>
        /// Picks one owned item through the PickRandom extension and discards it as if the player
        /// had.
        /// </summary>
        public void RandomDiscard(){
            var itemButton = itemButtons.PickRandom();
            DiscardItem(itemButton);
        }

        /// <summary>
        /// Replaces every item with a random one while keeping the count: with 3 items, all 3 are
        /// removed, walking backward so RemoveAt shifts nothing not yet visited, and 3 RandomGet
        /// results are added.
        /// </summary>
        public void ForGamble(){
            int count = itemButtons.Count;
            for(int i = itemButtons.Count - 1; i >= 0; i--){
                RemoveItem(itemButtons[i]);
            }
            for(int i = 0; i < count; i++){
                AddItem(ItemManager.Inst.RandomGet());
            }
        }
    }
}
