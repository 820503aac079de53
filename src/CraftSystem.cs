using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// On the crafting panel, the parent of "ResultSlot - CraftSystem". The crafting slots hold the
/// materials the player put in. When they are exactly the ingredients of a blueprint whose recipe
/// the player has, and enough of each is owned, the result slot shows the final item, and a click
/// on the result slot crafts it.
/// </summary>
public class CraftSystem : MonoBehaviour
{
    [EasyEditor.ReadOnly]
    [SerializeField]
    private int matchedBlueprint = -1; //Blueprint shown in the result slot, -1 for none

    private DatabaseComponents dataComps;
    private CraftResultSlot craftResultSlot;
    private WeaponSlots weaponSlots_ref;

    void Start()
    {
        // Found by tag and by child names, so renaming any of these objects breaks the lookup.
        dataComps = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>();
        weaponSlots_ref = dataComps.transform.Find("WeaponSlots Database").GetComponent<WeaponSlots>();
        craftResultSlot = transform.Find("ResultSlot - CraftSystem").GetComponent<CraftResultSlot>();
        craftResultSlot.GetComponent<Button>().onClick.AddListener(CraftItem);
    }

    void Update()
    {
        // The three amount labels follow the owned amount of the material in each slot.
        if (dataComps.inv_ref.CraftSlot1 != OwnedInSlot(0))
        {
            // Each label is written only when it differs, so the property setter does not run
            // every frame.
            dataComps.inv_ref.CraftSlot1 = OwnedInSlot(0);
        }
        if (dataComps.inv_ref.CraftSlot2 != OwnedInSlot(1))
        {
            dataComps.inv_ref.CraftSlot2 = OwnedInSlot(1);
        }
        if (dataComps.inv_ref.CraftSlot3 != OwnedInSlot(2))
        {
            dataComps.inv_ref.CraftSlot3 = OwnedInSlot(2);
        }

        // The result slot is only told when the match changes.
        int found = FindBlueprint();
        if (found != matchedBlueprint)
        {
            matchedBlueprint = found;
            if (found >= 0)
            {
                craftResultSlot.DisplayResultItem(dataComps.bluePrintData_ref.blueprints[found].finalItem.itemID);
            }
            else
            {
                craftResultSlot.HideResultItem();
            }
        }
    }

    /// <summary>
    /// Item id of the first item in the slot, or 0 when the slot is empty; 0 never names a
    /// material.
    /// </summary>
    int MaterialInSlot(int slot)
    {
        Transform slotTransform = dataComps.craftingSlots_ref[slot].transform;
        if (slotTransform.childCount > 0)
        {
            return slotTransform.GetChild(0).GetComponent<ItemOnObject>().item.itemID;
        }
        return 0;
    }

    int OwnedInSlot(int slot)
    {
        if (MaterialInSlot(slot) == 0)
        {
            return 0;
        }
        return Owned(MaterialInSlot(slot));
    }

    /// <summary>
    /// Owned counts start at item id 100: id 100 reads index 0 and id 125 reads index 25. An id
    /// below 100 has no entry here.
    /// </summary>
    int Owned(int id)
    {
        return dataComps.invItems_ref.itemsSaveInventory[0].value[id - 100];
    }

    /// <summary>
    /// The first blueprint, in list order, whose ingredient count equals the number of filled
    /// slots, every ingredient of which is among the materials, and whose recipe is owned with
    /// enough of each ingredient. Slot order does not matter. Returns -1 when every slot is empty
    /// or nothing matches.
    /// </summary>
    int FindBlueprint()
    {
        List<int> materials = new List<int>();
        for (int i = 0; i < dataComps.craftingSlots_ref.Length; i++)
        {
            if (MaterialInSlot(i) != 0)
            {
                materials.Add(MaterialInSlot(i));
            }
        }
        if (materials.Count == 0)
        {
            return -1;
        }

        List<Blueprint> blueprints = dataComps.bluePrintData_ref.blueprints;
        for (int b = 0; b < blueprints.Count; b++)
        {
            // haveRecipe is indexed by blueprint index, so it must follow the blueprint list's
            // order.
            if (!dataComps.invItems_ref.recipeList[0].haveRecipe[b] || blueprints[b].ingredients.Count != materials.Count)
            {
                continue;
            }

            bool canCraft = true;
            for (int j = 0; j < blueprints[b].ingredients.Count; j++)
            {
                // amount[j] is the quantity needed of ingredients[j]; the two lists pair by index.
                if (!materials.Contains(blueprints[b].ingredients[j]) || Owned(blueprints[b].ingredients[j]) < blueprints[b].amount[j])
                {
                    canCraft = false;
                }
            }
            if (canCraft)
            {
                return b;
            }
        }
        return -1;
    }

