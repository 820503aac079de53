/*
 * Drives the weapon system of an opened island through the engine host and checks the result:
 * switching weapons from HUD boxes, picking up dropped guns, borrowing a ridden dino's gun, pistol
 * and sword hits on NPCs and props, a store upgrade, and pistol ammo carried through a portal.
 * Each test opens a LevelScene and builds any extra objects inside EngineHost.BuildScene. It then
 * advances time with Frames, Step, Run or RunUntil and reads the weapon manager, the save
 * inventory and SaveSystem. The helpers write private fields by reflection, so components start
 * wired the way the HUD and pickups would be. Two tests open the island a second time to read back
 * what the first run saved.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class WeaponTests : GameTest
{
    /// <summary>
    /// The six weapon boxes of the HUD, chained box 1 to 6 (WeaponSlots hands crafted weapons to box 1),
    /// each a Button whose click runs SwitchtoCurrentWeapon, as the scene wires them. stored[i] is the
    /// weapon box i+1 holds; the others are empty (0).
    /// </summary>
    static SwitchWeapon[] AddWeaponBoxes(LevelScene level, params int[] stored)
    {
        // Declared outside the BuildScene callback so the filled array can be returned once the
        // callback has built every box.
        SwitchWeapon[] boxes = new SwitchWeapon[6];
        EngineHost.BuildScene(() =>
        {
            Transform bar = new GameObject("Weapon Boxes").transform;
            for (int i = 0; i < 6; i++)
            {
                // Names count from 1 to match weaponBoxSlot, while the array index counts from 0.
                GameObject go = new GameObject("Weapon Box " + (i + 1));
                go.transform.SetParent(bar);
                Text ammo = new GameObject("Ammo").AddComponent<Text>();
                ammo.transform.SetParent(go.transform);
                // The box goes into the returned array and is kept in a local, so the next pass
                // can chain it from the box before.
                SwitchWeapon box = boxes[i] = go.AddComponent<SwitchWeapon>();
                Set(box, "weaponBoxSlot", i + 1);
                // Boxes past the end of stored hold weapon 0 and are not storing. For example,
                // stored = {BrokenSword, Pistol} fills boxes 1 and 2 and leaves boxes 3 to 6
                // empty.
                Set(box, "weaponIndex", i < stored.Length ? stored[i] : 0);
                Set(box, "isStoring", i < stored.Length);
                // Box i−1 points to box i, building the chain 1→2→…→6. The loop never sets a link
                // on box 6, which ends the chain.
                if (i > 0) Set(boxes[i - 1], "switchWeapon_ref", box);
                Set(box, "ammotext", ammo);
                // Every box shares the level's single weapon manager.
                Set(box, "playerWeapons_ref", level.weapons);
                // The Image added to the box object itself serves as its slot sprite.
                Set(box, "slotSprite_ref", go.AddComponent<Image>());
                // The click runs through Button.onClick, the same path that Click below invokes.
                go.AddComponent<Button>().onClick.AddListener(box.SwitchtoCurrentWeapon);
            }
            // WeaponSlots gets the head of the chain. It is found by the child name "WeaponSlots
            // Database", and Find returning null would throw here.
            Set(level.dataComps.transform.Find("WeaponSlots Database").GetComponent<WeaponSlots>(), "switchWeapon_ref", boxes[0]);
        });
        return boxes;
    }

    /// <summary>
    /// Invokes the button's listeners directly, with no pointer or EventSystem involved.
    /// </summary>
    static void Click(Component box) => box.GetComponent<Button>().onClick.Invoke();

    /// <summary>
    /// Looks up only non-public instance fields on the runtime type. For a wrong name GetField
    /// returns null and SetValue throws, so the test fails during setup.
    /// </summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// weaponOrder is indexed by weapon number, so the weapon numbers from LevelScene can be passed
    /// straight in.
    /// </summary>
    static bool Drawn(LevelScene level, int index) => level.weapons.weaponOrder[index].activeSelf;

    /// <summary>A gun lying where the player stands, as an NPC drops it.</summary>
    static GameObject DropGun(LevelScene level, int weapon)
    {
        GameObject gun = new GameObject("Gun Pickup");
        // A trigger collider, so the player overlaps it instead of being blocked by it.
        gun.AddComponent<BoxCollider>().isTrigger = true;
        gun.AddComponent<WeaponPickup>().weaponNumber = weapon;
        // Placed exactly on the player, so the overlap happens without any movement.
        gun.transform.position = level.player.transform.position;
        return gun;
    }

    /// <summary>A hit box for part of the NPC, a 0.4 m cube at local position, on the NPC hit layer 13.</summary>
    static void AddHitBox(AI npc, DamagedBodyPart part, Vector3 local)
    {
        GameObject box = new GameObject(part.ToString()) { layer = 13 };
        // Passing false keeps local coordinates; the local position set next is measured from the
        // NPC.
        box.transform.SetParent(npc.transform, false);
        box.transform.localPosition = local;
        // At 0.4 m the box is small enough to stand out in front of the NPC's body when given a
        // forward offset.
        box.AddComponent<BoxCollider>().size = Vector3.one * 0.4f;
        box.AddComponent<LocationDamage>().bodyPart = part;
    }

    static void Draw(LevelScene level, int weapon)
    {
        // 0.5 s covers the put-away and draw; the first test shows a switch finishing within that
        // time.
        level.weapons.StartWeaponSelect(weapon);
        EngineHost.Run(0.5f);
    }

    /// <summary>Puts target 8 m in front of the camera, fires one pistol shot at it and lets the pistol cool down.</summary>
    static void ShootAt(GameObject target)
    {
        Transform cam = Camera.main.transform;
        // 8 m along the camera's forward axis places the target on the pistol's line of fire.
        target.transform.position = cam.position + cam.forward * 8f;
        EngineHost.Press("Fire");
        // Holding Fire for a single frame fires exactly one shot.
        EngineHost.Step();
        EngineHost.Release("Fire");
        // 0.6 s is longer than the pistol's 0.5 s shot interval, so the next ShootAt can fire at
        // once.
        EngineHost.Run(0.6f);
        // The shot may have destroyed the target, and Unity's bool check is false then. Otherwise
        // the target is hidden so it cannot block the next shot.
        if (target) target.SetActive(false);
    }

    static T Target<T>(string name) where T : Component
    {
        GameObject go = new GameObject(name);
        // The plain BoxCollider is what the shot hits; the component under test receives the hit.
        go.AddComponent<BoxCollider>();
        return go.AddComponent<T>();
    }

    [Fact]
    public void ClickingAWeaponBoxPutsTheHeldWeaponAwayAndDrawsTheBoxWeapon()
    {
        LevelScene level = LevelScene.Open();
        // The pistol is owned before the boxes are built, so box 2 has a weapon it can draw.
        level.Weapon(LevelScene.Pistol).haveWeapon = true;
        SwitchWeapon[] boxes = AddWeaponBoxes(level, LevelScene.BrokenSword, LevelScene.Pistol);
        // After the scene starts, the player holds weapon 0 and it is drawn.
        EngineHost.Frames(10);
        Assert.Equal(0, level.weapons.currentWeapon);
        Assert.True(Drawn(level, 0));

        Click(boxes[0]);
        EngineHost.Run(0.5f);
        Assert.Equal(LevelScene.BrokenSword, level.weapons.currentWeapon);
        // The behaviour component the manager reports moves to the sword along with currentWeapon.
        Assert.Same(level.Weapon(LevelScene.BrokenSword), level.weapons.CurrentWeaponBehaviorComponent);
        Assert.True(Drawn(level, LevelScene.BrokenSword));
        Assert.False(Drawn(level, 0));
        // currentEquippedWeapon marks the box whose weapon is in hand.
        Assert.True(boxes[0].currentEquippedWeapon);

        // The sword goes away at once; the pistol comes out after the switch time.
        Click(boxes[1]);
        EngineHost.Step();
        Assert.False(Drawn(level, LevelScene.BrokenSword));
        Assert.False(Drawn(level, LevelScene.Pistol));
        EngineHost.Run(0.5f);
        Assert.True(Drawn(level, LevelScene.Pistol));
        Assert.Same(level.Weapon(LevelScene.Pistol), level.weapons.CurrentWeaponBehaviorComponent);
        Assert.True(boxes[1].currentEquippedWeapon);
        // The mark moves to the new box and is cleared on the old one.
        Assert.False(boxes[0].currentEquippedWeapon);

        // An empty box selects nothing.
        Click(boxes[2]);
        EngineHost.Run(0.5f);
        // Box 3 holds 0, so the pistol stays current and drawn.
        Assert.Equal(LevelScene.Pistol, level.weapons.currentWeapon);
        Assert.True(Drawn(level, LevelScene.Pistol));
    }

    [Fact]
    public void WalkingOntoADroppedGunStoresItInTheFirstFreeBoxDrawsItAndCountsIt()
    {
        LevelScene level = LevelScene.Open();
        // Only box 1 stores a weapon (the sword), so box 2 is the first free box.
        AddWeaponBoxes(level, LevelScene.BrokenSword);
        WeaponSlots slots = level.dataComps.transform.Find("WeaponSlots Database").GetComponent<WeaponSlots>();
        EngineHost.Frames(5);
        // One weapon is counted before the pickup.
        Assert.Equal(1, level.weapons.totalWeapons);

        GameObject gun = DropGun(level, LevelScene.Pistol);
        EngineHost.Run(0.5f);
        // The pickup removes itself; comparing with null uses Unity's destroyed-object check.
        Assert.True(gun == null);
        Assert.True(level.Weapon(LevelScene.Pistol).haveWeapon);
        // Ownership is written to the save inventory as well as to the WeaponBehavior.
        Assert.True(level.invItems.weaponsSaveInventory[0].haveWeapon[LevelScene.Pistol]);
        Assert.Equal(2, level.weapons.totalWeapons);
        // The gun takes box 2, the first free one, and boxes 3 to 6 stay 0.
        Assert.Equal(new[] { LevelScene.BrokenSword, LevelScene.Pistol, 0, 0, 0, 0 }, slots.slotWeaponIndex);
        // The equipment save also holds the pistol in slot 2, which the reload test reads back.
        Assert.Equal(LevelScene.Pistol, SaveSystem.LoadEquipment().WeaponSlot2);
        // Taking up the gun also draws it.
        Assert.Equal(LevelScene.Pistol, level.weapons.currentWeapon);
        Assert.True(Drawn(level, LevelScene.Pistol));

        // A second gun of a weapon already owned stays where it lies.
        GameObject second = DropGun(level, LevelScene.Pistol);
        EngineHost.Run(0.5f);
        Assert.True(second != null);
        // Because the pistol is already owned, the pickup is not consumed and the count stays at
        // 2.
        Assert.Equal(2, level.weapons.totalWeapons);
    }

    [Fact]
    public void OnReloadingTheIslandThePickedUpGunIsInHandAndAnEmptyBoxIsStillRefused()
    {
        LevelScene level = LevelScene.Open();
        AddWeaponBoxes(level, LevelScene.BrokenSword);
        EngineHost.Run(2.5f); // the first run has saved the player
        // The gun is picked up after that save, so it reaches the second opening only through what
        // the pickup itself saves.
        DropGun(level, LevelScene.Pistol);
        EngineHost.Run(0.5f);

        // A fresh scene. The boxes added next store nothing, so what they show comes from the
        // loaded save.
        level = LevelScene.Open();
        SwitchWeapon[] boxes = AddWeaponBoxes(level);
        EngineHost.Run(1f);
        // The saved slot-2 pistol is in hand after loading.
        Assert.Equal(LevelScene.Pistol, level.weapons.currentWeapon);
        Assert.True(boxes[1].currentEquippedWeapon);
        // Box 6 holds nothing and stays unmarked.
        Assert.False(boxes[5].currentEquippedWeapon);
        // Box 3 is still empty after loading, so clicking it changes nothing.
        Click(boxes[2]);
        EngineHost.Run(0.5f);
        Assert.Equal(LevelScene.Pistol, level.weapons.currentWeapon);
    }

    [Fact]
    public void RidingADinoLendsItsGunAndGettingOffDropsItForTheWeaponHeldBefore()
    {
        // Used as a weapon number like the others: the mount hands it out and the dismount takes
        // it back.
        const int DinoGun = 20;
        LevelScene level = LevelScene.Open();
        Button getOff = null;
        // Mounting needs a camera control, footsteps, a mount camera, rocket and mount canvases,
        // the ridden animal and a get-off button. All of them are built here.
        EngineHost.BuildScene(() =>
        {
            Camera.main.gameObject.AddComponent<CameraControl>();
            level.player.gameObject.AddComponent<Footsteps>();
            FPSPlayer player = level.player;
            player.mountCam = new GameObject("Mount Cam");
            player.rocketCanvas = new GameObject("Rocket Canvas");
            player.mountCanvas = new GameObject("Mount Canvas");
            GameObject ridden = new GameObject("Ridden Dino");
            Animation anims = ridden.AddComponent<Animation>();
            foreach (string clip in new[] { "idle", "moveForward", "runNoWeap", "multiShot", "pistolFire" })
                anims.AddClip(new AnimationClip { name = clip }, clip);
            mountedAnimalBehaviour behaviour = ridden.AddComponent<mountedAnimalBehaviour>();
            behaviour.playerObj = player.gameObject;
            // MountedItem has a single entry, pairing the behaviour with the ridden object.
            player.mountCam.AddComponent<MountedAnimal>().MountedItem = new[] { new MountedAnimal.MountedStuff { mountedAnimal = behaviour, mountanimal = ridden } };
            unMountDino unmount = player.mountCanvas.AddComponent<unMountDino>();
            unmount.UnmountPosition = new GameObject("Unmount Position");
            unmount.rocketCanvas = player.rocketCanvas;
            getOff = player.mountCanvas.AddComponent<Button>();
            getOff.onClick.AddListener(unmount.unMount);
            // These objects start inactive, as they would before the player mounts.
            foreach (GameObject go in new[] { player.mountCam, player.rocketCanvas, player.mountCanvas, ridden }) go.SetActive(false);
        });
        EngineHost.Frames(5);
        // The sword is drawn before mounting, so it is the weapon the player should get back after
        // dismounting.
        Draw(level, LevelScene.BrokenSword);

        GameObject dino = new GameObject("Dino");
        // A 2 m box centred on the player, so the player is inside it at once.
        dino.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
        dino.AddComponent<MountDino>().weaponNumber = DinoGun;
        dino.transform.position = level.player.transform.position;
        EngineHost.Run(0.5f);
        Assert.True(level.player.isMounting);
        Assert.Equal(DinoGun, level.weapons.currentWeapon);
        Assert.True(Drawn(level, DinoGun));
        // The lent gun raises the count from 1 to 2.
        Assert.Equal(2, level.weapons.totalWeapons);

        getOff.onClick.Invoke();
        EngineHost.Run(0.5f);
        Assert.False(level.player.isMounting);
        // Getting off removes ownership of the lent gun, and the count falls back to 1.
        Assert.False(level.Weapon(DinoGun).haveWeapon);
        Assert.Equal(1, level.weapons.totalWeapons);
        Assert.Equal(LevelScene.BrokenSword, level.weapons.currentWeapon);
        Assert.True(Drawn(level, LevelScene.BrokenSword));
        Assert.False(Drawn(level, DinoGun));
    }

    [Fact]
    public void HoldingFireShootsThePistolAtItsRateAndEachHeadShotHurtsAndBurnsTheNpc()
    {
        LevelScene level = LevelScene.Open();
        // Burning is switched on for the pistol in the save inventory before any shot.
        level.invItems.weaponsSaveInventory[0].burnsEnemies[LevelScene.Pistol] = true;
        // The NPC stands 10 m ahead on the firing line.
        AI npc = LevelScene.AddEnemy("Raider", new Vector3(0, 0, 10));
        // The head stands out in front of the body, level with the player's eyes.
        AddHitBox(npc, DamagedBodyPart.Head, new Vector3(0, Camera.main.transform.position.y, 0.4f));
        EngineHost.Frames(5);
        Draw(level, LevelScene.Pistol);

        // The first shot: a round spent, 10 damage doubled for the head, and the NPC set on fire.
        EngineHost.Press("Fire");
        EngineHost.Step();
        WeaponBehavior pistol = level.Weapon(LevelScene.Pistol);
        CharacterDamage body = npc.CharacterDamageComponent;
        // 30 rounds at the start, minus one.
        Assert.Equal(29, pistol.ammo);
        // 100 − 2 × 10 = 80; the sword test shows the same NPC type starting at 100.
        Assert.Equal(80, body.hitPoints);
        Assert.Equal(DamagedBodyPart.Head, body.lastDamagedPart);
        Assert.True(npc.isBurning > 0);

        // Two shots a second: one more while Fire is held for 0.9 s, with the fire burning on.
        EngineHost.Run(0.9f);
        EngineHost.Release("Fire");
        EngineHost.Run(0.5f);
        // Over the whole press, 29 → 28, and the save inventory holds the same count.
        Assert.Equal(28, pistol.ammo);
        Assert.Equal(28, level.invItems.weaponsSaveInventory[0].ammoList[LevelScene.Pistol]);
        // The second head shot takes 80 to 60, and over the following 1.4 s the fire removes
        // between 1 and 10 more.
        Assert.InRange(body.hitPoints, 50, 59);
    }

    [Fact]
    public void APistolShotReachesEachKindOfDamageReceiver()
    {
        LevelScene level = LevelScene.Open();
        // An empty harvesting database is added before the scene starts, so the tree target has a
        // database to read.
        level.dataComps.harvestData_ref = level.dataComps.gameObject.AddComponent<HarvestingDatabase>();
        level.dataComps.harvestData_ref.harvestDesign = new HarvestingDatabase.HarvestingDesign[0];
        EngineHost.Frames(5);
        Draw(level, LevelScene.Pistol);

        BreakableObject crate = Target<BreakableObject>("Crate");
        // 10 hit points against 10 damage, so one shot breaks it.
        crate.hitPoints = 10;
        ShootAt(crate.gameObject);
        Assert.True(crate.broken);

        ExplosiveObject barrel = Target<ExplosiveObject>("Barrel");
        barrel.hitPoints = 10;
        ShootAt(barrel.gameObject);
        Assert.True(barrel.audioPlayed);

        HarvestUnit tree = new GameObject("Tree").AddComponent<HarvestUnit>();
        // One 10-damage shot takes the tree from 100 to 90 through the trunk collider parented to
        // it.
        tree.hp = 100;
        HarvestingCollider trunk = Target<HarvestingCollider>("Trunk");
        trunk.transform.SetParent(tree.transform);
        // One frame lets the new tree and trunk start before they are shot.
        EngineHost.Step();
        // Moving the tree moves its trunk, so the trunk lands on the firing line.
        ShootAt(tree.gameObject);
        Assert.Equal(90, tree.HP);

        StoreGuy shopkeeper = Target<StoreGuy>("Store Guy");
        Animator anim = shopkeeper.gameObject.AddComponent<Animator>();
        // hitTrigger names the Animator parameter that a hit sets; GetBool reads it back below.
        Set(shopkeeper, "hitTrigger", "Hit");
        EngineHost.Step();
        ShootAt(shopkeeper.gameObject);
        Assert.True(anim.GetBool("Hit"));

        AppleFall apple = Target<AppleFall>("Apple");
        // The apple starts kinematic; the shot must release it.
        apple.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        ShootAt(apple.gameObject);
        Assert.False(apple.GetComponent<Rigidbody>().isKinematic);

        Transform rock = new GameObject("Fractured Rock").transform;
        FracturedChunk chunk = Target<FracturedChunk>("Chunk");
        chunk.transform.SetParent(rock);
        ShootAt(rock.gameObject);
        // The shot detaches the chunk from its rock.
        Assert.Null(chunk.transform.parent);

        customColShot weakSpot = Target<customColShot>("Weak Spot");
        ShootAt(weakSpot.gameObject);
        Assert.True(weakSpot.isCustomShot);
    }

    [Fact]
    public void ASwordSwingStrikesTheNpcInFrontAfterTheSwingDelay()
    {
        LevelScene level = LevelScene.Open();
        // 1.5 m ahead, within the sword's reach.
        AI npc = LevelScene.AddEnemy("Raider", new Vector3(0, 0, 1.5f));
        EngineHost.Frames(5);
        Draw(level, LevelScene.BrokenSword);

        EngineHost.Press("Fire");
        // At 0.2 s the swing is active but the blow has not landed yet.
        EngineHost.Run(0.2f);
        Assert.True(level.Weapon(LevelScene.BrokenSword).meleeActive);
        Assert.Equal(100, npc.CharacterDamageComponent.hitPoints);
        EngineHost.Run(0.2f);
        // By 0.4 s one 10-damage blow has landed.
        Assert.Equal(90, npc.CharacterDamageComponent.hitPoints);
    }

    [Fact]
    public void AForceUpgradeReachesTheDrawnPistolAndSurvivesReloadingTheIsland()
    {
        LevelScene level = LevelScene.Open();
        // 2.5 s lets the first save happen, as in the reload test.
        EngineHost.Run(2.5f);
        Draw(level, LevelScene.Pistol);
        // The pistol's base force is 2.
        Assert.Equal(2, level.Weapon(LevelScene.Pistol).force);

        // The store's upgrade reel stops on Force (x1.5), saves the stats and refreshes the pistol in hand.
        level.store.upgradesMultiplier = new[] { new Store.UpgradesMultiplier { upgradeType = WepUpgradeType.Force, mult = 0.5f } };
        // A single cost of 0, so the upgrade is not held back by money.
        level.store.upgradeCost = new[] { 0 };
        // The store must learn which weapon is equipped before it can upgrade it.
        level.store.RefreshEquippedWeapon();
        level.store.UpgradeWeapon(WepUpgradeType.Force);
        Assert.Equal(3, level.Weapon(LevelScene.Pistol).force);

        // The new scene reads the saved force back from the stats the upgrade saved.
        LevelScene again = LevelScene.Open();
        EngineHost.Frames(5);
        Draw(again, LevelScene.Pistol);
        Assert.Equal(3, again.Weapon(LevelScene.Pistol).force);
    }

    [Fact]
    public void ThePistolsAmmoLeftGoesThroughThePortalToTheNextIsland()
    {
        // Registers a second island scene for the portal to load.
        LevelScene.AddIsland("island_2");
        LevelScene level = LevelScene.Open();
        // Lists the current island followed by island_2, so there is a next island to travel to.
        level.dataManager.levelName = new[] { LevelScene.Name, "island_2" };
        GameObject portal = null;
        EngineHost.BuildScene(() =>
        {
            GameObject flare = new GameObject("Flare");
            flare.AddComponent<LensFlare>();
            portal = new GameObject("Portal");
            portal.AddComponent<Portal>().flare_animator = flare.AddComponent<Animator>();
            portal.AddComponent<BoxCollider>().size = Vector3.one * 2;
            // 10 m ahead at height 1, with a 2 m trigger box.
            portal.transform.position = new Vector3(0, 1, 10);
        });
        EngineHost.Run(2.5f); // past the new game's first 2 s, after which the saves are loaded
        Draw(level, LevelScene.Pistol);
        EngineHost.Press("Fire");
        EngineHost.Step();
        EngineHost.Release("Fire");
        Assert.Equal(29, level.Weapon(LevelScene.Pistol).ammo);

        // On the next island the pistol, undrawn and then drawn, has the 29 rounds saved at the portal, not the scene's 30.
        level.player.transform.position = portal.transform.position;
        // Standing in the portal loads island_2. RunUntil allows 10 s and returns false if the
        // load never happens.
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "island_2", 10f));
        EngineHost.Frames(5);
        Assert.Equal(29, LevelScene.Current.Weapon(LevelScene.Pistol).ammo); // what its hotbar box shows
        Draw(LevelScene.Current, LevelScene.Pistol);
        Assert.Equal(29, LevelScene.Current.Weapon(LevelScene.Pistol).ammo);
    }
}
