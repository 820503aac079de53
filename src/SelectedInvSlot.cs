using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

/// <summary>
/// A slot object with a Button: weapon and item hotbars, crafting, materials inventory and store.
/// itemID is the item the slot holds (0 = empty). The hotbar slots follow InventoryDatabase's
/// interactable events. A click on a weapon or item of its inventory tab picks it for the hotbar,
/// and a click on a hotbar slot then puts it there; otherwise a click on a weapon hotbar slot
/// keeps it as the last equipped one, on an item hotbar slot selects and uses its item, on a materials
/// slot puts the material into the crafting panel, on a crafting slot takes it back out, and on an
/// ammo, item or recipe store slot buys its offer. Selecting a slot and clicking it play the
/// player's menu sounds.
/// </summary>
public class SelectedInvSlot : MonoBehaviour, ISelectHandler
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
    /// it (then only its amount is shown anew), and saves the hotbar.
    /// </summary>
    public void EquipCraftedIfPossible(Item item)
    {
        if (dataComps.hotbarItems_ref.CheckIfItemAlreadyExistsWithoutAdding(item.itemID))
        {
            dataComps.hotbarItems_ref.stackableSettings();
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

    public void OnSelect(BaseEventData eventData)
    {
        dataComps.playerSpeaker_ref.PlayMenuUIfx(UIHoverAndUse.Hover);
    }

    void SlotClicked()
    {
        dataComps.playerSpeaker_ref.PlayMenuUIfx(UIHoverAndUse.Use);
        Inventory panel = GetComponentInParent<Inventory>();

        // The store slots sit in no inventory panel, so they are told apart first.
        if (Array.IndexOf(dataComps.ammoStoreSlots, this) >= 0)
        {
            BuyItem(dataComps.store.storeAmmoItems[Array.IndexOf(dataComps.ammoStoreSlots, this)]);
        }
        else if (Array.IndexOf(dataComps.itemStoreSlots, this) >= 0)
        {
            BuyItem(dataComps.store.storeItemitems[Array.IndexOf(dataComps.itemStoreSlots, this)]);
        }
        else if (Array.IndexOf(dataComps.recipeStoreSlots, this) >= 0)
        {
            BuyRecipe(dataComps.store.resultRecipe[Array.IndexOf(dataComps.recipeStoreSlots, this)]);
        }
        // A weapon or item of its tab is picked first, then the hotbar slot that takes it.
        else if (panel == dataComps.mainInventory_ref && itemID != 0)
        {
            dataComps.inv_ref.wepIndexToEquip = itemID;
            dataComps.inv_ref.InvState = InventoryState.WepSelect;
        }
        else if (panel == dataComps.itemsInventory_ref && itemID != 0)
        {
            dataComps.inv_ref.itemIndexToEquip = itemID;
            dataComps.inv_ref.InvState = InventoryState.ItemSelect;
        }
        else if (panel == dataComps.hotbarWeapons_ref && dataComps.inv_ref.InvState == InventoryState.WepSelect)
        {
            dataComps.playerInventory_ref.EquipSelectedWeapon(Array.IndexOf(dataComps.wepHotbarSlot, this));
        }
        else if (panel == dataComps.hotbarItems_ref && dataComps.inv_ref.InvState == InventoryState.ItemSelect)
        {
            dataComps.playerInventory_ref.EquipSelectedItem(Array.IndexOf(dataComps.itemHotbarSlot, this));
        }
        else if (panel == dataComps.hotbarWeapons_ref && itemID != 0)
        {
            // The weapon box on this slot draws its weapon; the slot is kept for the WepSlots focus.
            dataComps.invItems_ref.lastEquippedWeaponSlot = Array.IndexOf(dataComps.wepHotbarSlot, this);
            SaveSystem.SetPlayerLastEquippedWeaponSlot(dataComps.invItems_ref.lastEquippedWeaponSlot);
        }
        else if (panel == dataComps.hotbarItems_ref)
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

    //The store charges the item's price in gold cubes, or shows its max-stack or not-enough-gold popup
    void BuyItem(Item item)
    {
        if (dataComps.invItems_ref.itemsSaveInventory[0].value[item.itemID - 100] >= item.maxStack)
        {
            dataComps.store.DisplayUI(5);
            return;
        }
        if (SaveSystem.GetGoldCubes() < item.cubeCost)
        {
            dataComps.store.DisplayUI(2);
            return;
        }
        dataComps.store.SubstractGoldCubes(item.cubeCost);
        dataComps.inv_ref.PurchaseItem(item, 1);
    }

    //A recipe offer sells the blueprint: the player has its recipe from then on
    void BuyRecipe(int blueprint)
    {
        int price = dataComps.bluePrintData_ref.blueprints[blueprint].cubeCost;
        if (SaveSystem.GetGoldCubes() < price)
        {
            dataComps.store.DisplayUI(2);
            return;
        }
        dataComps.store.SubstractGoldCubes(price);
        dataComps.invItems_ref.recipeList[0].haveRecipe[blueprint] = true;
        SaveSystem.SetHaveRecipe(blueprint, true);
    }
}
