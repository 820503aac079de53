/*
 * Checks the island store from start to finish. It covers opening the store from its zone with
 * Use, the materials and recipes rolled on each visit, refusing a full stack, the upgrade reel
 * with its cost, save and achievements, and what the shopkeeper drops when shot. Open builds the
 * zone, the upgrade button and the slot machine pop-up in BuildScene, filling private fields by
 * reflection, then runs two frames so start-up has finished. WalkTo, PressUse and Draw move the
 * player with simulated input and time. The assertions then read back the store, the inventory,
 * the save system and the UI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The store: its zone and the Use button, the stock the offers are rolled from, the weapon upgrade
/// reel and the shopkeeper's gold. Each test opens the island core (LevelScene) and adds the store's
/// zone, the upgrade button of the store panel and the slot machine pop-up, as the scene holds them.
/// </summary>
public class StoreTests : GameTest
{
    /// <summary>
    /// InZone is the centre of the 4-unit store box; Outside is 20 units back, well past its edge.
    /// </summary>
    static readonly Vector3 InZone = new Vector3(0, 1, 20), Outside = new Vector3(0, 1, 0);

    LevelScene level;
    DatabaseComponents dc => level.dataComps;
    /// <summary>
    /// The first weapons save slot, holding per-weapon damage, force, upgrade counts and block
    /// flags that the tests read and set.
    /// </summary>
    InventoriesItems.WeaponsSaveInventory save => level.invItems.weaponsSaveInventory[0];
    GameObject usePrompt;
    Button upgradeButton, stopButton;
    Text reelText;

    /// <summary>
    /// Sets a private instance field by name. If no field has that name, GetField returns null and
    /// SetValue throws a NullReferenceException.
    /// </summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// Creates a named child holding T. SetParent keeps world position, so the new object stays at
    /// the world origin whatever the parent's position.
    /// </summary>
    static T Child<T>(string name, Transform parent) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// The extras callback runs in the same BuildScene after the standard pieces, so a test can add
    /// objects before start-up. The two frames afterwards let Start and a first Update run.
    /// </summary>
    void Open(Action extras = null)
    {
        level = LevelScene.Open();
        EngineHost.BuildScene(() =>
        {
            usePrompt = new GameObject("Store Use Prompt");
            GameObject zone = new GameObject("Store Zone");
            zone.transform.position = InZone;
            BoxCollider box = zone.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = Vector3.one * 4;
            // The trigger shows usePrompt while the player is inside the zone; the field is
            // private, hence reflection.
            Set(zone.AddComponent<StoreTrigger>(), "storePopUp", usePrompt);

            upgradeButton = Child<Button>("Upgrade Button", dc.storePanel.transform);
            // The button calls OpenStoreUpgrades on its own Buttons component, so invoking onClick
            // is the same as clicking it.
            upgradeButton.onClick.AddListener(upgradeButton.gameObject.AddComponent<Buttons>().OpenStoreUpgrades);

            GameObject machine = new GameObject("Slot - Machine");
            machine.AddComponent<AudioSource>();
            StoreWepUpgrade reel = machine.AddComponent<StoreWepUpgrade>();
            reelText = Child<Text>("Upgrade Text", machine.transform);
            Set(reel, "upgradeText", reelText);
            stopButton = Child<Button>("Stop Button", machine.transform);
            stopButton.onClick.AddListener(reel.StopSlotMachine);
            Set(reel, "stopButton", stopButton.gameObject);
            Set(reel, "stop_text_bounce", stopButton.gameObject.AddComponent<TextBounce>());
            // The data components point at the machine and the reel, so the store can show the
            // pop-up and start the spin.
            dc.storeWeaponPopUp = machine;
            dc.storeWepUpgrade_ref = reel;
            // A tagged Steam stats object receives the achievements that the upgrade test checks.
            dc.steamStatsAndAch_ref = new GameObject("Platform Managers") { tag = "PlatformManagers" }.AddComponent<SteamStatsAndAchievements>();
            extras?.Invoke();
        });
        EngineHost.Frames(2);
    }

    /// <summary>
    /// Moves the player by placing it, not by walking; two frames let the trigger enter or exit
    /// fire.
    /// </summary>
    void WalkTo(Vector3 position)
    {
        level.player.transform.position = position;
        EngineHost.Frames(2);
    }

    /// <summary>
    /// Press and release each get their own step, so code that reads either edge of Use sees it
    /// exactly once.
    /// </summary>
    static void PressUse()
    {
        EngineHost.Press("Use");
        EngineHost.Step();
        EngineHost.Release("Use");
        EngineHost.Step();
    }

    /// <summary>
    /// Starts the switch to the weapon and waits 0.5 s for the draw.
    /// </summary>
    void Draw(int weapon)
    {
        level.weapons.StartWeaponSelect(weapon);
        EngineHost.Run(0.5f);
    }

    /// <summary>
    /// The offered item is read from the ItemOnObject on the slot's first child.
    /// </summary>
    static Item Offer(SelectedInvSlot slot) => slot.transform.GetChild(0).GetComponent<ItemOnObject>().item;

    [Fact]
    public void UseInTheStoreZoneOpensTheStoreWithOffersFromTheWholeStockAndWalkingOutClosesIt()
    {
        Open(() =>
        {
            // Blueprints 0 to 3 make items 117 to 120 and cost 0, 10, 20 and 30.
            for (int i = 0; i < 4; i++)
                dc.bluePrintData_ref.blueprints.Add(new Blueprint { finalItem = level.items.getItemByID(117 + i), cubeCost = 10 * i });
            // Two recipe slots with price and name texts are built under the store panel. The
            // store's recipe arrays are sized to match, so each visit fills exactly two recipes.
            Transform recipes = new GameObject("Slots - Store Recipe").transform;
            recipes.SetParent(dc.storePanel.transform);
            dc.recipeStoreSlots = new SelectedInvSlot[2];
            dc.recipePriceTxt = new Text[2];
            dc.recipeNameTxt = new Text[2];
            for (int i = 0; i < 2; i++)
            {
                dc.recipeStoreSlots[i] = Child<Button>("Slot " + i, recipes).gameObject.AddComponent<SelectedInvSlot>();
                dc.recipePriceTxt[i] = Child<Text>("Price " + i, recipes);
                dc.recipeNameTxt[i] = Child<Text>("Name " + i, recipes);
            }
            level.store.resultRecipe = new int[2];
            level.store.storeRecipeItems = new Item[2];
        });
        // The panel is closed until Use is pressed in the zone. The four ammo offers are fixed at
        // items 132 to 135 and are in place before the first visit.
        Assert.False(dc.storePanel.activeSelf);
        Assert.Equal(new[] { 132, 133, 134, 135 }, dc.ammoStoreSlots.Select(s => Offer(s).itemID));

        // Each visit rolls four materials and two recipes anew.
        HashSet<int> materials = new HashSet<int>(), recipes = new HashSet<int>();
        // Forty visits give the random rolls many chances, and the assertions after the loop rely
        // on every material and recipe having shown up.
        for (int visit = 0; visit < 40; visit++)
        {
            WalkTo(InZone);
            Assert.True(usePrompt.activeSelf);
            PressUse();
            Assert.True(dc.storePanel.activeSelf);
            Assert.Equal(InventoryState.StoreSlot, level.inventory.InvState);
            foreach (SelectedInvSlot slot in dc.itemStoreSlots) materials.Add(Offer(slot).itemID);
            for (int i = 0; i < 2; i++)
            {
                Item recipe = Offer(dc.recipeStoreSlots[i]);
                recipes.Add(recipe.itemID);
                // The price is the blueprint's cube cost: item 119 comes from blueprint 2, so it
                // shows 10 * (119 - 117) = 20.
                Assert.Equal((10 * (recipe.itemID - 117)).ToString(), dc.recipePriceTxt[i].text);
                Assert.Equal(recipe.itemName, dc.recipeNameTxt[i].text);
            }

            // Leaving the zone closes the panel, hides the prompt and puts the inventory back into
            // its weapon slots state.
            WalkTo(Outside);
            Assert.False(dc.storePanel.activeSelf);
            Assert.False(usePrompt.activeSelf);
            Assert.Equal(InventoryState.WepSlots, level.inventory.InvState);
        }
        // Every material 100 to 131, and every blueprint but the first.
        Assert.Equal(Enumerable.Range(100, 32), materials.OrderBy(id => id));
        // Item 117, from the first blueprint, is never offered in any of the forty visits.
        Assert.Equal(new[] { 118, 119, 120 }, recipes.OrderBy(id => id));

        // Outside the zone Use opens nothing.
        PressUse();
        Assert.False(dc.storePanel.activeSelf);
    }

    [Fact]
    public void AnOfferWhoseStackIsFullIsRefusedWithTheMaxStackPopupAndCostsNoGold()
    {
        // Gold is set to 100 before entering; the check after the click shows none of it was
        // spent.
        Open();
        SaveSystem.SetGoldCubes(100);
        WalkTo(InZone);
        PressUse();
        Item item = level.store.storeItemitems[0];
        int[] owned = level.invItems.itemsSaveInventory[0].value;
        // The items save array is indexed by item ID minus 100, so material 100 is slot 0. Filling
        // that slot to maxStack makes the first offer unbuyable.
        owned[item.itemID - 100] = item.maxStack;

        // Invoking the slot's button is the purchase attempt.
        dc.itemStoreSlots[0].GetComponent<Button>().onClick.Invoke();
        Assert.True(dc.UIContainer_ref.storePopup_itemMaxStack.activeSelf);
        Assert.Equal(100, SaveSystem.GetGoldCubes());
        Assert.Equal(item.maxStack, owned[item.itemID - 100]);
    }

    [Fact]
    public void TheUpgradeReelStopsFourChangesAfterStopAndTheUpgradeShownIsPaidForSavedAndInHand()
    {
        Open();
        // Steam counts as initialized, so the upgrade achievements can be granted.
        SteamManager.Initialized = true;
        // Two upgrade kinds give the reel two texts to alternate between. A single cost entry lets
        // the pistol be upgraded once, after which it shows as maxed.
        level.store.upgradesMultiplier = new[]
        {
            new Store.UpgradesMultiplier { upgradeType = WepUpgradeType.AtkDmg, mult = 0.1f, UIname = "Damage" },
            new Store.UpgradesMultiplier { upgradeType = WepUpgradeType.Force, mult = 0.5f, UIname = "Force" },
        };
        level.store.upgradeCost = new[] { 15 };
        // 20 gold against a cost of 15 leaves 5 after the upgrade.
        SaveSystem.SetGoldCubes(20);
        Draw(LevelScene.Pistol);
        WalkTo(InZone);
        PressUse();

        // Clicking Upgrade with the pistol drawn opens the slot machine and puts the store into
        // Spinning.
        upgradeButton.onClick.Invoke();
        Assert.True(dc.storeWeaponPopUp.activeSelf);
        Assert.Equal(UpgradePopUpStatus.Spinning, level.store.upgradePopUpStatus);
        // Walking out while the reel spins leaves the store open.
        WalkTo(Outside);
        Assert.True(dc.storePanel.activeSelf);

        // The reel alternates between the two upgrades; after Stop it changes four more times.
        EngineHost.Run(1f);
        stopButton.onClick.Invoke();
        int changes = 0;
        string shown = reelText.text;
        // Counts text changes frame by frame until the status leaves Spinning. The 100-frame cap
        // makes a reel that never stops fail the assertions rather than loop for ever.
        for (int frame = 0; frame < 100 && level.store.upgradePopUpStatus == UpgradePopUpStatus.Spinning; frame++)
        {
            EngineHost.Step();
            if (reelText.text != shown) changes++;
            shown = reelText.text;
        }
        Assert.Equal(UpgradePopUpStatus.UpgradeDone, level.store.upgradePopUpStatus);
        Assert.Equal(4, changes);

        // The winning upgrade is random, so the expectation branches on the last text. A damage
        // win gives damage 100 with force left at 2, and a force win gives force 3 with damage
        // left at 10.
        bool damage = shown == "Damage";
        WeaponBehavior pistol = level.Weapon(LevelScene.Pistol);
        Assert.Equal(damage ? (100, 2) : (10, 3), (save.damage[LevelScene.Pistol], save.force[LevelScene.Pistol]));
        // Both the save and the live WeaponBehavior hold the new values.
        Assert.Equal(damage ? (100, 2) : (10, 3), (pistol.damage, pistol.force));
        Assert.Equal(1, save.upgrades[LevelScene.Pistol]);
        Assert.Equal(5, SaveSystem.GetGoldCubes());
        // One step lets the price text refresh to Maxed Out now that the only cost entry is used.
        EngineHost.Step();
        Assert.Equal("Maxed Out", dc.weaponUpgradePriceTxt.text);
        Assert.Contains(Achievement.ACH_FirstWeaponUpgrade, dc.steamStatsAndAch_ref.unlockedAchievements);
        Assert.Contains(Achievement.ACH_MaxWeaponUpgrade, dc.steamStatsAndAch_ref.unlockedAchievements);

        // The result stays up 2.5 s; then the pop-up closes, and the maxed pistol opens it no more.
        Assert.True(dc.UIContainer_ref.storePopup_Upgrade.activeSelf);
        // 2.6 s is just past the 2.5 s the result stays up.
        EngineHost.Run(2.6f);
        Assert.False(dc.storeWeaponPopUp.activeSelf);
        Assert.Equal(UpgradePopUpStatus.Closed, level.store.upgradePopUpStatus);
        // With the pistol maxed, clicking again leaves the pop-up shut and the gold at 5.
        upgradeButton.onClick.Invoke();
        Assert.False(dc.storeWeaponPopUp.activeSelf);
        Assert.Equal(5, SaveSystem.GetGoldCubes());
    }

    [Fact]
    public void TheMeleeReelOffersBlockRangedOnlyToASwordThatBlocksOnlyMelee()
    {
        Open(() => dc.storeWeaponPopUp.SetActive(false)); // saved hidden: first opened before its Start
        // Three melee kinds, of which Block Ranged is expected only while the sword's save says it
        // blocks only melee. Two zero-cost entries allow two upgrades on the sword.
        level.store.upgradesMultiplierMelee = new[]
        {
            new Store.UpgradesMultiplierMelee { upgradeType = MeleeUpgradeType.BlockRanged, UIname = "Block Ranged" },
            new Store.UpgradesMultiplierMelee { upgradeType = MeleeUpgradeType.Damage, mult = 0.1f, UIname = "Damage" },
            new Store.UpgradesMultiplierMelee { upgradeType = MeleeUpgradeType.Force, mult = 0.5f, UIname = "Force" },
        };
        level.store.upgradeCost = new[] { 0, 0 };
        Draw(LevelScene.BrokenSword);
        WalkTo(InZone);
        PressUse();

        // About ten reel changes, then Stop and the upgrade shown.
        HashSet<string> Spin()
        {
            // Spin clicks Upgrade and records every reel text over 150 frames. It then presses
            // Stop and waits up to 2 s for UpgradeDone, so the set holds everything the reel
            // offered.
            HashSet<string> shown = new HashSet<string>();
            upgradeButton.onClick.Invoke();
            for (int frame = 0; frame < 150; frame++)
            {
                EngineHost.Step();
                shown.Add(reelText.text);
            }
            stopButton.onClick.Invoke();
            Assert.True(EngineHost.RunUntil(() => level.store.upgradePopUpStatus == UpgradePopUpStatus.UpgradeDone, 2f));
            return shown;
        }
        // With onlyBlockMelee set, Block Ranged must be among the texts shown.
        save.onlyBlockMelee[LevelScene.BrokenSword] = true;
        Assert.Contains("Block Ranged", Spin());
        // The pop-up is closed 2.5 s after the result, but the close is also started on every frame
        // till then (StoreWepUpgrade.cs:48-51, kept as written), so the reel is opened again 5.5 s on.
        EngineHost.Run(5.5f);
        Assert.Equal(UpgradePopUpStatus.Closed, level.store.upgradePopUpStatus);
        // Cleared, the reel leaves Block Ranged out, and the two finished spins give the sword two
        // upgrades.
        save.onlyBlockMelee[LevelScene.BrokenSword] = false;
        Assert.DoesNotContain("Block Ranged", Spin());
        Assert.Equal(2, save.upgrades[LevelScene.BrokenSword]);
    }

    /// <summary>A splash that plays when told, as the scene saves it (the stand-in applies playOnAwake
    /// as soon as the component is added, so it is set while the object is inactive).</summary>
    static ParticleSystem Splash(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        // The object is inactive while the ParticleSystem is added and playOnAwake is cleared, so
        // nothing plays before Play is called.
        go.SetActive(false);
        ParticleSystem splash = go.AddComponent<ParticleSystem>();
        splash.playOnAwake = false;
        go.transform.SetParent(parent);
        go.SetActive(true);
        return splash;
    }

    [Fact]
    public void ShootingTheShopkeeperDropsGoldAtEachHpOfDamageTillTheCountIsSpentThenOnlyWater()
    {
        StoreGuy shopkeeper = null;
        ParticleSystem water = null;
        level = LevelScene.Open();
        EngineHost.BuildScene(() =>
        {
            GameObject gold = new GameObject("Gold Cube");
            // The gold template sits 50 units down, so Drops counts only the clones placed at the
            // shopkeeper.
            gold.transform.position = new Vector3(0, -50, 0);
            shopkeeper = new GameObject("Store Guy").AddComponent<StoreGuy>();
            shopkeeper.gameObject.AddComponent<BoxCollider>();
            Set(shopkeeper, "hp", 20f);
            // 20 hp is the damage taken between drops, and the release count comes from this
            // range.
            Set(shopkeeper, "timesGoldRelease", new IntRange(3, 4));
            Set(shopkeeper, "goldPrefab", gold);
            Set(shopkeeper, "waterDrop", water = Splash("Water", shopkeeper.transform));
            Set(shopkeeper, "waterMiniDrops", Splash("Water Drops", shopkeeper.transform));
        });
        EngineHost.Frames(2);
        Draw(LevelScene.Pistol);
        Transform cam = Camera.main.transform;
        // The shopkeeper is placed 8 units straight ahead of the camera, in the pistol's line of
        // fire.
        shopkeeper.transform.position = cam.position + cam.forward * 8f;
        // Counts gold clones standing exactly at the shopkeeper's position, which is where a drop
        // is expected to appear.
        int Drops() => UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.name == "Gold Cube(Clone)" && t.position == shopkeeper.transform.position);

        // Two shots a second, 10 damage each: gold at every 20 hp lost. The count of 3 is spent one
        // down before it is tested (StoreGuy.cs:66-68, kept as written), so it gives two drops.
        EngineHost.Press("Fire");
        // Shots at 0, 0.5, 1.0 and 1.5 s deal 40 damage, which means two drops. Two more shots by
        // 2.9 s bring the damage to 60, but no third drop follows, and the water plays instead.
        EngineHost.Run(1.9f);
        Assert.Equal(2, Drops());
        Assert.False(water.isPlaying);
        EngineHost.Run(1f);
        EngineHost.Release("Fire");
        // 24 rounds left pins the number of shots fired in the 2.9 s.
        Assert.Equal(24, level.Weapon(LevelScene.Pistol).ammo);
        Assert.Equal(2, Drops());
        Assert.True(water.isPlaying);
    }
}