    /// <summary>
    /// Crafts the blueprint currently shown in the result slot, and does nothing while none is
    /// shown.
    /// </summary>
    void CraftItem()
    {
        if (matchedBlueprint < 0)
        {
            return;
        }

        Blueprint blueprint = dataComps.bluePrintData_ref.blueprints[matchedBlueprint];
        Item crafted = dataComps.itemDataBaseList_ref.getItemByID(blueprint.finalItem.itemID);
        DataBaseManager dataBaseManager = dataComps.GetComponent<DataBaseManager>();

        // The ingredients are spent before the result is given.
        for (int j = 0; j < blueprint.ingredients.Count; j++)
        {
            SetAmount(dataComps, blueprint.ingredients[j], Owned(blueprint.ingredients[j]) - blueprint.amount[j]);
        }

        // Ids under 100 are weapons. The id indexes weaponOrder and the weapon save arrays
        // directly.
        if (crafted.itemID < 100)
        {
            WeaponBehavior weapon = dataComps.playerWeapons_ref.weaponOrder[crafted.itemID].GetComponent<WeaponBehavior>();
            if (weapon.haveWeapon)
            {
                // A weapon already owned comes as extra clips, in the save the weapon re-reads
                // when drawn.
                InventoriesItems.WeaponsSaveInventory save = dataComps.invItems_ref.weaponsSaveInventory[0];
                // For example, a clip size of 10 with a multiplier of 2 adds 20 rounds.
                save.ammoList[crafted.itemID] += save.clipSize[crafted.itemID] * dataComps.invItems_ref.craftedWeaponClipMultiplier;
                weapon.ammo = save.ammoList[crafted.itemID];
            }
            else
            {
                weapon.haveWeapon = true;
                dataComps.invItems_ref.weaponsSaveInventory[0].haveWeapon[crafted.itemID] = true;
                // Ownership is kept in three places, the weapon, the save inventory and
                // SaveSystem, and all three are set together.
                SaveSystem.SetHaveWeapon(crafted.itemID, true);
                dataComps.mainInventory_ref.addItemToInventory(crafted.itemID);

                if (weaponSlots_ref.autoSwitchCrafted)
                {
                    weaponSlots_ref.AutoEquippCraftedWeapon(crafted.itemID);
                }
            }
            dataBaseManager.levelWeaponsCrafted++;
        }
        else
        {
            SetAmount(dataComps, crafted.itemID, Owned(crafted.itemID) + 1);
        }

        // Missions know the crafted items by their names.
        craftItem craftedName = craftItem.None;
        // IsDefined matches the exact, case-sensitive enum name; an item whose name is not in
        // craftItem is reported as None.
        if (System.Enum.IsDefined(typeof(craftItem), crafted.itemName))
        {
            craftedName = (craftItem)System.Enum.Parse(typeof(craftItem), crafted.itemName);
        }
        dataComps.inv_ref.CallCraftedEvent(craftedName, 1);

        dataBaseManager.totalItemsCrafted++;
        dataBaseManager.CraftingAnalyticEvent(crafted);

        dataComps.materialsInventory_ref.stackableSettings();
    }

    /// <summary>
    /// Sets an owned amount through InventoryDatabase's count properties, which keep their own
    /// counts, the save and the inventories in step; an item without a property goes straight to
    /// PickUpItem. Static, so ItemPickup can use it while the crafting panel is hidden.
    /// </summary>
    public static void SetAmount(DatabaseComponents dataComps, int id, int amount)
    {
        // Ids 100 to 131 and 136 have count properties. Ids 126, 132 to 135 and any other id go to
        // PickUpItem, with the amount passed as given.
        InventoryDatabase inv = dataComps.inv_ref;

        switch (id)
        {
            case 100: inv.Wood = amount; break;
            case 101: inv.DarkWood = amount; break;
            case 102: inv.Stone = amount; break;
            case 103: inv.DarkStone = amount; break;
            case 104: inv.Vines = amount; break;
            case 105: inv.HardenedWood = amount; break;
            case 106: inv.HardenedDarkWood = amount; break;
            case 107: inv.Iron = amount; break;
            case 108: inv.DarkIron = amount; break;
            case 109: inv.Steel = amount; break;
            case 110: inv.DarkSteel = amount; break;
            case 111: inv.Charcoal = amount; break;
            case 112: inv.Cloth = amount; break;
            case 113: inv.BallisticHelmet = amount; break;
            case 114: inv.Level2BodyArmor = amount; break;
            case 115: inv.Level3BodyArmor = amount; break;
            case 116: inv.Level4BodyArmor = amount; break;
            case 117: inv.Flare = amount; break;
            case 118: inv.Landmine = amount; break;
            case 119: inv.SpeedTreeSap = amount; break;
            case 120: inv.Bonfire = amount; break;
            case 121: inv.Turret = amount; break;
            case 122: inv.FireTrap = amount; break;
            case 123: inv.ToughnessTreeSap = amount; break;
            case 124: inv.HealthPack = amount; break;
            case 125: inv.Apples = amount; break;
            case 127: inv.Meat = amount; break;
            case 128: inv.Banana = amount; break;
            case 129: inv.Coconut = amount; break;
            case 130: inv.Grenade = amount; break;
            case 131: inv.WoodArmor = amount; break;
            case 136: inv.ChickenAtk = amount; break;
            default: inv.PickUpItem(dataComps.itemDataBaseList_ref.getItemByID(id), amount); break;
        }
    }
}
