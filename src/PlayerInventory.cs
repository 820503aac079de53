using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On the player: opens and closes the inventory tabs (weapons, items, materials) and the store,
/// and moves InventoryDatabase.InvState along; InventoryDatabase calls back CallEvents for the
/// menus it leaves. In play, "Inventory" opens the weapons tab (or closes the open tab), "Use"
/// opens the store inside its zone, "NextItem" highlights the next hotbar item and "UseItem"
/// uses the highlighted one.
/// </summary>
public class PlayerInventory : MonoBehaviour
{
    private DatabaseComponents dataComps;
    private WeaponSlots weaponSlots_ref;

    void Awake()
    {
        dataComps = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>();
        // The same child of the database object that the weapon boxes use.
        weaponSlots_ref = dataComps.transform.Find("WeaponSlots Database").GetComponent<WeaponSlots>();
    }

    void Update()
    {
        InventoryState state = dataComps.inv_ref.InvState;

        if (Input.GetButtonDown("Inventory"))
        {
            if (state == InventoryState.WepSlots)
            {
                WeaponsSwitch();
            }
            else if (state != InventoryState.StoreSlot)
            {
                CloseInventory();
            }
        }
        else if (state == InventoryState.WepSlots)
        {
            if (Input.GetButtonDown("Use") && dataComps.store.canOpenStore)
            {
                StoreSwitch();
            }

            if (Input.GetButtonDown("NextItem"))
            {
                dataComps.inv_ref.ItemHighlight();
                SaveSystem.SetPlayerLastEquippedItemSlot(dataComps.inv_ref.currentItemSlotEquipped);
            }

            if (Input.GetButtonDown("UseItem") && dataComps.inv_ref.currentItemEquipped != 0)
            {
                GetComponent<UseItem>().UseItemObj(dataComps.itemDataBaseList_ref.getItemByID(dataComps.inv_ref.currentItemEquipped));
                dataComps.hotbarItems_ref.stackableSettings();
            }
        }
    }

    /// <summary>
    /// 1 closes the weapons inventory, 3 locks its weapon list while a hotbar slot is chosen,
    /// 4 unlocks it and refreshes the weapon icons, 6 closes the materials inventory, 8 closes the
    /// items inventory and refreshes the equipped hotbar item.
    /// </summary>
    public void CallEvents(int code)
    {
        switch (code)
        {
            case 1:
                dataComps.mainInventory_ref.gameObject.SetActive(false);
                break;
            case 3:
                SetWeaponListInteractable(false);
                break;
            case 4:
                SetWeaponListInteractable(true);
                weaponSlots_ref.WeaponIconsChecker();
                break;
            case 6:
                dataComps.materialsInventory_ref.gameObject.SetActive(false);
                break;
            case 8:
                dataComps.itemsInventory_ref.gameObject.SetActive(false);
                dataComps.inv_ref.SpecificItemHighlight(dataComps.inv_ref.currentItemSlotEquipped);
                break;
        }
    }

    //The panel is shown before the state changes, so the new focus can be selected in it
    public void WeaponsSwitch()
    {
        dataComps.mainInventory_ref.gameObject.SetActive(true);
        weaponSlots_ref.WeaponIconsChecker();
        dataComps.inv_ref.InvState = InventoryState.WepInventory;
    }

    public void MaterialsSwitch()
    {
        dataComps.materialsInventory_ref.gameObject.SetActive(true);
        dataComps.materialsInventory_ref.stackableSettings();
        dataComps.inv_ref.InvState = InventoryState.MaterialInventory;
    }

    public void ItemsSwitch()
    {
        dataComps.itemsInventory_ref.gameObject.SetActive(true);
        dataComps.itemsInventory_ref.stackableSettings();
        dataComps.inv_ref.InvState = InventoryState.ItemsInventory;
    }

    /// <summary>
    /// Closes an open store, or opens it restocked: the rolled items and recipes are cleared from
    /// their slots first, since the store only fills empty slots.
    /// </summary>
    public void StoreSwitch()
    {
        if (dataComps.storePanel.activeSelf)
        {
            dataComps.storePanel.SetActive(false);
            dataComps.inv_ref.InvState = InventoryState.WepSlots;
        }
        else
        {
            dataComps.storePanel.SetActive(true);
            ClearSlots(dataComps.itemStoreSlots);
            ClearSlots(dataComps.recipeStoreSlots);
            dataComps.store.OpenStore();
            dataComps.store.RefreshEquippedWeapon();
            weaponSlots_ref.HideOwnedWeapons(true);
            dataComps.inv_ref.InvState = InventoryState.StoreSlot;
        }
    }

    /// <summary>
    /// Puts the weapon picked in the weapons tab into weapon hotbar box slot: WeaponSlots saves it
    /// and the boxes re-read it, as when a box stores a weapon; then back to the weapons tab.
    /// </summary>
    public void EquipSelectedWeapon(int slot)
    {
        int weapon = dataComps.inv_ref.wepIndexToEquip;
        ClearSlots(new[] { dataComps.wepHotbarSlot[slot] });
        dataComps.hotbarWeapons_ref.AddItemToSlot(slot, weapon);
        dataComps.wepHotbarSlot[slot].MeleeWeaponValueDisplay();
        dataComps.invItems_ref.weaponSlots[slot].weaponID = weapon;
        weaponSlots_ref.slotWeaponIndex[slot] = weapon;
        weaponSlots_ref.SaveWeaponCollection();
        weaponSlots_ref.LoadWeaponCollection();
        dataComps.inv_ref.InvState = InventoryState.WepInventory;
    }

    //Same for an item of the items tab, saved in the item slot InventoriesItems reads back
    public void EquipSelectedItem(int slot)
    {
        int item = dataComps.inv_ref.itemIndexToEquip;
        ClearSlots(new[] { dataComps.itemHotbarSlot[slot] });
        dataComps.hotbarItems_ref.AddItemToSlot(slot, item);
        dataComps.invItems_ref.itemSlots[slot].itemID = item;
        switch (slot)
        {
            case 0: SaveSystem.SetItemSlotOne(item); break;
            case 1: SaveSystem.SetItemSlotTwo(item); break;
            case 2: SaveSystem.SetItemSlotThree(item); break;
            case 3: SaveSystem.SetItemSlotFour(item); break;
        }
        dataComps.inv_ref.InvState = InventoryState.ItemsInventory;
    }

    void CloseInventory()
    {
        CallEvents(1);
        CallEvents(6);
        CallEvents(8);
        dataComps.inv_ref.InvState = InventoryState.WepSlots;
    }

    void SetWeaponListInteractable(bool interactable)
    {
        foreach (Button weaponButton in dataComps.mainInventory_ref.slotsParent.GetComponentsInChildren<Button>(true))
        {
            weaponButton.interactable = interactable;
        }
    }

    void ClearSlots(SelectedInvSlot[] slots)
    {
        for (int i = 0; i < slots.Length; i++)
        {
            if (slots[i].transform.childCount > 0)
            {
                // Taken out first, so the slot is empty at once for the store to refill.
                Transform itemObj = slots[i].transform.GetChild(0);
                itemObj.SetParent(null);
                Destroy(itemObj.gameObject);
            }
        }
    }
}
