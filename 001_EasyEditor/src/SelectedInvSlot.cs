using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// A slot object with a Button: weapon and item hotbars, crafting, materials inventory and store.
/// itemID is the item the slot holds (0 = empty). The hotbar slots follow InventoryDatabase's
/// interactable events. A click on an item hotbar slot selects and uses its item, on a materials
/// slot puts the material into the crafting panel, and on a crafting slot takes it back out.
/// </summary>
public class SelectedInvSlot : MonoBehaviour
{
    [EasyEditor.ReadOnly]
    public int itemID;

    private DatabaseComponents dataComps;
    private Button button;

    void Awake()
    {
        LoadReferences();
        button.onClick.AddListener(SlotClicked);
    }

    public void LoadReferences()
    {
        dataComps = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>();
        button = GetComponent<Button>();
    }

    void OnEnable()
    {
        InventoriesItems.updateWepIDEvent += UpdateItemID;
        InventoryDatabase.turnOffInteractableEvent += TurnOffWeaponSlot;
        InventoryDatabase.turnONInteractableEvent += TurnOnWeaponSlot;
        InventoryDatabase.turnOffInteItemHotbarEvent += TurnOffItemSlot;
        InventoryDatabase.turnOnInteItemHotbarEvent += TurnOnItemSlot;
    }

    void OnDisable()
    {
        InventoriesItems.updateWepIDEvent -= UpdateItemID;
        InventoryDatabase.turnOffInteractableEvent -= TurnOffWeaponSlot;
        InventoryDatabase.turnONInteractableEvent -= TurnOnWeaponSlot;
        InventoryDatabase.turnOffInteItemHotbarEvent -= TurnOffItemSlot;
        InventoryDatabase.turnOnInteItemHotbarEvent -= TurnOnItemSlot;
    }

    //Re-reads the item held after the hotbars were refilled
    void UpdateItemID()
    {
        if (transform.childCount > 0)
        {
            itemID = transform.GetChild(0).GetComponent<ItemOnObject>().item.itemID;
        }
        else
        {
            itemID = 0;
        }
    }

    //Only the weapon hotbar slots follow the weapon events, and only the item hotbar slots the item ones
    void TurnOffWeaponSlot()
    {
        SetInteractable(dataComps.wepHotbarSlot, false);
    }

    void TurnOnWeaponSlot()
    {
        SetInteractable(dataComps.wepHotbarSlot, true);
    }

    void TurnOffItemSlot()
    {
        SetInteractable(dataComps.itemHotbarSlot, false);
    }

    void TurnOnItemSlot()
    {
        SetInteractable(dataComps.itemHotbarSlot, true);
    }

    void SetInteractable(SelectedInvSlot[] hotbar, bool interactable)
    {
        if (Array.IndexOf(hotbar, this) >= 0)
        {
            button.interactable = interactable;
        }
    }

    /// <summary>
    /// Weapon hotbar label (the held item's amount text): the ammo of a ranged weapon, nothing for
    /// a melee one.
    /// </summary>
    public void MeleeWeaponValueDisplay()
    {
        if (transform.childCount > 0)
        {
            Transform itemObj = transform.GetChild(0);
            WeaponBehavior weapon = dataComps.playerWeapons_ref.weaponOrder[itemObj.GetComponent<ItemOnObject>().item.itemID].GetComponent<WeaponBehavior>();

            if (weapon.isMelee)
            {
                itemObj.GetChild(1).GetComponent<Text>().text = string.Empty;
            }
            else
            {
                itemObj.GetChild(1).GetComponent<Text>().text = string.Empty + weapon.ammo;
            }
        }
    }

    /// <summary>
    /// Puts a consumable into the first empty item hotbar slot, unless the hotbar already holds
    /// it, and saves the hotbar.
    /// </summary>
    public void EquipCraftedIfPossible(Item item)
    {
        if (dataComps.hotbarItems_ref.CheckIfItemAlreadyExistsWithoutAdding(item.itemID))
        {
            return;
        }

        for (int i = 0; i < dataComps.itemHotbarSlot.Length; i++)
        {
            if (dataComps.itemHotbarSlot[i].transform.childCount == 0)
            {
                dataComps.hotbarItems_ref.AddItemToSlot(i, item.itemID);
                dataComps.invItems_ref.itemSlots[i].itemID = item.itemID;

                EquipmentData playerGearSave = SaveSystem.LoadEquipment();
                switch (i)
                {
                    case 0: playerGearSave.ItemSlot1 = item.itemID; break;
                    case 1: playerGearSave.ItemSlot2 = item.itemID; break;
                    case 2: playerGearSave.ItemSlot3 = item.itemID; break;
                    case 3: playerGearSave.ItemSlot4 = item.itemID; break;
                }
                SaveSystem.SaveEquipment(playerGearSave);

                // Refreshes the equipped item, in case the highlighted slot was the empty one.
                dataComps.inv_ref.SpecificItemHighlight(dataComps.inv_ref.currentItemSlotEquipped);
                return;
            }
        }
    }

    void SlotClicked()
    {
        Inventory panel = GetComponentInParent<Inventory>();

        if (panel == dataComps.hotbarItems_ref)
        {
            int slot = Array.IndexOf(dataComps.itemHotbarSlot, this);
            dataComps.inv_ref.SpecificItemHighlight(slot);
            SaveSystem.SetPlayerLastEquippedItemSlot(slot);

            if (itemID != 0)
            {
                dataComps.player_ref.GetComponent<UseItem>().UseItemObj(dataComps.itemDataBaseList_ref.getItemByID(itemID));
                dataComps.hotbarItems_ref.stackableSettings();
            }
        }
        else if (panel == dataComps.materialsInventory_ref && itemID != 0)
        {
            if (!dataComps.craftingInventory_ref.CheckIfItemAlreadyExistsWithoutAdding(itemID))
            {
                dataComps.craftingInventory_ref.addItemToInventory(itemID);
            }
        }
        else if (panel == dataComps.craftingInventory_ref && transform.childCount > 0)
        {
            Transform itemObj = transform.GetChild(0);
            itemObj.SetParent(null);
            Destroy(itemObj.gameObject);
            dataComps.craftingInventory_ref.updateItemList();
        }
    }
}
