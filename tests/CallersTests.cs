/*
 * Checks how the game's systems call one another: pause and cancel input, loaded weapon slots, the
 * exit portal's stats, collect and boss-kill missions, store purchases with menu sounds, and pain
 * sounds. Each test calls Open, which opens LevelScene and then lets EngineHost.BuildScene add the
 * extra objects; private fields are filled by reflection through Set, and Missions builds a
 * two-mission MissionsManager with one trigger child per mission. Tests drive presses, time steps
 * and direct calls, then assert on the time scale, panel states, SaveSystem values and the data
 * manager's tallies. SaveSystem values survive a second Open within a test, which the weapon slot
 * test relies on.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The calls and listeners the written classes had to provide: store purchases, collect missions,
/// the weapon slot refresh, the island tallies, boss missions, menu sounds and the one pause.
/// Each test opens the island core (LevelScene) and adds the objects its job needs to the scene.
/// </summary>
public class CallersTests : GameTest
{
    LevelScene level;
    /// <summary>
    /// Reads the current level's components, so it is valid only after Open.
    /// </summary>
    DatabaseComponents dc => level.dataComps;

    /// <summary>Opens the island; extras are further objects of the same scene.</summary>
    void Open(Action extras = null)
    {
        level = LevelScene.Open();
        // The extras run after the island core exists, so they can reach level and dc.
        if (extras != null) EngineHost.BuildScene(extras);
    }

    /// <summary>
    /// Unlike the boss tests' Set, this one searches only non-public instance fields, so a public
    /// field name makes GetField return null.
    /// </summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    static GameObject Obj(string name, Transform parent = null, string tag = "Untagged")
    {
        GameObject g = new GameObject(name) { tag = tag };
        // Children keep a zero local position, since SetParent gets false.
        if (parent) g.transform.SetParent(parent, false);
        return g;
    }

    static Text NewText(string name, Transform parent = null) => Obj(name, parent).AddComponent<Text>();

    /// <summary>MissionsManager with its triggers "1" and "2" away from the player, and the mission
    /// banners. Mission 1 is the one under test; mission 2 collects 99 iron, so it never completes.</summary>
    MissionsManager Missions(MissionsManager.Mission first, params MissionTrigger.CollectItems[] goal)
    {
        // The manager is placed 100 away so the player doesn't touch its triggers.
        MissionsManager missions = level.AddMissions();
        missions.transform.position = new Vector3(100, 0, 0);
        missions.mission = new[] { first, new MissionsManager.Mission { mType = MissionsManager.missionType.Collect } };
        Transform triggers = Obj("Triggers", missions.transform).transform;
        for (int i = 0; i < 2; i++)
        {
            // Triggers are named "1" and "2" after their missions.
            MissionTrigger trigger = Obj((i + 1).ToString(), triggers).AddComponent<MissionTrigger>();
            // triggerCol is private, so the sphere collider is set by reflection.
            Set(trigger, "triggerCol", trigger.gameObject.AddComponent<SphereCollider>());
            trigger.collectItems = i == 0 ? goal : new[] { new MissionTrigger.CollectItems { cName = CollectName.Iron, cAmmount = 99 } };
        }
        return missions;
    }

    [Fact]
    public void PauseMenuPausesThroughTheScenesPauseAloneAndCancelDoesNotResume()
    {
        GameObject nightEnemies = null;
        Open(() =>
        {
            dc.nightModeCanvas = new GameObject[3];
            nightEnemies = Obj("Night Enemies");
            Obj("NightModeManager").AddComponent<NightModeSpawner>().nightEnemiesContainer_T = nightEnemies.transform;
        });
        // Two frames let the spawner and UI start before the first press.
        EngineHost.Frames(2);

        EngineHost.Press("Pause");
        EngineHost.Frames(2);
        EngineHost.Release("Pause");
        // Pause stops time and shows the pause panel.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(dc.UIContainer_ref.pausePanel.activeSelf);
        // The night enemies' container is hidden while paused.
        Assert.False(nightEnemies.activeSelf);

        // Cancel closes the menus' sub-panels: the game stays paused, and a kill's slow motion
        // does not start time again.
        EngineHost.Press("Cancel");
        EngineHost.Frames(2);
        EngineHost.Release("Cancel");
        // The bullet time runs 0.1 s; waiting 0.3 lets it end, and time must still be stopped.
        level.player.StartCoroutine(level.player.ActivateBulletTime(0.1f));
        EngineHost.Run(0.3f);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(nightEnemies.activeSelf);

        dc.UIContainer_ref.Resume();
        Assert.Equal(1f, Time.timeScale);
        Assert.False(dc.UIContainer_ref.pausePanel.activeSelf);
        // Resume restores time, hides the panel and shows the night enemies again.
        Assert.True(nightEnemies.activeSelf);
    }

    [Fact]
    public void LoadedWeaponSlotsReachTheirBoxesAndTheLastFilledBoxIsEquipped()
    {
        Open();
        EngineHost.Run(2.5f); // the first run has saved the player
        // Every slot is filled, the broken sword first and the pistol last.
        EquipmentData saved = SaveSystem.LoadEquipment();
        saved.WeaponSlot1 = LevelScene.BrokenSword;
        saved.WeaponSlot2 = 2;
        saved.WeaponSlot3 = 3;
        saved.WeaponSlot4 = 4;
        saved.WeaponSlot5 = 5;
        saved.WeaponSlot6 = LevelScene.Pistol;
        SaveSystem.SaveEquipment(saved);

        Text[] ammo = new Text[6];
        // A second Open loads the changed save, and six boxes for slots 1 to 6 are added.
        Open(() =>
        {
            for (int i = 0; i < 6; i++)
            {
                SwitchWeapon box = Obj("Weapon box " + (i + 1)).AddComponent<SwitchWeapon>();
                Set(box, "weaponBoxSlot", i + 1);
                Set(box, "playerWeapons_ref", level.weapons);
                Set(box, "ammotext", ammo[i] = NewText("Ammo", box.transform));
            }
        });
        EngineHost.Run(1f);

        // The pistol, in slot 6, is the one equipped.
        Assert.Equal(LevelScene.Pistol, level.weapons.currentWeapon);
        Assert.True(level.weapons.weaponOrder[LevelScene.Pistol].activeSelf);
        // Box 2 shows weapon 2's ammo as text.
        Assert.Equal(level.Weapon(2).ammo.ToString(), ammo[1].text);
    }

    [Fact]
    public void LevelExitPortalCountsTheCompletedIsland()
    {
        // Both scenes are registered so the portal can load the second island.
        EngineHost.SetScenes(LevelScene.Name, "island_2");
        Portal portal = null;
        Open(() =>
        {
            // The level list gives the next island after this one.
            level.dataManager.levelName = new[] { LevelScene.Name, "island_2" };
            GameObject flare = Obj("Flare");
            flare.AddComponent<LensFlare>();
            portal = Obj("Portal").AddComponent<Portal>();
            portal.flare_animator = flare.AddComponent<Animator>();
            // A box of size 2 around (0, 1, 10) is what the player is moved into.
            portal.gameObject.AddComponent<BoxCollider>().size = Vector3.one * 2;
            portal.transform.position = new Vector3(0, 1, 10);
        });
        EngineHost.Frames(2);

        level.player.transform.position = portal.transform.position;
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "island_2", 10f));
        // Reaching the next island saves one completed island.
        Assert.Equal(1, SaveSystem.LoadStats().TotalIslandsCompleted);
    }

    [Fact]
    public void CollectMissionHearsWoodAndGoldPickedUpButNotWoodSpentAndTheIslandTalliesGrow()
    {
        GameObject gold = null;
        Open(() =>
        {
            // Mission 1 needs 3 wood and 1 gold cube.
            Missions(new MissionsManager.Mission { mType = MissionsManager.missionType.Collect },
                new MissionTrigger.CollectItems { cName = CollectName.Wood, cAmmount = 3 },
                new MissionTrigger.CollectItems { cName = CollectName.GoldCubes, cAmmount = 1 });

            // The player's gold magnet, the pickup icons and the bank a gold block pays into.
            SphereCollider magnet = Obj("Magnet", level.player.transform, "BlockMagnet").AddComponent<SphereCollider>();
            magnet.isTrigger = true;
            magnet.radius = 3;
            dc.audioHandler_ref = Obj("AudioHandler", null, "AudioHandler").AddComponent<AudioHandler>();
            dc.audioHandler_ref.mixer = new AudioMixer("Mixer", new[] { "Player" }, new[] { "Default" });
            dc.pickUpIconsPool_ref = Obj("PickupIcons").AddComponent<PickupIconsPool>();
            dc.pickUpIconsPool_ref.destination = Obj("Gold icon").transform;
            GameObject icon = Obj("Icon", dc.pickUpIconsPool_ref.transform);
            icon.AddComponent<Image>();
            icon.AddComponent<IconNavigation>();
            Obj("Burst", icon.transform).AddComponent<ParticleSystem>();
            dc.saveMoney_ref = Obj("GoldCubes").AddComponent<SaveMoney>();
            dc.saveMoney_ref.moneyText = NewText("Amount", dc.saveMoney_ref.transform);

            // At z = 20 the block starts out of the magnet's reach, and without gravity it stays
            // put.
            gold = Obj("Gold block");
            gold.transform.position = new Vector3(0, 1, 20);
            gold.AddComponent<Rigidbody>().useGravity = false;
            gold.AddComponent<BoxCollider>();
            gold.AddComponent<ExplosionBlocks>().GoldSound = AudioClip.Create("gold", 4410, 1, 44100, false);
        });
        EngineHost.Run(1.1f); // the triggers read their missions after a second

        // Wood is added 2 then 1 and spent 1; the mission counts only the 3 gained, so only gold
        // is missing.
        level.inventory.Wood += 2;
        level.inventory.Wood -= 1; // spent on a craft
        level.inventory.Wood += 1;
        EngineHost.Run(0.1f);
        // Without gold the mission stays open.
        Assert.Equal(0, level.dataManager.levelMissionsCompleted);

        // Moved in close, the block is within the magnet's reach.
        gold.transform.position = new Vector3(0, 1, 2.5f);
        EngineHost.Run(1.5f);
        Assert.Equal(1, level.dataManager.levelMissionsCompleted);
        // Three pickups, the two and one wood added; the wood spent isn't taken off.
        Assert.Equal(3, level.dataManager.levelPickedUp);
        Assert.Equal(1, level.dataManager.levelGoldCubes);
        Assert.Equal(1, level.dataManager.totalGoldCubes);
        // The gold block is tallied for the level, the total and the save.
        Assert.Equal(1, SaveSystem.GetGoldCubes());
    }

    [Fact]
    public void StoreSlotClickBuysItsOfferWhenTheGoldCoversItWithTheMenuSounds()
    {
        AudioSource uiAudio = null;
        Open(() =>
        {
            for (int i = 0; i < 5; i++)
            {
                // Five blueprints for items 117 to 121, each costing 20 gold cubes.
                dc.bluePrintData_ref.blueprints.Add(new Blueprint { finalItem = level.items.getItemByID(117 + i), cubeCost = 20 });
            }
            Transform recipes = Obj("Slots - Store Recipe", dc.storePanel.transform).transform;
            dc.recipeStoreSlots = new SelectedInvSlot[4];
            dc.recipePriceTxt = new Text[4];
            dc.recipeNameTxt = new Text[4];
            for (int i = 0; i < 4; i++)
            {
                dc.recipeStoreSlots[i] = Obj("Slot " + i, recipes).AddComponent<Button>().gameObject.AddComponent<SelectedInvSlot>();
                dc.recipePriceTxt[i] = NewText("Recipe price", dc.storePanel.transform);
                dc.recipeNameTxt[i] = NewText("Recipe name", dc.storePanel.transform);
            }
            // Four recipe results and items, one for each recipe slot.
            level.store.resultRecipe = new int[4];
            level.store.storeRecipeItems = new Item[4];
            // The menu sounds play on this source, whose last clip the asserts read.
            uiAudio = Obj("UIAudioSource", level.player.transform).AddComponent<AudioSource>();
        });
        EngineHost.Frames(2);
        PlayerSpeaker speaker = dc.playerSpeaker_ref;
        speaker.standardHover = AudioClip.Create("hover", 441, 1, 44100, false);
        speaker.standardUse = AudioClip.Create("use", 441, 1, 44100, false);
        // 25 gold covers one item and one recipe but leaves nothing after them.
        SaveSystem.SetGoldCubes(25);
        // The live save array, so later reads see the purchases.
        int[] owned = level.invItems.itemsSaveInventory[0].value;

        // The player opens the store in its zone.
        level.store.canOpenStore = true;
        EngineHost.Press("Use");
        EngineHost.Frames(2);
        EngineHost.Release("Use");
        Assert.True(dc.storePanel.activeSelf);

        // The third item slot, whose offer costs 5 gold here.
        SelectedInvSlot itemSlot = dc.itemStoreSlots[2];
        Item item = level.store.storeItemitems[2];
        EventSystem.current.SetSelectedGameObject(itemSlot.gameObject);
        // Selecting a slot plays the hover sound.
        Assert.Same(speaker.standardHover, uiAudio.lastOneShotClip);
        itemSlot.GetComponent<Button>().onClick.Invoke();
        Assert.Same(speaker.standardUse, uiAudio.lastOneShotClip);
        Assert.Equal(20, SaveSystem.GetGoldCubes());
        // Item IDs are stored at an offset of 100 in the save arrays.
        Assert.Equal(1, owned[item.itemID - 100]);
        Assert.Equal(1, SaveSystem.GetItemValue(item.itemID - 100));

        // The recipe's blueprint index is read before buying it.
        int blueprint = level.store.resultRecipe[1];
        dc.recipeStoreSlots[1].GetComponent<Button>().onClick.Invoke();
        // The recipe costs the remaining 20, leaving 0.
        Assert.Equal(0, SaveSystem.GetGoldCubes());
        Assert.True(level.invItems.recipeList[0].haveRecipe[blueprint]);
        Assert.True(SaveSystem.GetHaveRecipe(blueprint));

        // Nothing is left for the 5 cube ammo.
        dc.ammoStoreSlots[0].GetComponent<Button>().onClick.Invoke();
        Assert.Equal(0, SaveSystem.GetGoldCubes());
        // Slot 32 of the owned array stays empty.
        Assert.Equal(0, owned[32]);
        Assert.True(dc.UIContainer_ref.storePopup_NotEnoughGold.activeSelf);
    }

    [Fact]
    public void APainSoundPastTheSpeakersClipsStillHurtsAndKeepsTheClipsItHas()
    {
        Open();
        EngineHost.Frames(1);
        AudioClip grunt = AudioClip.Create("grunt", 441, 1, 44100, false);
        // The speaker holds only one clip, at index 0.
        Set(dc.playerSpeaker_ref, "sfx", new[] { grunt });
        // An index past the one clip still lets the damage through.
        level.player.painSfx = 2;
        level.player.ApplyDamage(10, null, false);
        level.player.painSfx = 0;
        level.player.ApplyDamage(10, null, false);
        // Both hits land, taking 100 to 80.
        Assert.Equal(80, level.player.hitPoints);
        // The valid index plays the grunt.
        Assert.Same(grunt, level.player.GetComponent<AudioSource>().lastOneShotClip);
    }

    [Fact]
    public void BossMissionCountsOnlyTheBossesAndCompletesOnTheLastBossKill()
    {
        MissionsManager missions = null;
        Open(() => missions = Missions(new MissionsManager.Mission { mType = MissionsManager.missionType.Kill, enemType = MissionsManager.killType.Boss }));
        // Far out of sight and hearing, so they stay where they are.
        LevelScene.AddEnemy("Raider", new Vector3(-10, 0, 100));
        LevelScene.AddEnemy("Raider", new Vector3(10, 0, 100));
        CharacterDamage boss = LevelScene.AddEnemy("Boss", new Vector3(0, 0, 100)).GetComponent<CharacterDamage>();
        // Not an ordinary enemy but a boss, so the mission counts only it.
        boss.isEnemy = false;
        boss.isBosstype = true;
        EngineHost.Run(1.2f); // the NPCs report in at 0.5 s, the kill target is set at 1 s

        // The kill target counts the one boss, not the two raiders.
        Assert.Equal(1, missions.mission[0].mAmmount);
        // Killed by the player's hit, the last boss completes the mission.
        boss.ApplyDamage(1000, Vector3.forward, level.player.transform.position, level.player.transform, true, false);
        EngineHost.Run(0.1f);
        Assert.Equal(1, level.dataManager.levelMissionsCompleted);
    }
}
