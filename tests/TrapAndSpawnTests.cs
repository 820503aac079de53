/*
 * Exercises traps, spawners and small player-facing features in the level scene. These include a
 * beaten boss that leaves its spawner, calls a minion and stays gone after a reload; arrows
 * falling from a removed body; damage zones, mines and exploding barrels; a turret; summoners and
 * wave spawners; monster traps; aim zoom; and the level label. Each test opens LevelScene and adds
 * its objects in the Open callback, in BuildScene, or directly when start-up need not see them. It
 * then drives the player with simulated input and time. Helpers make child objects, trigger boxes
 * and mines, find objects by name, and walk, tap or draw weapons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TrapAndSpawnTests : GameTest
{
    /// <summary>
    /// Parents with worldPositionStays false, so localPosition is relative to the parent. When T is
    /// Transform it returns the existing transform, since every GameObject already has one.
    /// </summary>
    static T Child<T>(GameObject parent, string name, Vector3 localPosition) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = localPosition;
        return typeof(T) == typeof(Transform) ? go.transform as T : go.AddComponent<T>();
    }

    /// <summary>
    /// Finds objects by exact name, clones included. FindObjectsOfType skips inactive objects, so
    /// templates under an inactive parent are never counted.
    /// </summary>
    static GameObject[] Named(string name) => UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name == name).Select(t => t.gameObject).ToArray();

    /// <summary>The player turns toward a point and holds Forward until done.</summary>
    static void Walk(LevelScene level, Vector3 toward, Func<bool> done, float maxSeconds)
    {
        // The look target uses the player's own height, so the turn is only around the vertical
        // axis.
        level.player.transform.LookAt(new Vector3(toward.x, level.player.transform.position.y, toward.z));
        EngineHost.Press("Forward");
        Assert.True(EngineHost.RunUntil(done, maxSeconds));
        EngineHost.Release("Forward");
    }

    /// <summary>A box trigger zone holding T.</summary>
    static T Trigger<T>(string name, Vector3 position, Vector3 size) where T : MonoBehaviour
    {
        // The object initializer places the new object before the collider is added.
        BoxCollider box = new GameObject(name) { transform = { position = position } }.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = size;
        return box.gameObject.AddComponent<T>();
    }

    static void Tap(string button) { EngineHost.Press(button); EngineHost.Step(); EngineHost.Release(button); EngineHost.Step(); }

    /// <summary>
    /// Waits until the weapon's object in weaponOrder is active, failing after 5 s.
    /// </summary>
    static void Draw(LevelScene level, int weapon)
    {
        level.weapons.StartWeaponSelect(weapon);
        Assert.True(EngineHost.RunUntil(() => level.weapons.weaponOrder[weapon].activeSelf, 5));
    }

    [Fact]
    public void ABeatenBossLeavesItsSpawnerCallsItsMinionsAfterTheDelayAndIsGoneOnTheIslandsNextLoad()
    {
        NPCSpawner spawner = null;
        GameObject minion = null;
        LevelScene.Open(l =>
        {
            // The current level name keys the saved enemy data, and the PlayerPrefs reads below
            // use island_1 as the prefix.
            l.dataManager.currentLevelName = LevelScene.Name;
            spawner = new GameObject("Spawner").AddComponent<NPCSpawner>();
            minion = new GameObject("Minion");
            AI boss = LevelScene.HarmlessEnemy("Boss", new Vector3(0, 0, 30), npc =>
            {
                // EnableOnDeath is given the minion and a one-second delay; the minion is expected
                // to be hidden until that second has passed after the boss dies.
                EnableOnDeath onDeath = npc.AddComponent<EnableOnDeath>();
                (onDeath.objectsToActivate, onDeath.delay) = (new[] { minion }, 1);
                // saveMe on the boss records its death, so it is absent on the next load.
                npc.AddComponent<EnemyID>().saveMe = true;
            });
            // Kept as a spawner that made it would; no spawner of the game's is in these files.
            spawner.spawnedNPCs.Add(boss);
            (boss.spawned, boss.NPCSpawnerComponent) = (true, spawner);
            EnemyID sentry = LevelScene.HarmlessEnemy("Sentry", new Vector3(10, 0, 30)).gameObject.AddComponent<EnemyID>();
            // The sentry saves both its state and its position under id 2; the PlayerPrefs key is
            // the island name, a slash, the id and an axis letter.
            sentry.saveMe = sentry.savePos = true;
            sentry.myId = 2;
        });
        EngineHost.Frames(3);
        AI beaten = GameObject.Find("Boss").GetComponent<AI>();
        Assert.False(minion.activeSelf);
        // On the first visit the sentry's placed position is saved under the island's name and its id.
        Assert.Equal(new Vector3(10, 0, 30), new Vector3(PlayerPrefs.GetFloat("island_1/2x"), PlayerPrefs.GetFloat("island_1/2y"), PlayerPrefs.GetFloat("island_1/2z")));

        beaten.CharacterDamageComponent.ApplyDamage(500, Vector3.forward, Vector3.zero, null, true, false);
        Assert.Empty(spawner.spawnedNPCs);
        // 0.9 s is still short of the 1 s delay, and 0.2 s more passes it.
        EngineHost.Run(0.9f);
        Assert.False(minion.activeSelf);
        EngineHost.Run(0.2f);
        Assert.True(minion.activeSelf);

        // Reloading the same island leaves out the saved dead boss and keeps the living sentry.
        EngineHost.LoadScene(LevelScene.Name);
        EngineHost.Step();
        Assert.Null(GameObject.Find("Boss"));
        Assert.NotNull(GameObject.Find("Sentry"));
    }

    [Fact]
    public void ArrowsStuckInARemovedBodyFallToTheGroundAndLieThereToBePickedUp()
    {
        LevelScene.Open();
        ArrowObject arrow = null;
        // Two kinematic bone colliders give the body a Chest to hold an arrow. RemoveBody and a
        // bodyStayTime of 2 remove the body two seconds after death.
        AI brute = LevelScene.HarmlessEnemy("Brute", new Vector3(0, 0, 12), npc =>
        {
            foreach (string bone in new[] { "Hips", "Chest" })
                Child<BoxCollider>(npc, bone, Vector3.up).gameObject.AddComponent<Rigidbody>().isKinematic = true;
            npc.AddComponent<RemoveBody>();
            npc.GetComponent<CharacterDamage>().removeBody = true;
            npc.GetComponent<CharacterDamage>().bodyStayTime = 2;
        });
        EngineHost.Frames(5);
        // An arrow shot into its chest while it lives.
        BoxCollider shaft = Child<BoxCollider>(brute.transform.Find("Chest").gameObject, "Arrow", new Vector3(0.8f, 0, 0));
        shaft.size = new Vector3(0.05f, 0.05f, 0.6f);
        shaft.isTrigger = true;
        shaft.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        arrow = shaft.gameObject.AddComponent<ArrowObject>();

        brute.CharacterDamageComponent.ApplyDamage(500, Vector3.forward, Vector3.zero, null, true, false);
        // At 1.9 s the body still holds the arrow. Within 0.3 s more, past the 2 s stay, the body
        // is destroyed, and the arrow is expected to be detached, retagged Usable and falling.
        EngineHost.Run(1.9f);
        Assert.True(arrow.transform.IsChildOf(brute.transform));
        Assert.True(EngineHost.RunUntil(() => !brute, 0.3f));
        Assert.Null(arrow.transform.parent);
        Assert.Equal("Usable", arrow.tag);
        // Its rigidbody turns kinematic again on landing, with the arrow lying between y 0 and
        // 0.1.
        Assert.True(EngineHost.RunUntil(() => arrow.myRigidbody.isKinematic, 2));
        Assert.InRange(arrow.transform.position.y, 0, 0.1f);
    }

    [Fact]
    public void ADamageZoneHurtsThePlayerInsideItOncePerRateAndAtOnceWhenSwitchedBackOn()
    {
        LevelScene level = LevelScene.Open();
        DamageZone zone = null;
        EngineHost.BuildScene(() =>
        {
            zone = Trigger<DamageZone>("Thorns", new Vector3(0, 1, 6), new Vector3(4, 2, 4));
            (zone.damageAmount, zone.damageRate) = (10, 1);
        });
        // Walks toward the zone until the first hit. With damage 10 at rate 1, health goes 100 to
        // 90, then to 80 about one second later.
        Walk(level, zone.transform.position, () => level.player.hitPoints < 100, 3);
        Assert.Equal(90, level.player.hitPoints);
        EngineHost.Run(0.9f);
        Assert.Equal(90, level.player.hitPoints);
        Assert.True(EngineHost.RunUntil(() => level.player.hitPoints == 80, 0.2f));

        // Turning the zone off and on hurts again within three frames without waiting out the
        // rate, taking health from 80 to 70.
        zone.gameObject.SetActive(false);
        zone.gameObject.SetActive(true);
        EngineHost.Frames(3);
        Assert.Equal(70, level.player.hitPoints);
    }

    /// <summary>
    /// A flat 1 by 0.2 by 1 trigger that goes off when stepped on, with a blast radius of 3.
    /// </summary>
    static MineExplosion Mine(Vector3 position, float damage)
    {
        MineExplosion mine = Trigger<MineExplosion>("Mine", position, new Vector3(1, 0.2f, 1));
        (mine.damage, mine.radius) = (damage, 3);
        return mine;
    }

    [Fact]
    public void AMineBlastsThePlayerWhoStepsOnItAndAShotBarrelSetsOffTheMineBesideItAndItsStandGoes()
    {
        LevelScene level = LevelScene.Open();
        MineExplosion stepped = Mine(new Vector3(0, 0, 4), 30);
        // The stepped-on mine destroys itself, and its 30 damage takes the player from 100 to 70.
        Walk(level, stepped.transform.position, () => !stepped, 3);
        Assert.Equal(70, level.player.hitPoints);

        // A barrel on its stand; the mine beside it, and a raider that only the mine's blast reaches.
        MineExplosion mine = Mine(new Vector3(-4, 0, 10), 40);
        // The barrel at (-2, 1, 10) is about 2.24 from the mine, inside its 2.5 radius, so it sets
        // the mine off. The raider is 2.5 from the mine but about 4.6 from the barrel, so only the
        // mine's 40 reaches it: 100 to 60.
        AI raider = LevelScene.HarmlessEnemy("Raider", new Vector3(-6.5f, 0, 10));
        GameObject stand = new GameObject("Barrel Stand") { transform = { position = new Vector3(-2, 0, 10) } };
        BoxCollider barrelBox = Child<BoxCollider>(stand, "Barrel", Vector3.up);
        barrelBox.size = new Vector3(1, 2, 1);
        ExplosiveObject barrel = barrelBox.gameObject.AddComponent<ExplosiveObject>();
        (barrel.radius, barrel.damage) = (2.5f, 50);
        // The stand's deactivateexplodingObj is given the barrel, and the stand itself is expected
        // to be destroyed once the barrel blows.
        stand.AddComponent<deactivateexplodingObj>().explObj = barrel;
        // Pistol damage is set to 20 in the save before the pistol is drawn.
        level.invItems.weaponsSaveInventory[0].damage[LevelScene.Pistol] = 20;
        Draw(level, LevelScene.Pistol);

        // Aims at the barrel's centre and holds Fire until the stand is gone; the player's health
        // stays at 70.
        level.player.transform.LookAt(new Vector3(-2, 1, 10));
        EngineHost.Press("Fire");
        Assert.True(EngineHost.RunUntil(() => !stand, 3));
        EngineHost.Release("Fire");
        Assert.False(mine);
        Assert.Equal(60, raider.CharacterDamageComponent.hitPoints);
        Assert.Equal(70, level.player.hitPoints);
    }

    [Fact]
    public void ATurretTurnsToThePlayerFiresInViewItsShotFliesToThePlayerAndGoesOnImpactAndTheEmptyTurretGoes()
    {
        LevelScene level = LevelScene.Open();
        Camera.main.gameObject.AddComponent<CameraControl>();
        // The bullet template sits under an inactive parent so it never acts by itself, and only
        // the Bullet(Clone) objects are counted.
        GameObject bullets = new GameObject("Bullets");
        bullets.SetActive(false);
        NormalProjectile bullet = Child<NormalProjectile>(bullets, "Bullet", Vector3.zero);
        bullet.gameObject.AddComponent<SphereCollider>().radius = 0.1f;
        GameObject turret = null;
        EngineHost.BuildScene(() =>
        {
            // It faces away from the player, 135 degrees off, and turns 90 degrees a second.
            turret = new GameObject("Turret") { transform = { position = new Vector3(10, 1, 10) } };
            turret.AddComponent<AudioSource>();
            TrackingSystemEnemy tracker = turret.AddComponent<TrackingSystemEnemy>();
            tracker.speed = 90;
            // The gun fires one shot a second for 5 damage, holds two rounds and has a 10-degree
            // field of view, so it fires only once the tracker has turned it close enough to the
            // player.
            ShootingSystemEnemy gun = turret.AddComponent<ShootingSystemEnemy>();
            gun.tracker = tracker;
            gun.projectile = bullet.gameObject;
            (gun.fireRate, gun.damage, gun.ammoCapacity, gun.fieldOfView) = (1, 5, 2, 10);
            gun.projectileSpawns = new List<GameObject> { Child<Transform>(turret, "Muzzle", Vector3.forward).gameObject };
        });
        // Turning 135 degrees at 90 a second takes about 1.4 to 1.5 s to bring the player inside
        // the field of view. So no shot has been fired at 1.2 s, and the first comes by 1.6 s.
        EngineHost.Run(1.2f);
        Assert.Empty(Named("Bullet(Clone)"));
        Assert.True(EngineHost.RunUntil(() => Named("Bullet(Clone)").Length == 1, 0.4f));
        GameObject shot = Named("Bullet(Clone)")[0];
        // The player loses 5 as soon as the shot appears, before it has flown; the projectile's
        // later impact deals nothing more.
        Assert.Equal(95, level.player.hitPoints);

        EngineHost.Run(0.3f);
        // 0.3 s after firing the shot is still 6 to 8 units away, and it is destroyed on impact
        // within 0.5 s more.
        Assert.InRange(Vector3.Distance(shot.transform.position, level.player.transform.position), 6, 8);
        Assert.True(EngineHost.RunUntil(() => !shot, 0.5f));
        Assert.Equal(95, level.player.hitPoints);

        // The second and last round takes the player to 90, and the turret, now out of ammo, is
        // destroyed.
        Assert.True(EngineHost.RunUntil(() => !turret, 1));
        Assert.Equal(90, level.player.hitPoints);
    }

    [Fact]
    public void ASummonerCallsWeightedEnemiesAtItsPointsAsItShootsAndAShadowKingStartsItsWavesOnSightingThePlayer()
    {
        LevelScene level = LevelScene.Open();
        GameObject kinds = new GameObject("Kinds");
        kinds.SetActive(false);
        GameObject wolf = Child<Transform>(kinds, "Wolf", Vector3.zero).gameObject, boar = Child<Transform>(kinds, "Boar", Vector3.zero).gameObject;
        Vector3[] spots = { new Vector3(-5, 0, 25), new Vector3(0, 0, 25), new Vector3(5, 0, 25) };
        Transform[] points = spots.Select(p => new GameObject("Point") { transform = { position = p } }.transform).ToArray();
        // The summoner's attack gets a muzzle flash, and EnemySpawn watches that attack. With
        // weights of 0 for the wolf and 1 for the boar, it is expected to call only boars, two at
        // a time, at the three points.
        AI summoner = LevelScene.HarmlessEnemy("Summoner", new Vector3(0, 0, 12), npc =>
        {
            NPCAttack attack = npc.GetComponent<NPCAttack>();
            attack.muzzleFlash = Child<MeshRenderer>(npc, "Flash", Vector3.up);
            EnemySpawn summons = npc.AddComponent<EnemySpawn>();
            (summons.attackScript, summons.spawnPoints, summons.spawnNumberRange) = (attack, points, 2);
            summons.EnemyList = new[] { new EnemySpawn.EnemiesSpawnable { EnemyType = wolf, weight = 0 }, new EnemySpawn.EnemiesSpawnable { EnemyType = boar, weight = 1 } };
        });
        // Summoned enemies are found as clones whose parent is the summoner.
        Func<Transform[]> called = () => UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == summoner.transform && t.name.EndsWith("(Clone)")).ToArray();
        // Nothing is summoned in the first 0.4 s, and the first batch comes within 2 s more.
        EngineHost.Run(0.4f);
        Assert.Empty(called());
        Assert.True(EngineHost.RunUntil(() => called().Length > 0, 2));
        Transform[] first = called();
        Assert.Equal(new[] { "Boar(Clone)", "Boar(Clone)" }, first.Select(t => t.name));
        // Intersect counts distinct positions, so the two boars stand at two different spawn
        // points.
        Assert.Equal(2, first.Select(t => t.position).Intersect(spots).Count());

        WaveSpawnerMission waves = null;
        activateWaveSpawner sighting = null;
        AI king = LevelScene.HarmlessEnemy("Shadow King", new Vector3(0, 0, -45), npc =>
        {
            // The wave spawner starts disabled. activateWaveSpawner is expected to enable it on
            // sighting the player and then disable itself, which is what Walk waits for.
            waves = npc.AddComponent<WaveSpawnerMission>();
            (waves.enabled, waves.waveEnemies, waves.spawnPoints) = (false, new[] { wolf }, points);
            sighting = npc.AddComponent<activateWaveSpawner>();
        });
        // A second of play with the king behind the player leaves the waves off.
        EngineHost.Run(1);
        Assert.False(waves.enabled);
        Walk(level, king.transform.position, () => !sighting.enabled, 3);
        EngineHost.Step();
        // One step after the sighting the first wave has produced wolves.
        Assert.NotEmpty(Named("Wolf(Clone)"));
    }

    [Fact]
    public void WalkingIntoAMonsterTrapCallsItsHiddenMonsterOnceButAChestItemTrapsMonsterStaysHidden()
    {
        LevelScene level = LevelScene.Open();
        // Both monsters start active and are expected to be hidden by the traps' start-up.
        AI ogre = LevelScene.HarmlessEnemy("Ogre", new Vector3(0, 0, 20)), mimic = LevelScene.HarmlessEnemy("Mimic", new Vector3(5, 0, 20));
        MonsterTrigger trap = null;
        EngineHost.BuildScene(() =>
        {
            trap = Trigger<MonsterTrigger>("Trap", new Vector3(0, 1, 5), new Vector3(6, 2, 1));
            // The first entry is null, so the trap has to cope with an empty slot in its list.
            trap.npcsToTrigger = new[] { null, ogre.gameObject };
            // A chest item not picked up (no ItemPickup sends it ActivateObject): its monster stays hidden.
            new GameObject("Chest Item").AddComponent<MonsterItemTrap>().npcsToTrigger = new[] { mimic.gameObject };
        });
        EngineHost.Frames(3);
        Assert.False(ogre.gameObject.activeSelf);
        Assert.False(mimic.gameObject.activeSelf);

        // Walking through the trap at z 5 toward z 20 calls the ogre, and the trap then destroys
        // itself, so it can fire only once.
        Walk(level, new Vector3(0, 1, 20), () => ogre.gameObject.activeSelf, 3);
        EngineHost.Step();
        Assert.False(trap);
        Assert.False(mimic.gameObject.activeSelf);
    }

    [Fact]
    public void AimingZoomsTheViewOnlyWithAGunDrawnAndLettingGoZoomsBack()
    {
        // Ironsights is added in the Open callback so it starts with the scene.
        LevelScene level = LevelScene.Open(l => l.player.gameObject.AddComponent<Ironsights>());
        Camera cam = Camera.main;
        EngineHost.Press("Aim");
        EngineHost.Run(0.5f);
        // Holding Aim with nothing drawn, and then with the sword, keeps the field of view at 60.
        Assert.Equal(60, cam.fieldOfView);
        Draw(level, LevelScene.BrokenSword);
        EngineHost.Run(0.5f);
        Assert.Equal(60, cam.fieldOfView);

        Draw(level, LevelScene.Pistol);
        EngineHost.Run(0.5f);
        // With the pistol drawn the view narrows to 40. After Aim is released it reads 45 to 55 at
        // 0.06 s and is back at 60 by 0.16 s, so the zoom back is gradual.
        Assert.Equal(40, cam.fieldOfView);
        EngineHost.Release("Aim");
        EngineHost.Run(0.06f);
        Assert.InRange(cam.fieldOfView, 45, 55);
        EngineHost.Run(0.1f);
        Assert.Equal(60, cam.fieldOfView);
    }

    [Fact]
    public void TheLevelLabelShowsThePlayersLevelEachTimeItsPanelOpens()
    {
        Text label = null;
        LevelScene level = LevelScene.Open(l =>
        {
            // The label sits in the pause panel, so LevelFetcher refreshes it whenever that panel
            // opens.
            label = Child<Text>(UnityEngine.Object.FindObjectOfType<UIContainerComps>().pausePanel, "Level", Vector3.zero);
            label.gameObject.AddComponent<LevelFetcher>();
        });
        // A single level needing 10 XP, so adding 15 XP reaches level 1.
        level.leveling.playerLevel = new[] { new PlayerLeveling.PlayerLevel { xpForNextLevel = 10, attributeToIncrease = new[] { Attribute.None }, pointsToIncrease = new[] { 0f } } };
        EngineHost.Run(2.5f);
        Tap("Pause");
        Assert.Equal("0", label.text);
        // This pause closes the panel. XP is raised while it is closed, and the label shows 1 only
        // on the next opening.
        Tap("Pause");
        level.leveling.Xp += 15;
        Tap("Pause");
        Assert.Equal("1", label.text);
    }
}
