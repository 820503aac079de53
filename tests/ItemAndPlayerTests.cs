/*
 * Drives the game through its real hotbar buttons, input presses and scene objects. It then checks
 * owned counts, hit points, hunger, time scale, pool reuse and save data. Every test starts with
 * Open, which stores the reopened level in the level field that the helpers and the player
 * property read. Before the scene runs, the helpers build prefabs under an inactive holder,
 * register them in a new object pool, or install a harvesting database with one design. Items are
 * given by writing the owned count straight into the saved inventory and adding the id to a hotbar
 * slot, so Use drives the item's own code path.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The player's own jobs (items used from the hotbar, hunger, bullet time, death zones) and the
/// world items (pooled placeables, bonfire, flare, summons, ammo crate, chest, harvesting, drops
/// picked up).
/// </summary>
public class ItemAndPlayerTests : GameTest
{
    /// <summary>
    /// Reassigned by every Open, so each test works on the newest level, including after the chest
    /// test reopens it.
    /// </summary>
    LevelScene level;
    /// <summary>
    /// Holder for every prefab made by Prefab; created on first use.
    /// </summary>
    Transform prefabs;
    FPSPlayer player => level.player;

    /// <summary>Opens the island and lets the hotbars fill from the save.</summary>
    void Open()
    {
        level = LevelScene.Open();
        // Ten frames let the hotbars load from the save before a test overwrites slots.
        EngineHost.Frames(10);
    }

    /// <summary>The item id as the database holds it, count owned, shown in item hotbar slot.</summary>
    void Hotbar(int slot, int id, string name, int count, float points = 0, float duration = 0, GameObject model = null)
    {
        // Edits the database's own item, so the name, points, duration and model set here are what
        // the slot and the item's use read.
        Item item = level.items.getItemByID(id);
        item.itemName = name;
        item.pointsToGrant = points;
        item.duration = duration;
        item.itemModel = model;
        // Saved counts are indexed from id 100: id 110 lands in value[10], the same cell Stock
        // reads.
        level.invItems.itemsSaveInventory[0].value[id - 100] = count;
        level.dataComps.hotbarItems_ref.AddItemToSlot(slot, id);
    }

    /// <summary>Clicks the item hotbar slot, which uses its item.</summary>
    void Use(int slot) => level.dataComps.itemHotbarSlot[slot].GetComponent<Button>().onClick.Invoke();

    /// <summary>
    /// Reads the owned count Hotbar wrote, after any use has taken from it.
    /// </summary>
    int Stock(int id) => level.invItems.itemsSaveInventory[0].value[id - 100];

    /// <summary>A prefab: kept out of play under an inactive holder, as an asset is.</summary>
    GameObject Prefab(string name, Transform parent = null)
    {
        // !prefabs is Unity's null test, so a holder destroyed along with an earlier scene counts
        // as missing and is made again.
        if (!prefabs)
        {
            prefabs = new GameObject("Prefabs").transform;
            // Children of an inactive holder are inactive in the hierarchy, so their components do
            // not run while they wait to be copied.
            prefabs.gameObject.SetActive(false);
        }
        GameObject go = new GameObject(name);
        // A given parent nests the new object inside another prefab, as for the landmine's fuse;
        // false keeps its local position at zero under that parent.
        go.transform.SetParent(parent ? parent : prefabs, false);
        return go;
    }

    static GameObject Obj(string name, Vector3 position, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        if (parent) go.transform.SetParent(parent, false);
        // With no parent, localPosition is the world position.
        go.transform.localPosition = position;
        return go;
    }

    static AzuObjectPool Pool(params GameObject[] pooled)
    {
        AzuObjectPool pool = null;
        EngineHost.BuildScene(() =>
        {
            pool = new GameObject("Object Pooling Manager").AddComponent<AzuObjectPool>();
            // The order of pooled prefabs matches the objectPoolIndex values the tests set: 1 for
            // the turret after the mine, 0 for the flare alone.
            pool.pooledPrefabs = pooled;
        });
        return pool;
    }

    static T[] Spawned<T>(string prefab) where T : Component =>
        Object.FindObjectsOfType<T>().Where(c => c.name == prefab + "(Clone)").ToArray();

    /// <summary>
    /// Positions within 1 mm count as equal.
    /// </summary>
    static bool Near(Vector3 a, Vector3 b) => Vector3.Distance(a, b) < 1e-3f;

    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    static void Press(string button)
    {
        // Held for exactly one step, so the button is seen going down once and then up.
        EngineHost.Press(button);
        EngineHost.Step();
        EngineHost.Release(button);
    }

    void Draw(int weapon)
    {
        level.weapons.StartWeaponSelect(weapon);
        // Half a second of play after the switch before the test fires or checks ammo.
        EngineHost.Run(0.5f);
    }

    /// <summary>The harvesting database with one design: 10 hp, 5 xp and these drops.</summary>
    void Harvest(HarvestUnitType type, params GameObject[] drops)
    {
        // A fresh component replaces the level's harvesting database, so this one design is the
        // only one found.
        level.dataComps.harvestData_ref = level.dataComps.gameObject.AddComponent<HarvestingDatabase>();
        level.dataComps.harvestData_ref.harvestDesign = new[] { new HarvestingDatabase.HarvestingDesign
        {
            // Empty randomDrops leaves only the listed drops: four wood prefabs give the four
            // pieces the tree test counts, one gem gives one gem per chest.
            harvestType = type, harvestingDrop = drops, randomDrops = new GameObject[0], destroyParticle = Prefab("Dust"), unitHp = 10, xpToGrant = 5
        } };
    }

    /// <summary>A drop prefab giving one of the item, lying still where it falls.</summary>
    GameObject Drop(string name, int id)
    {
        GameObject drop = Prefab(name);
        // A trigger sphere for the magnet to meet, and a kinematic body so the drop stays where it
        // spawns instead of falling.
        drop.AddComponent<SphereCollider>().isTrigger = true;
        drop.AddComponent<Rigidbody>().isKinematic = true;
        drop.AddComponent<ItemPickup>().itemID = id;
        return drop;
    }

    /// <summary>The player's pickup trigger.</summary>
    void Magnet()
    {
        // Parented at the player's origin, so the trigger follows each move WalkOver makes; it
        // keeps the default sphere radius of 0.5.
        SphereCollider magnet = Obj("Magnet", Vector3.zero, player.transform).AddComponent<SphereCollider>();
        // The same BlockMagnet tag the ammo crate test gives its reach trigger.
        magnet.tag = "BlockMagnet";
        magnet.isTrigger = true;
    }

    /// <summary>Walks the player over each dropped copy of prefab.</summary>
    void WalkOver(string prefab)
    {
        foreach (Transform drop in Spawned<Transform>(prefab))
        {
            // Teleports rather than walks; 0.1 s lets the trigger contact and pickup run before
            // the next drop.
            player.transform.position = drop.position;
            EngineHost.Run(0.1f);
        }
    }

    [Fact]
    public void FoodFromTheHotbarFeedsAndHealsAndAHealthPackHealsUpToFullButNotPastIt()
    {
        Open();
        Hotbar(0, 110, "Apple", 3, points: 20);
        Hotbar(1, 111, "Health Pack", 2, points: 30);
        // Worked numbers: the 20-point apple takes hunger 50 to 30 and hit points 60 to 80; the
        // 30-point pack then takes 80 to 100, capped instead of 110.
        player.HungerPoints = 50;
        player.HitPoints = 60;

        Use(0);
        Assert.Equal(30, player.HungerPoints);
        Assert.Equal(80, player.hitPoints);
        Assert.Equal(2, Stock(110));
        // The slot's first child's second child is its count label, which must show the new stock.
        Assert.Equal("2", level.dataComps.itemHotbarSlot[0].transform.GetChild(0).GetChild(1).GetComponent<Text>().text);

        Use(1);
        Assert.Equal(100, player.hitPoints);
        Assert.Equal(1, Stock(111));
        Use(1); // refused at full health
        Assert.Equal(1, Stock(111));
    }

    [Fact]
    public void TreeSapsCutDamageAndSpeedTheWalkerForTheirDurationAndDoNotStack()
    {
        Open();
        // Points are the damage cut for the toughness sap (50 turns 20 damage into 10) and the
        // added speed for the speed sap (3 over a base of 4 gives 7); both last 3 s.
        Hotbar(0, 112, "Toughness Tree Sap", 2, points: 50, duration: 3);
        Hotbar(1, 113, "Speed Tree Sap", 1, points: 3, duration: 3);
        Rigidbody body = player.GetComponent<Rigidbody>();
        // Only horizontal speed, so falling or landing does not count.
        float Speed() => new Vector2(body.velocity.x, body.velocity.z).magnitude;

        Use(0);
        // The second toughness use while the first still runs is refused and costs nothing, so
        // stock falls only from 2 to 1.
        Use(0);
        Assert.Equal(1, Stock(112));
        Use(1);
        EngineHost.Press("Forward");
        EngineHost.Run(0.5f);
        Assert.Equal(7, Speed(), 3);
        player.ApplyDamage(20, null, false);
        Assert.Equal(90, player.hitPoints);

        EngineHost.Run(3);
        // Three seconds later both saps have ended: speed is back to 4 and the full 20 damage
        // lands, 90 to 70.
        Assert.Equal(4, Speed(), 3);
        player.ApplyDamage(20, null, false);
        Assert.Equal(70, player.hitPoints);
    }

    [Fact]
    public void ALandmineIsThrownFromThePoolGoesOffUnderAnNpcAndIsReusedAndATurretIsPlacedAhead()
    {
        Open();
        GameObject mine = Prefab("Landmine");
        mine.AddComponent<Rigidbody>().drag = 5;
        mine.AddComponent<BoxCollider>().size = Vector3.one * 0.3f;
        SphereCollider fuse = Prefab("Fuse", mine.transform).AddComponent<SphereCollider>();
        fuse.isTrigger = true;
        Explosion blast = mine.AddComponent<Explosion>();
        blast.damage = 30;
        blast.radius = 2;
        GameObject turret = Prefab("Turret");
        turret.AddComponent<BoxCollider>();
        turret.AddComponent<TrackingSystem>().objectPoolIndex = 1;
        AzuObjectPool pool = Pool(mine, turret);
        Hotbar(0, 114, "Landmine", 2, model: mine);
        Hotbar(1, 115, "Turret", 1, model: turret);
        Transform cam = Camera.main.transform;

        Use(0);
        Explosion thrown = pool.GetComponentInChildren<Explosion>();
        // Thrown from 1 m in front of the camera at 10 m/s along its view.
        Assert.True(Near(cam.position + cam.forward, thrown.transform.position));
        Assert.Equal(10, Vector3.Dot(thrown.GetComponent<Rigidbody>().velocity, cam.forward), 3);
        Assert.Equal(1, Stock(114));
        EngineHost.Run(2);
        AI raider = LevelScene.AddEnemy("Raider", thrown.transform.position);
        raider.gameObject.layer = 13;
        EngineHost.Frames(3);
        // The 30 blast damage takes the raider from 100 to 70, and the mine is switched off rather
        // than destroyed.
        Assert.Equal(70, raider.CharacterDamageComponent.hitPoints);
        Assert.False(thrown.gameObject.activeSelf);
        // The next throw reactivates that same copy, so the pool still holds a single mine.
        Use(0);
        Assert.True(thrown.gameObject.activeSelf);
        Assert.Single(pool.GetComponentsInChildren<Explosion>());

        Use(1);
        TrackingSystem placed = pool.GetComponentInChildren<TrackingSystem>();
        // The turret is placed 3 m ahead instead of being thrown from 1 m.
        Assert.True(Near(cam.position + cam.forward * 3, placed.transform.position));
        Assert.Equal(0, Stock(115));
    }

    [Fact]
    public void ABonfireHealsWhileLitStopsWhenBurntOutAndStartsLitWhenThePoolReusesIt()
    {
        Open();
        GameObject prefab = Prefab("Bonfire");
        SphereCollider area = prefab.AddComponent<SphereCollider>();
        area.isTrigger = true;
        area.radius = 4;
        prefab.AddComponent<TrackingSystem>();
        Bonfire fire = prefab.AddComponent<Bonfire>();
        Set(fire, "healing", 5f);
        Set(fire, "healRate", 1f);
        Set(fire, "duration", 3.5f);
        Set(fire, "timerImage", Prefab("Timer", prefab.transform).AddComponent<Image>());
        Set(fire, "flameParticles", Prefab("Flames", prefab.transform));
        // One copy per prefab forces each later use to take back the bonfire already placed.
        Pool(prefab).copiesPerPrefab = 1;
        Hotbar(0, 116, "Bonfire", 3, model: prefab);
        // Starting low keeps every heal, up to 60, below the 100 cap.
        player.HitPoints = 10;

        // One heal a second while it burns (4 in 3.5 s), none once burnt out.
        Use(0);
        EngineHost.Run(6);
        Assert.Equal(30, player.hitPoints);

        // The one copy allowed is taken back and burns again from the start, also when taken
        // back while it burns, between two heals.
        Bonfire lit = Object.FindObjectOfType<Bonfire>();
        Use(0);
        EngineHost.Step();
        Assert.Same(lit, Object.FindObjectOfType<Bonfire>());
        // The reused fire's timer is nearly full again, so its burn time restarted.
        Assert.True(lit.transform.Find("Timer").GetComponent<Image>().fillAmount > 0.9f);
        EngineHost.Run(1.5f);
        // 1.5 s after relighting gives two heals, at once and after one second: 30 to 40.
        Assert.Equal(40, player.hitPoints);
        Use(0);
        EngineHost.Run(6);
        // Relit mid-burn, it runs a full 3.5 s again for four more heals: 40 to 60.
        Assert.Equal(60, player.hitPoints);
    }

    [Fact]
    public void AFlareReusedFromThePoolBurnsItsWholeTimeAndBeepsBeforeItGoesOutAgain()
    {
        Open();
        GameObject prefab = Prefab("Flare");
        prefab.AddComponent<Rigidbody>().drag = 5;
        prefab.AddComponent<SphereCollider>().isTrigger = true;
        Flare flare = prefab.AddComponent<Flare>();
        flare.objectPoolIndex = 0;
        flare.duration = 4;
        // The alarm starts 1 s before the 4 s burn ends, so at 3.2 s it plays and by 4.2 s the
        // flare is off.
        Set(flare, "secondsForAlarmRunningOut", 1f);
        Set(flare, "fadingOutAlarm_sfx", AudioClip.Create("beep", 22050, 1, 44100, false));
        Pool(prefab);
        Hotbar(0, 117, "Flare", 2, model: prefab);

        Flare first = null;
        for (int use = 0; use < 2; use++)
        {
            Use(0);
            Flare thrown = Object.FindObjectOfType<Flare>();
            // The first throw's copy is kept so the second pass can check it is the one reused.
            first = first ?? thrown;
            Assert.Same(first, thrown);
            EngineHost.Run(3.2f);
            Assert.True(thrown.gameObject.activeSelf);
            Assert.True(thrown.GetComponent<AudioSource>().isPlaying);
            EngineHost.Run(1);
            Assert.False(thrown.gameObject.activeSelf);
        }
        Assert.Equal(0, Stock(117));
    }

    [Fact]
    public void AChickenAttackCannotBeSummonedAgainDuringItsCooldown()
    {
        Open();
        Summons chickens = ScriptableObject.CreateInstance<Summons>();
        chickens.uniqueSummon = UniqueSummon.ChickenAtk;
        chickens.spawnCooldown = 5;
        GameObject call = Prefab("Chicken Call");
        call.AddComponent<Rigidbody>();
        call.AddComponent<BoxCollider>().size = Vector3.one * 0.3f;
        Set(call.AddComponent<UnitSummoner>(), "summon", chickens);
        Hotbar(0, 118, "Chicken Attack", 3, model: call);

        Use(0);
        EngineHost.Frames(2);
        // Inside the 5 s cooldown this use is refused: stock stays at 2 and only one call exists.
        Use(0);
        Assert.Equal(2, Stock(118));
        Assert.Single(Spawned<UnitSummoner>("Chicken Call"));

        EngineHost.Run(5);
        Use(0);
        // After the cooldown the item can be spent again, 2 to 1.
        Assert.Equal(1, Stock(118));
    }

    [Fact]
    public void HungerRisesOnItsIntervalAndStarvingHurtsOnEachTick()
    {
        Open();
        player.HungerPoints = 99;
        // Hunger 99 rises to the 100 cap without harm; only a tick that starts at 100 costs
        // starvingDamage.
        EngineHost.Run(player.HungerInverval);
        Assert.Equal(100, player.HungerPoints);
        Assert.Equal(100, player.hitPoints);
        EngineHost.Run(player.HungerInverval);
        Assert.Equal(100, player.HungerPoints);
        Assert.Equal(100 - player.starvingDamage, player.hitPoints);
    }

    [Fact]
    public void ASlowMotionKillSlowsTimeForItsRealTimeThenTimeRunsNormally()
    {
        Open();
        AI npc = LevelScene.AddEnemy("Raider", new Vector3(0, 0, 1.5f));
        EngineHost.Frames(5);
        Draw(LevelScene.BrokenSword);
        CharacterDamage body = npc.CharacterDamageComponent;
        body.hitPoints = 10;
        // A chance of 1 makes this kill always slow time.
        body.sloMoDeathChance = 1;

        EngineHost.Press("Fire");
        // Fire is held until the sword kills, failing if that takes over 1 s.
        Assert.True(EngineHost.RunUntil(() => body.hitPoints <= 0, 1));
        EngineHost.Release("Fire");
        Assert.Equal(player.bulletTimeScale, Time.timeScale);
        // The two checks fall 0.1 s either side of sloMoDeathTime.
        EngineHost.Run(body.sloMoDeathTime - 0.1f);
        Assert.Equal(player.bulletTimeScale, Time.timeScale);
        EngineHost.Run(0.2f);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void FallingIntoTheSeaHurtsAndPutsThePlayerBackAndLavaKillsOutrightThroughArmourAndTreeSap()
    {
        Open();
        EngineHost.BuildScene(() =>
        {
            BoxCollider sea = Obj("Death Fall", new Vector3(0, -30, 0)).AddComponent<BoxCollider>();
            // The sea box spans y from -32 to -28, so moving the player to y -30 puts it inside.
            sea.size = new Vector3(100, 4, 100);
            sea.isTrigger = true;
            sea.gameObject.AddComponent<FallDeath>();
            BoxCollider lava = Obj("Lava", new Vector3(50, 1, 0)).AddComponent<BoxCollider>();
            lava.isTrigger = true;
            lava.gameObject.AddComponent<InstantDeathCollider>();
        });
        EngineHost.Frames(2);

        player.transform.position = new Vector3(0, -30, 0);
        EngineHost.Run(1);
        Assert.Equal(100 - player.fallDamage, player.hitPoints);
        // The player is put back within 0.1 of (0, 1, 0).
        Assert.True(Vector3.Distance(new Vector3(0, 1, 0), player.transform.position) < 0.1f);

        player.ArmorPoints = 30;
        player.toughTreeDamageReduction = 50;
        // Armour, a 50 cut and a 10 s sap are all active, yet lava still leaves 0 hit points and
        // counts one death.
        player.BoostToughnessTreeSap(10);
        player.transform.position = new Vector3(50, 1, 0);
        EngineHost.Frames(2);
        Assert.Equal(0, player.hitPoints);
        Assert.Equal(1, level.dataManager.totalTimesDied);
    }

    [Fact]
    public void AnAmmoCrateHighlightedNearThePlayerFillsTheDrawnGunButNotEmptyHands()
    {
        Open();
        GameObject crate = null;
        EngineHost.BuildScene(() =>
        {
            GameObject magnet = Obj("Magnet", Vector3.zero, player.transform);
            magnet.tag = "BlockMagnet";
            SphereCollider reach = magnet.AddComponent<SphereCollider>();
            reach.isTrigger = true;
            // A reach of 3 covers the crate 2 m ahead, which then gets a highlight child.
            reach.radius = 3;
            crate = Obj("Ammo Crate", new Vector3(0, 0.5f, 2));
            crate.AddComponent<BoxCollider>().size = Vector3.one * 0.5f;
            crate.AddComponent<AmmoCratePickup>();
        });
        EngineHost.Run(1.5f);
        Assert.NotNull(crate.transform.Find("PickupAmmo_highlight_p(Clone)"));
        // With no gun drawn, the crate stays.
        Assert.True(crate != null);

        WeaponBehavior pistol = level.Weapon(LevelScene.Pistol);
        pistol.haveWeapon = true;
        int before = level.invItems.weaponsSaveInventory[0].ammoList[LevelScene.Pistol];
        Draw(LevelScene.Pistol);
        int clip = pistol.bulletsPerClip;
        // Unity's == reports a destroyed object as null: drawing the pistol used the crate up.
        Assert.True(crate == null);
        // One full clip is added to the saved count, and the save is updated to match.
        Assert.Equal(before + clip, pistol.ammo);
        Assert.Equal(pistol.ammo, level.invItems.weaponsSaveInventory[0].ammoList[LevelScene.Pistol]);
        Transform notes = level.dataComps.notificationSystem_ref.transform;
        Assert.Contains(clip + " ammo", notes.GetChild(notes.childCount - 1).GetComponent<Text>().text);
    }

    /// <summary>A chest 2 m ahead whose trigger the player stands in, with its loot spot and prompt.</summary>
    ChestTrigger AddChest(GameObject gold)
    {
        ChestTrigger chest = null;
        EngineHost.BuildScene(() =>
        {
            // The 3 m box around a point 1.5 m ahead spans z from 0 to 3, which the prompt check
            // expects the player to stand in.
            GameObject go = Obj("Chest", new Vector3(0, 0.5f, 1.5f));
            BoxCollider area = go.AddComponent<BoxCollider>();
            area.isTrigger = true;
            area.size = Vector3.one * 3;
            go.AddComponent<Animator>();
            GameObject prompt = Obj("Open Prompt", Vector3.zero, go.transform);
            prompt.SetActive(false);
            chest = go.AddComponent<ChestTrigger>();
            Set(chest, "chestType", HarvestUnitType.Chest);
            Set(chest, "openTrigger", "Open");
            Set(chest, "alreadyOpenedTrigger", "Opened");
            Set(chest, "spawnPoint", Obj("Loot Spot", new Vector3(0, 0.5f, 1), go.transform).transform);
            Set(chest, "gold_prefab", gold);
            Set(chest, "canOpenUI", prompt);
            // Save id 1 is the key GetChestOpen is asked for after opening.
            Set(chest, "chestSaveID", 1);
        });
        EngineHost.Frames(3);
        return chest;
    }

    [Fact]
    public void UseOpensAChestThatDropsItsLootOnceAndStaysOpenedAfterAReload()
    {
        Open();
        Harvest(HarvestUnitType.Chest, Prefab("Gem"));
        ChestTrigger chest = AddChest(Prefab("Gold"));
        Assert.True(chest.transform.Find("Open Prompt").gameObject.activeSelf);

        Press("Use");
        EngineHost.Run(1.2f);
        Assert.True(chest.GetComponent<Animator>().GetBool("Open"));
        // One gem from the chest design and one gold from gold_prefab.
        Assert.Single(Spawned<Transform>("Gem"));
        Assert.Single(Spawned<Transform>("Gold"));
        Assert.True(SaveSystem.GetChestOpen(SceneManager.GetActiveScene().buildIndex, 1));

        // Reopening the level reads the saved open state: the chest starts with the Opened
        // trigger, and Use drops no second gold.
        Open();
        chest = AddChest(Prefab("Gold"));
        Assert.True(chest.GetComponent<Animator>().GetBool("Opened"));
        Press("Use");
        EngineHost.Run(1.2f);
        Assert.Empty(Spawned<Transform>("Gold"));
    }

    [Fact]
    public void ShootingATreeDownDropsItsWoodAroundItGrantsXpAndCountsTheHarvest()
    {
        Open();
        GameObject wood = Prefab("Wood");
        Harvest(HarvestUnitType.Tree, wood, wood, wood, wood);
        Transform cam = Camera.main.transform;
        HarvestUnit tree = null;
        EngineHost.BuildScene(() =>
        {
            // Placed 8 m straight along the view, so the pistol's first shot hits the trunk.
            tree = Obj("Tree", cam.position + cam.forward * 8).AddComponent<HarvestUnit>();
            tree.harvestType = HarvestUnitType.Tree;
            Obj("HarvestSpawn", Vector3.zero, tree.transform);
            Obj("Trunk", Vector3.zero, tree.transform).AddComponent<BoxCollider>().gameObject.AddComponent<HarvestingCollider>();
        });
        int xp = level.leveling.Xp;
        level.Weapon(LevelScene.Pistol).haveWeapon = true;
        Draw(LevelScene.Pistol);

        Press("Fire");
        EngineHost.Run(0.1f);
        // The design's 10 hp falls to one shot, and the tree is switched off.
        Assert.False(tree.gameObject.activeSelf);
        Vector3[] offsets = Spawned<Transform>("Wood").Select(w => w.position - tree.transform.position).ToArray();
        Assert.Equal(4, offsets.Length);
        // Drops lie within 1 m of the tree on x and z at its height, and at least one has x and z
        // differing, so they do not all sit on one diagonal.
        Assert.All(offsets, o => Assert.True(Mathf.Abs(o.x) <= 1 && Mathf.Abs(o.z) <= 1 && Mathf.Abs(o.y) < 1e-4f));
        Assert.Contains(offsets, o => Mathf.Abs(o.x - o.z) > 0.01f);
        // 5 is the design's xpToGrant.
        Assert.Equal(xp + 5, level.leveling.Xp);
        Assert.Equal(1, level.dataManager.treesHarvested);
    }

    [Fact]
    public void WoodOfATreeFelledWithTheSwordIsPickedUpByTheMagnetCountedSavedAndCountsForTheWoodMission()
    {
        Open();
        Magnet();
        // Id 100 sits in saved cell 0, which GetItemValue(0) reads below.
        GameObject wood = Drop("Wood", 100);
        Harvest(HarvestUnitType.Tree, wood, wood);
        level.dataComps.harvestData_ref.harvestDesign[0].destroyParticle = null; // none set: still felled
        MissionTrigger mission = null;
        EngineHost.BuildScene(() =>
        {
            HarvestUnit tree = Obj("Tree", new Vector3(0, 1.7f, 3)).AddComponent<HarvestUnit>();
            tree.harvestType = HarvestUnitType.Tree;
            Obj("HarvestSpawn", Vector3.zero, tree.transform);
            Obj("Trunk", Vector3.zero, tree.transform).AddComponent<BoxCollider>().gameObject.AddComponent<HarvestingCollider>();
            MissionsManager missions = level.AddMissions();
            missions.mission = new[] { new MissionsManager.Mission { mType = MissionsManager.missionType.Collect } };
            mission = Obj("1", new Vector3(0, 1, 50), Obj("Triggers", Vector3.zero, missions.transform).transform).AddComponent<MissionTrigger>();
            mission.gameObject.AddComponent<SphereCollider>();
            // The mission asks for 5 wood, so the 2 picked up show as 2 collected.
            mission.collectItems = new[] { new MissionTrigger.CollectItems { cName = CollectName.Wood, cAmmount = 5 } };
        });
        Draw(LevelScene.BrokenSword);
        Press("Fire");
        EngineHost.Run(0.6f); // the swing lands, and the mission has read its type

        // An enemy walking over a drop leaves it there.
        Transform first = Spawned<Transform>("Wood")[0];
        LevelScene.HarmlessEnemy("Boar", first.position);
        EngineHost.Run(0.1f);
        // The drop still exists and no wood was added.
        Assert.True(first && level.inventory.Wood == 0);

        WalkOver("Wood");
        Assert.Empty(Spawned<Transform>("Wood"));
        Assert.Equal(2, level.inventory.Wood);
        Assert.Equal(2, SaveSystem.GetItemValue(0));
        Assert.Equal(2, mission.collectItems[0].collected);
        Assert.DoesNotContain(EngineHost.Logs, line => line.Contains("ActivateObject")); // no trap, no error
        Transform notes = level.dataComps.notificationSystem_ref.transform;
        Assert.Contains("Item 100</color> collected", notes.GetChild(notes.childCount - 1).GetComponent<Text>().text);
    }

    [Fact]
    public void ChestDropsArePickedUpAndTheTrapItemAmongThemCallsTheMonsterItHid()
    {
        Open();
        Magnet();
        AI mimic = LevelScene.HarmlessEnemy("Mimic", new Vector3(5, 0, 20));
        GameObject cloth = Drop("Cloth", 112);
        // The mimic is the hidden monster this cloth calls when picked up.
        cloth.AddComponent<MonsterItemTrap>().npcsToTrigger = new[] { mimic.gameObject };
        Harvest(HarvestUnitType.Chest, Drop("Apple", 125), cloth);
        AddChest(null);
        Press("Use");
        EngineHost.Run(1.2f);
        Assert.False(mimic.gameObject.activeSelf);

        WalkOver("Apple");
        Assert.Equal(1, level.inventory.Apples);
        // Opening the chest and picking up the apple both leave the mimic inactive; only the cloth
        // activates it.
        Assert.False(mimic.gameObject.activeSelf);
        WalkOver("Cloth");
        Assert.Equal(1, level.inventory.Cloth);
        Assert.True(mimic.gameObject.activeSelf);
    }
}
