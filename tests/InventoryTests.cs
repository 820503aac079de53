/*
 * Tests the inventory panels, picking up materials and crafting through a level opened by
 * LevelScene. Items arrive through InventoryDatabase's material and item properties. Panels are
 * opened with the Inventory button and InventorySwap's tab methods, and slot buttons are clicked
 * either through onClick directly or as a pointer click that respects interactable. Results are
 * read from slot item IDs, amount labels, equipment slots, events and the save system. Open must
 * run first, since dc and inv read the level it sets. Its extras and the blueprint helpers run as
 * part of the scene build.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The inventory tabs, picking up materials, crafting from the materials tab and the recipe slots.
/// </summary>
public class InventoryTests : GameTest
{
    /// <summary>
    /// Material save indices are the ID minus 100, e.g. Wood is 0, Stone 2 and Iron 7, as the
    /// GetItemValue calls use.
    /// </summary>
    const int Wood = 100, Stone = 102, Iron = 107, Flare = 117, Grenade = 130;

    LevelScene level;
    DatabaseComponents dc => level.dataComps;
    InventoryDatabase inv => level.inventory;

    /// <summary>Opens the island; extras are further objects of the same scene.</summary>
    void Open(Action extras = null)
    {
        level = LevelScene.Open();
        if (extras != null) EngineHost.BuildScene(extras);
        // Extras run in the scene build after the level opens, and the two frames let the scene's
        // scripts start before the test acts.
        EngineHost.Frames(2);
    }

    /// <summary>
    /// Invokes onClick directly, so it runs even when the button isn't interactable, unlike
    /// PlayerClick below.
    /// </summary>
    static void Click(Component slot) => slot.GetComponent<Button>().onClick.Invoke();

    /// <summary>
    /// Only non-public instance fields are searched, so a public field name finds nothing and
    /// SetValue throws.
    /// </summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// Holds the button for one frame, then gives one frame after release.
    /// </summary>
    static void PressOnce(string button)
    {
        EngineHost.Press(button);
        EngineHost.Step();
        EngineHost.Release(button);
        EngineHost.Step();
    }

    /// <summary>
    /// Reads every slot in child order, with 0 for an empty slot, so the arrays compared include
    /// the empties.
    /// </summary>
    static int[] Held(Inventory panel) =>
        Enumerable.Range(0, panel.slotsParent.childCount).Select(i => panel.slotsParent.GetChild(i).GetComponent<SelectedInvSlot>().itemID).ToArray();

    /// <summary>
    /// The amount label is child 1 of the item object that is the slot's first child.
    /// </summary>
    static string Amount(Inventory panel, int slot) => panel.slotsParent.GetChild(slot).GetChild(0).GetChild(1).GetComponent<Text>().text;

    /// <summary>The materials tab, opened as the player does: the Inventory button, then the tab button.</summary>
    InventorySwap OpenMaterialsTab()
    {
        InventorySwap tabs = null;
        // The tab switcher is built as a scene object, then Inventory opens the panels before the
        // materials tab is chosen.
        EngineHost.BuildScene(() => tabs = new GameObject("Inventory Tabs").AddComponent<InventorySwap>());
        PressOnce("Inventory");
        tabs.SwitchToMaterials();
        EngineHost.Frames(2);
        return tabs;
    }

    /// <summary>Puts the blueprints in the database, as the designer fills it, and gives the player the recipes in owned.</summary>
    void Blueprints(int[] owned, params Blueprint[] blueprints)
    {
        dc.bluePrintData_ref.blueprints.AddRange(blueprints);
        // haveRecipe is indexed by blueprint position, so owned { 1 } gives the second blueprint
        // passed.
        foreach (int b in owned) level.invItems.recipeList[0].haveRecipe[b] = true;
    }

    /// <summary>
    /// Arguments alternate ID and amount: Recipe(flare, Wood, 2, Stone, 1) gives ingredients [100,
    /// 102] and amounts [2, 1].
    /// </summary>
    static Blueprint Recipe(Item result, params int[] idAndAmount) => new Blueprint
    {
        finalItem = result,
        ingredients = idAndAmount.Where((_, i) => i % 2 == 0).ToList(),
        amount = idAndAmount.Where((_, i) => i % 2 == 1).ToList(),
    };

    [Fact]
    public void PickedUpMaterialsTakeOneSlotEachAndTheTabShowsTheirAmounts()
    {
        Open();
        Inventory materials = dc.materialsInventory_ref;

        inv.Wood += 2;
        inv.Stone += 1;
        // A second pickup of Wood adds to its slot: 2 + 3 = 5 in slot 0, with Stone next and the
        // other six of eight slots empty.
        inv.Wood += 3;
        Assert.Equal(new[] { Wood, Stone, 0, 0, 0, 0, 0, 0 }, Held(materials));
        Assert.Equal(new[] { Wood, Stone }, materials.itemsInInventory.Select(i => i.itemID));
        Assert.Equal(5, level.invItems.itemsSaveInventory[0].value[Wood - 100]);
        Assert.Equal(5, SaveSystem.GetItemValue(Wood - 100));
        Assert.True(SaveSystem.GetHaveItem(Stone - 100));

        OpenMaterialsTab();
        Assert.True(materials.gameObject.activeSelf);
        Assert.Equal("5", Amount(materials, 0));
        Assert.Equal("1", Amount(materials, 1));
    }

    [Fact]
    public void InventoryButtonAndTabsSwitchThePanelsAndTheHotbarButtonsFollowTheState()
    {
        // Made a consumable during the build, the flare goes to the item hotbar, where two pickups
        // show "2".
        Open(() => level.items.getItemByID(Flare).itemType = ItemType.Consumable);
        inv.Flare += 1;
        inv.Flare += 1;
        Assert.Equal("2", Amount(dc.hotbarItems_ref, 0));
        Button weaponHotbar = dc.wepHotbarSlot[0].GetComponent<Button>(), itemHotbar = dc.itemHotbarSlot[0].GetComponent<Button>();
        GameObject weaponsTab = dc.mainInventory_ref.gameObject, itemsTab = dc.itemsInventory_ref.gameObject, materialsTab = dc.materialsInventory_ref.gameObject;

        InventorySwap tabs = OpenMaterialsTab();
        Assert.Equal(InventoryState.MaterialInventory, inv.InvState);
        Assert.True(materialsTab.activeSelf);
        Assert.False(weaponsTab.activeSelf);
        Assert.False(weaponHotbar.interactable);
        Assert.True(itemHotbar.interactable);

        tabs.SwitchToItems();
        Assert.Equal(InventoryState.ItemsInventory, inv.InvState);
        Assert.True(itemsTab.activeSelf);
        Assert.False(materialsTab.activeSelf);
        Assert.False(itemHotbar.interactable);
        Assert.Equal("2", Amount(dc.itemsInventory_ref, 0));

        tabs.SwitchToWeapons();
        Assert.Equal(InventoryState.WepInventory, inv.InvState);
        Assert.True(weaponsTab.activeSelf);
        Assert.False(itemsTab.activeSelf);

        // The Inventory button closes whichever tab is open and gives the weapon hotbar back.
        PressOnce("Inventory");
        Assert.Equal(InventoryState.WepSlots, inv.InvState);
        Assert.False(weaponsTab.activeSelf || itemsTab.activeSelf || materialsTab.activeSelf);
        Assert.True(weaponHotbar.interactable);
    }

    [Fact]
    public void CraftingAFlareSpendsTheMaterialsPutsItOnTheItemHotbarAndCountsIt()
    {
        Item flare = null;
        Open(() =>
        {
            flare = level.items.getItemByID(Flare);
            flare.itemName = "Flare";
            flare.itemType = ItemType.Consumable;
            Blueprints(new[] { 1 }, Recipe(level.items.getItemByID(Grenade), Wood, 1), Recipe(flare, Wood, 2, Stone, 1));
        });
        craftItem heard = craftItem.None;
        int heardAmount = 0;
        InventoryDatabase.CraftingMission listener = () => { heard = inv.craftedItem; heardAmount = inv.craftedAmmount; };
        // The event is static and outlives the test, so the listener is removed in finally even
        // when an assertion fails.
        InventoryDatabase.craftingMissionEvent += listener;
        try
        {
            inv.Wood += 2;
            inv.Stone += 1;
            OpenMaterialsTab();
            Inventory materials = dc.materialsInventory_ref, crafting = dc.craftingInventory_ref;
            GameObject result = dc.craftResultSlot_ref.transform.GetChild(0).gameObject;

            // Wood alone is the grenade's recipe, which the player does not have.
            Click(materials.slotsParent.GetChild(0));
            EngineHost.Frames(2);
            // The crafting panel has three slots. The wood moves into the first and shows its held
            // amount, 2.
            Assert.Equal(new[] { Wood, 0, 0 }, Held(crafting));
            Assert.Equal("2", dc.craftingSlotTxt[0].text);
            Assert.False(result.activeSelf);

            Click(materials.slotsParent.GetChild(1));
            // A material already in a crafting slot isn't added again, so the slots stay Wood,
            // Stone, empty.
            Click(materials.slotsParent.GetChild(0)); // already in a crafting slot
            EngineHost.Frames(2);
            Assert.Equal(new[] { Wood, Stone, 0 }, Held(crafting));
            Assert.Equal("1", dc.craftingSlotTxt[1].text);
            // Two wood and one stone match the flare recipe, which the player owns, so its result
            // appears.
            Assert.True(result.activeSelf);
            Assert.Equal(Flare, result.GetComponent<ItemOnObject>().item.itemID);

            // Crafting spends 2 wood and 1 stone, leaving 0 of each. The flare takes the empty
            // first item hotbar slot, the event reports it, and an analytics event is sent.
            Click(dc.craftResultSlot_ref);
            EngineHost.Frames(2);
            Assert.False(result.activeSelf);
            Assert.Equal(0, SaveSystem.GetItemValue(Wood - 100));
            Assert.Equal(0, SaveSystem.GetItemValue(Stone - 100));
            Assert.Equal(1, SaveSystem.GetItemValue(Flare - 100));
            Assert.Equal("0", Amount(materials, 0));
            Assert.Equal(string.Empty, dc.craftingSlotTxt[0].text);
            Assert.Equal(Flare, dc.itemHotbarSlot[0].itemID);
            Assert.Equal(Flare, SaveSystem.LoadEquipment().ItemSlot1);
            Assert.Contains(flare, dc.itemsInventory_ref.itemsInInventory);
            Assert.Equal(craftItem.Flare, heard);
            Assert.Equal(1, heardAmount);
            Assert.Equal(1, level.dataManager.totalItemsCrafted);
            Assert.Contains(Analytics.events, e => e.name == "Crafted item is" && (string)e.data["Item name "] == "Flare");

            // A material taken back out of its crafting slot.
            Click(crafting.slotsParent.GetChild(0));
            Assert.Equal(new[] { 0, Stone, 0 }, Held(crafting));
        }
        finally
        {
            InventoryDatabase.craftingMissionEvent -= listener;
        }
    }

    [Fact]
    public void ACraftedWeaponIsOwnedAndDrawnAndCraftedAgainItsExtraClipsSurviveRedrawing()
    {
        SwitchWeapon[] boxes = new SwitchWeapon[2];
        Open(() =>
        {
            Blueprints(new[] { 0 }, Recipe(level.items.getItemByID(LevelScene.Pistol), Iron, 3));
            // With autoSwitchCrafted on and the multiplier at 2, a crafted weapon is drawn at
            // once, and crafting it again adds two clips.
            level.invItems.craftedWeaponClipMultiplier = 2;
            WeaponSlots weaponSlots = dc.transform.Find("WeaponSlots Database").GetComponent<WeaponSlots>();
            weaponSlots.autoSwitchCrafted = true;
            for (int i = 0; i < 2; i++)
            {
                GameObject go = new GameObject("Weapon Box " + (i + 1));
                SwitchWeapon box = boxes[i] = go.AddComponent<SwitchWeapon>();
                Set(box, "weaponBoxSlot", i + 1);
                Set(box, "weaponIndex", i == 0 ? LevelScene.BrokenSword : 0);
                Set(box, "isStoring", i == 0);
                Set(box, "playerWeapons_ref", level.weapons);
                Set(box, "ammotext", new GameObject("Ammo").AddComponent<Text>());
                go.AddComponent<Button>().onClick.AddListener(box.SwitchtoCurrentWeapon);
            }
            // Box 1 holds the broken sword and links to box 2; the weapon slots link to box 1.
            Set(boxes[0], "switchWeapon_ref", boxes[1]);
            Set(weaponSlots, "switchWeapon_ref", boxes[0]);
        });
        WeaponBehavior pistol = level.Weapon(LevelScene.Pistol);
        // Six iron pay for two crafts of 3, leaving 3 after the first.
        inv.Iron += 6;
        OpenMaterialsTab();
        Click(dc.materialsInventory_ref.slotsParent.GetChild(0));
        EngineHost.Frames(2);

        Click(dc.craftResultSlot_ref);
        EngineHost.Run(0.5f);
        Assert.True(pistol.haveWeapon);
        Assert.True(level.invItems.weaponsSaveInventory[0].haveWeapon[LevelScene.Pistol]);
        Assert.True(SaveSystem.LoadInventory().HaveWeapon[LevelScene.Pistol]);
        Assert.Contains(LevelScene.Pistol, Held(dc.mainInventory_ref));
        Assert.Equal(LevelScene.Pistol, SaveSystem.LoadEquipment().WeaponSlot2);
        Assert.Equal(LevelScene.Pistol, level.weapons.currentWeapon);
        Assert.Equal(2, level.weapons.totalWeapons);
        Assert.Equal(1, level.dataManager.levelWeaponsCrafted);
        Assert.Equal(3, SaveSystem.GetItemValue(Iron - 100));

        // Owned already, the pistol comes as two more clips of 10.
        Click(dc.craftResultSlot_ref);
        Assert.Equal(50, pistol.ammo);
        // Switching to box 1 and back to box 2 redraws the pistol, and its 50 rounds must survive.
        Click(boxes[0]);
        EngineHost.Run(0.5f);
        Click(boxes[1]);
        EngineHost.Run(0.5f);
        Assert.Equal(LevelScene.Pistol, level.weapons.currentWeapon);
        Assert.Equal(50, pistol.ammo);
        Assert.Equal(2, level.dataManager.levelWeaponsCrafted);
        Assert.Equal(2, level.dataManager.totalItemsCrafted);
    }

    [Fact]
    public void RecipeSlotsShowEachBlueprintInItsSlotReloadAfterDeletingAndTheTooltipShowsTheRecipe()
    {
        RecipeSlot recipes = null;
        Open(() =>
        {
            recipes = level.recipes;
            Blueprints(new int[0], Recipe(level.items.getItemByID(Flare), Wood, 2, Stone, 1, Iron, 4),
                Recipe(level.items.getItemByID(Grenade), Iron, 3), Recipe(level.items.getItemByID(LevelScene.Pistol), Stone, 5));
            // The Inspector buttons, as the designer presses them.
            recipes.LoadRecipeSlots();
            // Loading, deleting and loading again must leave a single set of slots.
            recipes.DeleteRecipeSlots();
            recipes.LoadRecipeSlots();
        });
        Transform slots = recipes.transform.Find("Slots - Recipes");
        int[] shown = Enumerable.Range(0, 3).Select(i => slots.GetChild(i).GetChild(0).GetComponent<ItemOnObject>().item.itemID).ToArray();
        Assert.Equal(new[] { Flare, Grenade, LevelScene.Pistol }, shown);
        // Each of the three blueprints fills one slot with two children, and the fourth slot stays
        // empty.
        Assert.All(Enumerable.Range(0, 3), i => Assert.Equal(2, slots.GetChild(i).childCount));
        Assert.Equal(0, slots.GetChild(3).childCount);

        recipes.DisplayRecipe(Flare, 0);
        // The grenade has one ingredient, 3 iron, so the third line left from the flare's recipe
        // is cleared and its icon hidden.
        recipes.DisplayRecipe(Grenade, 1);
        Assert.Equal("Item 130", recipes.recipeFinalITemName.text);
        Assert.Equal("Item 107", recipes.recipeItemDisplay[0].matName.text);
        Assert.Equal("X 3", recipes.recipeItemDisplay[0].matAmmount.text);
        Assert.Equal(string.Empty, recipes.recipeItemDisplay[2].matName.text);
        Assert.False(recipes.recipeItemDisplay[2].materialIcon.enabled);
        recipes.DisplayRecipe(Flare, 0);
        // Showing the flare again restores its third ingredient, 4 iron.
        Assert.Equal("X 4", recipes.recipeItemDisplay[2].matAmmount.text);
        Assert.True(recipes.recipeItemDisplay[2].materialIcon.enabled);
    }

    /// <summary>A click as the player makes it: a button that is not interactable ignores it.</summary>
    static void PlayerClick(Component slot) => slot.GetComponent<Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));

    [Fact]
    public void AWeaponPickedInTheWeaponsTabGoesIntoTheClickedHotbarBoxIsSavedAndDrawn()
    {
        WeaponSlots weaponSlots = null;
        Open(() =>
        {
            // The pistol is owned and put in the weapons tab along with weapon 2. The boxes here
            // have no buttons.
            level.Weapon(LevelScene.Pistol).haveWeapon = true;
            dc.mainInventory_ref.addItemToInventory(LevelScene.Pistol);
            dc.mainInventory_ref.addItemToInventory(2);
            weaponSlots = dc.transform.Find("WeaponSlots Database").GetComponent<WeaponSlots>();
            for (int i = 0; i < 2; i++)
            {
                SwitchWeapon box = new GameObject("Weapon Box " + (i + 1)).AddComponent<SwitchWeapon>();
                Set(box, "weaponBoxSlot", i + 1);
                Set(box, "weaponIndex", i == 0 ? LevelScene.BrokenSword : 0);
                Set(box, "isStoring", i == 0);
                Set(box, "playerWeapons_ref", level.weapons);
                Set(box, "ammotext", new GameObject("Ammo").AddComponent<Text>());
            }
        });
        PressOnce("Inventory");
        Button pistolInTab = dc.mainInventory_ref.slotsParent.GetChild(Array.IndexOf(Held(dc.mainInventory_ref), LevelScene.Pistol)).GetComponent<Button>();

        PlayerClick(dc.wepHotbarSlot[1]); // the hotbar is locked until a weapon is picked
        PlayerClick(pistolInTab);
        Assert.Equal(InventoryState.WepSelect, inv.InvState);
        // While a weapon is picked, its tab button is locked until a hotbar box takes it.
        Assert.False(pistolInTab.interactable);

        PlayerClick(dc.wepHotbarSlot[1]);
        EngineHost.Run(0.5f);
        Assert.Equal(InventoryState.WepInventory, inv.InvState);
        Assert.True(pistolInTab.interactable);
        // The box that took the weapon is locked; its label shows the pistol's 30 rounds.
        Assert.False(dc.wepHotbarSlot[1].GetComponent<Button>().interactable);
        Assert.Equal(new[] { LevelScene.BrokenSword, LevelScene.Pistol, 0, 0, 0, 0 }, Held(dc.hotbarWeapons_ref));
        Assert.Equal("30", Amount(dc.hotbarWeapons_ref, 1));
        Assert.Equal(LevelScene.Pistol, level.invItems.weaponSlots[1].weaponID);
        Assert.Equal(LevelScene.Pistol, weaponSlots.slotWeaponIndex[1]);
        Assert.Equal(LevelScene.Pistol, SaveSystem.LoadEquipment().WeaponSlot2);
        // The boxes re-read the slots: box 2 holds the pistol now and draws it.
        Assert.Equal(LevelScene.Pistol, level.weapons.currentWeapon);

        // Another box taking a weapon leaves the pistol's ammo label as it is.
        PlayerClick(dc.mainInventory_ref.slotsParent.GetChild(Array.IndexOf(Held(dc.mainInventory_ref), 2)));
        PlayerClick(dc.wepHotbarSlot[2]);
        Assert.Equal(2, Held(dc.hotbarWeapons_ref)[2]);
        Assert.Equal("30", Amount(dc.hotbarWeapons_ref, 1));

        // Back in play, the box switched to is saved and focused when the hotbar is back.
        PressOnce("Inventory");
        // Out of the panels, clicking hotbar box 2 saves slot index 1 as the last equipped.
        // Opening and closing the inventory then focuses that box.
        PlayerClick(dc.wepHotbarSlot[1]);
        Assert.Equal(1, SaveSystem.GetPlayerLastEquippedWeaponSlot());
        PressOnce("Inventory");
        PressOnce("Inventory");
        Assert.Same(dc.wepHotbarSlot[1].gameObject, UnityEngine.EventSystems.EventSystem.current.firstSelectedGameObject);
    }

    [Fact]
    public void AnItemPickedInTheItemsTabReplacesTheClickedHotbarItemAndIsSaved()
    {
        const int Turret = 121, FireTrap = 122;
        Open(() =>
        {
            // All five are made consumables so they fill the item hotbar in pickup order.
            foreach (int id in new[] { Flare, Flare + 1, Flare + 2, Turret, FireTrap }) level.items.getItemByID(id).itemType = ItemType.Consumable;
        });
        inv.Flare = 1;
        inv.Landmine = 1;
        inv.SpeedTreeSap = 1;
        inv.Turret = 1;
        // The four hotbar slots are taken, so the fire traps land only in the items tab, at slot
        // 4.
        inv.FireTrap = 2; // the hotbar is full: only in the items tab
        Assert.Equal(new[] { Flare, Flare + 1, Flare + 2, Turret }, Held(dc.hotbarItems_ref));
        InventorySwap tabs = null;
        EngineHost.BuildScene(() => tabs = new GameObject("Inventory Tabs").AddComponent<InventorySwap>());
        PressOnce("Inventory");
        tabs.SwitchToItems();
        Assert.Equal(FireTrap, Held(dc.itemsInventory_ref)[4]);

        PlayerClick(dc.itemsInventory_ref.slotsParent.GetChild(4));
        Assert.Equal(InventoryState.ItemSelect, inv.InvState);
        // The fire traps replace the second hotbar item and show their count of 2.
        PlayerClick(dc.itemHotbarSlot[1]);
        EngineHost.Frames(2);
        Assert.Equal(InventoryState.ItemsInventory, inv.InvState);
        Assert.False(dc.itemHotbarSlot[1].GetComponent<Button>().interactable);
        Assert.Equal(new[] { Flare, FireTrap, Flare + 2, Turret }, Held(dc.hotbarItems_ref));
        Assert.Equal("2", Amount(dc.hotbarItems_ref, 1));
        Assert.Equal(FireTrap, level.invItems.itemSlots[1].itemID);
        Assert.Equal(FireTrap, SaveSystem.LoadEquipment().ItemSlot2);
        Assert.Equal(2, inv.FireTrap); // placed, not used
    }
}
