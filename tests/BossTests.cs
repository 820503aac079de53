/*
 * Drives boss, hazard and weapon behaviours in an opened level scene and checks their effects
 * through positions, agent speeds, hit points, spawned clones and particle settings. Each test
 * opens LevelScene, builds its enemies with LevelScene.HarmlessEnemy plus a configuring callback,
 * then advances time with EngineHost.Run, Step, Frames or RunUntil and asserts on what changed.
 * Private fields are written by reflection through Set; Child, Prefab and HitBox build child
 * objects, prefabs under inactive holders and a layer-13 torso collider. Named finds spawned
 * copies by their exact "(Clone)" name. Within each test the order matters, since every phase's
 * asserts rest on the time and damage applied before it.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

/// <summary>The bosses' phases, the troll's aura, the turtle's shell, the dragon's attacks, fire and the laser sight.</summary>
public class BossTests : GameTest
{
    /// <summary>
    /// Looks the field up on the runtime type with any visibility; a wrong name makes GetField
    /// return null, and SetValue then throws a NullReferenceException.
    /// </summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// Creates a named child with a layer and a local position; for Transform it returns the
    /// object's own transform, since a GameObject can hold only one Transform.
    /// </summary>
    static T Child<T>(GameObject parent, string name, Vector3 localPosition, int layer = 0) where T : Component
    {
        GameObject go = new GameObject(name) { layer = layer };
        // Passing false keeps the local offset as given instead of preserving a world pose, so
        // localPosition below is relative to the parent.
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = localPosition;
        return typeof(T) == typeof(Transform) ? go.transform as T : go.AddComponent<T>();
    }

    /// <summary>A prefab: an object kept under an inactive holder.</summary>
    static T Prefab<T>(string name) where T : Component
    {
        // The holder is inactive, so the child is inactive in the hierarchy and its scripts don't
        // run, while the child's own activeSelf stays true, so copies of it made outside the
        // holder are active.
        GameObject holder = new GameObject(name + " Prefab");
        holder.SetActive(false);
        return Child<T>(holder, name, Vector3.zero);
    }

    /// <summary>A hit box on the torso (layer 13) that passes hits to the NPC.</summary>
    static void HitBox(GameObject npc)
    {
        // The box spans heights 0.6 to 1.8 above the NPC's origin.
        BoxCollider box = Child<BoxCollider>(npc, "Torso", new Vector3(0, 1.2f, 0), 13);
        box.size = new Vector3(0.8f, 1.2f, 0.8f);
        box.gameObject.AddComponent<LocationDamage>();
    }

    /// <summary>
    /// blast travels as the last argument; the berserker test uses it to tell the stunning hit
    /// apart.
    /// </summary>
    static void Hit(AI npc, float damage, bool blast = false) =>
        npc.CharacterDamageComponent.ApplyDamage(damage, Vector3.forward, Vector3.zero, null, true, blast);

    /// <summary>
    /// FindObjectsOfType returns only active objects, so prefabs under their inactive holders are
    /// never found and only live copies are counted.
    /// </summary>
    static GameObject[] Named(string name) => UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name == name).Select(t => t.gameObject).ToArray();

    [Fact]
    public void BerserkersPastTheirThresholdHitHarderAndChargeBetweenTelegraphsAndOnlyTheSmallOneIsStunnedByBlasts()
    {
        LevelScene.Open();
        // The giant's second-phase speed of 20 lets its charge be told apart from the berserker's
        // 70.
        AI berserker = LevelScene.HarmlessEnemy("Berserker", new Vector3(-5, 0, 30), n => n.AddComponent<BerserkerBoss>());
        AI giant = LevelScene.HarmlessEnemy("Giant", new Vector3(5, 0, 30), n => n.AddComponent<BerserkerBossGiant>().secondPhaseSpeed = 20);
        AI[] bosses = { berserker, giant };
        // Half a second lets both bosses start walking before they are hit.
        EngineHost.Run(0.5f);

        // A blast stuns the berserker for 4 s; the giant walks on.
        foreach (AI boss in bosses) Hit(boss, 10, true);
        // One step lets the blast take effect before the positions are sampled.
        EngineHost.Step();
        Vector3[] at = bosses.Select(b => b.transform.position).ToArray();
        // 3.7 s stays inside the 4 s stun, so the berserker hasn't moved while the giant has.
        EngineHost.Run(3.7f);
        Assert.Equal(at[0], berserker.transform.position);
        Assert.NotEqual(at[1], giant.transform.position);
        // Within 0.5 s more, past the 4 s mark, the berserker walks again.
        Assert.True(EngineHost.RunUntil(() => berserker.transform.position != at[0], 0.5f));

        // 36 of 100 hit points is above the threshold of 0.35; 35 is not.
        foreach (AI boss in bosses) Hit(boss, 54);
        // Waiting 1.1 s shows no late switch happens above the threshold.
        EngineHost.Run(1.1f);
        Assert.All(bosses, b => Assert.Equal(0, b.NPCAttackComponent.damage));
        foreach (AI boss in bosses) Hit(boss, 1);
        // After the last point the second phase begins within 1.1 s and sets attack damage to 40
        // for both bosses.
        Assert.True(EngineHost.RunUntil(() => bosses.All(b => b.NPCAttackComponent.damage == 40), 1.1f));
        // The second phase also sets force, shoot delay, shoot range and attack range to the same
        // four values for both.
        Assert.All(bosses, b => Assert.Equal((10000f, 0f, 8f, 200f), (b.NPCAttackComponent.force, b.delayShootTime, b.shootRange, b.attackRange)));
        // A 2.5 s telegraph at run speed 1, a 1.5 s charge at 70 (the giant at its own speed), and again.
        EngineHost.Step();
        // Right after the switch the berserker telegraphs at speed 1.
        Assert.Equal(1, berserker.agent.speed);
        // Its 2.5 s telegraph ends and it charges at 70 within 2.6 s.
        Assert.True(EngineHost.RunUntil(() => berserker.agent.speed == 70, 2.6f));
        // At that same moment the giant charges at its own secondPhaseSpeed.
        Assert.Equal(20, giant.agent.speed);
        // The 1.5 s charge ends within 1.6 s and the telegraph returns, for both at once.
        Assert.True(EngineHost.RunUntil(() => berserker.agent.speed == 1, 1.6f));
        Assert.Equal(1, giant.agent.speed);
    }

    [Fact]
    public void TheLeaderCallsItsGuardsAtEachThresholdResistsWhileTheyStandAndIsImmuneWhileTheLastStand()
    {
        LevelScene.Open();
        LeaderBoss leader = null;
        // Range(2, 3) yields phases 2, 3 and 4, so the guards stand at x = 6, 9 and 12; they start
        // active like any new object.
        GameObject[] guards = Enumerable.Range(2, 3).Select(p => new GameObject("Phase " + p + " Guard") { transform = { position = new Vector3(p * 3, 0, 20) } }).ToArray();
        AI boss = LevelScene.HarmlessEnemy("Leader", new Vector3(0, 0, 20), n =>
        {
            leader = n.AddComponent<LeaderBoss>();
            (leader.phase2Enemies, leader.phase3Enemies, leader.phase4Enemies) = (new[] { guards[0] }, new[] { guards[1] }, new[] { guards[2] });
            (leader.resistantFX, leader.immuneFX, leader.spawnFX) = (new GameObject("Resistant FX"), new GameObject("Immune FX"), new GameObject("Spawn FX"));
        });
        // After two frames all guards are inactive, so the leader hides its guards until their
        // phase.
        EngineHost.Frames(2);
        Assert.DoesNotContain(guards, g => g.activeSelf);

        // 30 damage leaves 70 and calls the phase 2 guard.
        Hit(boss, 30);
        Assert.True(EngineHost.RunUntil(() => guards[0].activeSelf, 1.1f));
        // The spawn effect's copy appears exactly where the guard stands.
        Assert.Equal(guards[0].transform.position, Named("Spawn FX(Clone)").Single().transform.position);
        Assert.True(leader.resistantFX.activeSelf);
        Hit(boss, 8);
        // While its guard stands the hit of 8 costs only 2, taking 70 to 68.
        Assert.Equal(68, boss.CharacterDamageComponent.hitPoints);

        // Its guard killed, it takes full hits; one heavy hit passes phases 3 and 4 and calls both guards.
        UnityEngine.Object.Destroy(guards[0]);
        // Destroy takes effect at the end of the frame, so the aura is checked over a short run.
        Assert.True(EngineHost.RunUntil(() => !leader.resistantFX.activeSelf, 0.3f));
        Hit(boss, 8);
        Hit(boss, 40);
        // 68 − 8 − 40 = 20: the full 8 brings it to 60, and 40 more passes both later thresholds
        // in one hit.
        Assert.Equal(20, boss.CharacterDamageComponent.hitPoints);
        Assert.True(EngineHost.RunUntil(() => guards[2].activeSelf, 1.1f));
        Assert.True(guards[1].activeSelf);
        Assert.True(leader.immuneFX.activeSelf);
        // While the last-stand guard is up a hit of 8 removes only 0.1, from 20 to 19.9.
        Hit(boss, 8);
        Assert.Equal(19.9f, boss.CharacterDamageComponent.hitPoints, 3);

        // The last guard gone, the phase 3 guard still keeps it resistant.
        guards[2].SetActive(false);
        Assert.True(EngineHost.RunUntil(() => !leader.immuneFX.activeSelf, 0.3f));
        // Resistant again, the 8 costs 2, taking 19.9 to 17.9.
        Hit(boss, 8);
        Assert.Equal(17.9f, boss.CharacterDamageComponent.hitPoints, 3);
    }

    [Fact]
    public void SappersLobGrenadesThenFireRocketsThenBothAsTheirHealthFalls()
    {
        LevelScene level = LevelScene.Open();
        // Rockets have no gravity, so their velocity keeps the direction it was launched with.
        Func<string, GameObject> Rocket = name => { Rigidbody rocket = Prefab<Rigidbody>(name); rocket.useGravity = false; return rocket.gameObject; };
        AI sapper = LevelScene.HarmlessEnemy("Sapper", new Vector3(-4, 0, 12), n =>
        {
            SapperBoss boss = n.AddComponent<SapperBoss>();
            boss.grenade = Prefab<Rigidbody>("Grenade").gameObject;
            boss.rocket = Rocket("Rocket");
        });
        AI giant = LevelScene.HarmlessEnemy("Giant Sapper", new Vector3(4, 0, 12), n =>
        {
            SapperBossGiant boss = n.AddComponent<SapperBossGiant>();
            boss.grenade = Prefab<Rigidbody>("Giant Grenade").gameObject;
            boss.rocket = Rocket("Giant Rocket");
            (boss.height, boss.forward) = (2, 1);
        });
        AI[] bosses = { sapper, giant };
        // Counts only live copies, which Named sees because they are active outside the prefab
        // holders.
        Func<string, int> count = name => Named(name + "(Clone)").Length;

        // The first phase lobs three grenades per boss within 1.5 s.
        Assert.True(EngineHost.RunUntil(() => count("Grenade") == 3 && count("Giant Grenade") == 3, 1.5f));
        // 40 damage moves both bosses into the rocket phase.
        foreach (AI boss in bosses) Hit(boss, 40);
        // Phase 2: rockets only, from 3 ahead and 3 up (the giant's from its own offsets), aimed at the player.
        Assert.True(EngineHost.RunUntil(() => count("Rocket") == 1, 3));
        Transform[] rockets = { Named("Rocket(Clone)")[0].transform, Named("Giant Rocket(Clone)")[0].transform };
        // The giant's rocket starts forward × 1 ahead and 2 up, from its own forward and height
        // values.
        Vector3[] from = { sapper.transform.position + sapper.transform.forward * 3 + Vector3.up * 3, giant.transform.position + giant.transform.forward + Vector3.up * 2 };
        for (int i = 0; i < 2; i++)
        {
            // Checked as soon as the first rocket appears, so it still stands at its launch point.
            Assert.True(Vector3.Distance(from[i], rockets[i].position) < 0.01f);
            // The launch velocity points at the player to within a tenth of a degree.
            Assert.True(Vector3.Angle(level.player.transform.position - from[i], rockets[i].GetComponent<Rigidbody>().velocity) < 0.1f);
        }
        Assert.True(EngineHost.RunUntil(() => count("Rocket") == 3 && count("Giant Rocket") == 3, 1.5f));
        // The earlier grenades remain and none are added while only rockets fire.
        Assert.Equal(3, count("Grenade"));

        // Phase 3: each rocket comes with three grenades.
        foreach (AI boss in bosses) Hit(boss, 30);
        // Three more grenades each, raising 3 to 6, arrive alongside one more rocket, raising 3 to
        // 4.
        Assert.True(EngineHost.RunUntil(() => count("Grenade") == 6 && count("Giant Grenade") == 6, 5));
        Assert.Equal(4, count("Rocket"));
        Assert.Equal(4, count("Giant Rocket"));
    }

    [Fact]
    public void TheNightTrollBuffsAlliesInItsAuraSlamsThePlayerNearbyAndThrowsRocksFromAfar()
    {
        LevelScene level = LevelScene.Open();
        AI troll = LevelScene.HarmlessEnemy("Night Troll", new Vector3(0, 0, 6), n =>
        {
            Animation anim = n.GetComponent<Animation>();
            // The clips carry lengths, since the troll's slam, roar and throw take their timing
            // from them.
            foreach (var (clip, length) in new[] { ("groundslam", 3f), ("roar", 3f), ("throw", 2.5f) })
                anim.AddClip(new AnimationClip { name = clip, length = length }, clip);
            NightTrollBoss boss = n.AddComponent<NightTrollBoss>();
            boss.slamParticle = new GameObject("Slam Dust");
            boss.slamForce = 10;
            boss.rockPrefab = Prefab<Rigidbody>("Rock").gameObject;
            boss.rockInitialPosition = Child<Transform>(n, "Hand", new Vector3(0, 3, 0));
            // The aura is a 4-unit trigger on layer 2 around the troll.
            SphereCollider aura = Child<SphereCollider>(n, "Aura", Vector3.zero, 2);
            (aura.isTrigger, aura.radius) = (true, 4);
            // The kinematic body lets the trigger register the allies' colliders.
            aura.gameObject.AddComponent<Rigidbody>().isKinematic = true;
            aura.gameObject.AddComponent<NightTrollBuff>().AIComponent = n.GetComponent<AI>();
            Child<Rigidbody>(n, "Hips", Vector3.up).isKinematic = true;
        });
        // Allies in the aura, one hit through its hit box, and one outside it.
        AI[] allies = { LevelScene.HarmlessEnemy("Ally", new Vector3(2.5f, 0, 7), HitBox), LevelScene.HarmlessEnemy("Brute", new Vector3(-2.5f, 0, 7), n => n.layer = 13), LevelScene.HarmlessEnemy("Stray", new Vector3(-20, 0, 30)) };
        // Nobody walks, so allies stay inside or outside the aura as placed.
        foreach (AI npc in allies.Append(troll)) npc.baseRunSpeed = 0;
        EngineHost.Run(0.5f);
        // Ally and Brute stand about 2.7 from the troll, inside the aura's 4; Ally counts through
        // its layer-13 hit box, Brute through its own layer; Stray is far out.
        Assert.Equal(new[] { true, true, true, false }, allies.Prepend(troll).Select(a => a.buffed));

        // After its cooldown and a second's look, the slam lands 4 ahead of it and throws the player up.
        Assert.True(EngineHost.RunUntil(() => level.player.hitPoints < 100, 7));
        // The slam costs the player 25 of 100.
        Assert.Equal(75, level.player.hitPoints);
        Assert.True(level.player.GetComponent<Rigidbody>().velocity.y > 0);
        Assert.True(troll.AnimationComponent.IsPlaying("groundslam"));
        GameObject dust = Named("Slam Dust(Clone)").Single();
        Assert.True(dust.activeSelf);
        // The troll stands at z = 6 facing the player, so 4 ahead puts the dust at z = 2.
        Assert.True(Vector3.Distance(new Vector3(0, 0, 2), dust.transform.position) < 0.01f);

        // From afar, after its roar and cooldown, it throws a rock from 5 before its hand, up in an arc at the player.
        troll.transform.position = new Vector3(0, 0, 25);
        Assert.True(EngineHost.RunUntil(() => Named("Rock(Clone)").Length == 1, 11));
        Rigidbody rock = Named("Rock(Clone)")[0].GetComponent<Rigidbody>();
        // The hand is 3 up, and the rock starts 5 ahead of it toward the player, at z = 20.
        Vector3 to = level.player.transform.position - new Vector3(0, 3, 20);
        Assert.True(Vector3.Distance(new Vector3(0, 3, 20), rock.position) < 0.01f);
        // The velocity is the straight line to the player plus 0.3 of its length upward; for a
        // line of (0, −3, −20), length about 20.2, that adds about 6.1 up.
        Assert.True(Vector3.Distance(to + Vector3.up * 0.3f * to.magnitude, rock.velocity) < 0.01f);

        // Killed, it falls as a ragdoll beside the player and slams no more.
        troll.transform.position = new Vector3(0, 0, 6);
        Hit(troll, 1000);
        float hp = level.player.hitPoints;
        // Sixteen seconds outlast its cooldowns, so a live troll would have slammed again.
        EngineHost.Run(16);
        Assert.False(troll.enabled);
        Assert.Equal(hp, level.player.hitPoints);
    }

    [Fact]
    public void AWoundedTurtleHidesInItsShellAndHoldsStillForTenSecondsOnce()
    {
        LevelScene level = LevelScene.Open();
        AI turtle = LevelScene.HarmlessEnemy("Turtle", new Vector3(0, 0, 10), n =>
        {
            n.GetComponent<Animation>().AddClip(new AnimationClip { name = "shellHide" }, "shellHide");
            turtleenemy shell = n.AddComponent<turtleenemy>();
            shell.AIComponent = n.GetComponent<AI>();
            shell.charDmg = n.GetComponent<CharacterDamage>();
            // With 15 hit points, the 6 damage below leaves 9.
            shell.charDmg.hitPoints = 15;
            // One point per bite keeps the player alive through the checks.
            n.GetComponent<NPCAttack>().damage = 1;
        });
        // The turtle attacks within 3 s, showing it is active before it is hurt.
        Assert.True(EngineHost.RunUntil(() => level.player.hitPoints < 100, 3));
        Hit(turtle, 6);
        EngineHost.Step();
        Assert.True(turtle.AnimationComponent.IsPlaying("shellHide"));
        float hp = level.player.hitPoints;
        // 9.8 s stays inside the ten-second hide, and the player takes no damage meanwhile.
        EngineHost.Run(9.8f);
        Assert.Equal(hp, level.player.hitPoints);
        // After the hide it bites again within 3 s.
        Assert.True(EngineHost.RunUntil(() => level.player.hitPoints < hp, 3));
    }

    [Fact]
    public void TheDragonSpitsItsElementsMissileThatBurstsOnThePlayerAndBurnsThePlayerToDeathUpClose()
    {
        LevelScene level = LevelScene.Open();
        // The audio handler carries the "AudioHandler" tag, and the mixer has an "Sfx" group.
        level.dataComps.audioHandler_ref = new GameObject("AudioHandler") { tag = "AudioHandler" }.AddComponent<AudioHandler>();
        level.dataComps.audioHandler_ref.mixer = new AudioMixer("Mixer", new[] { "Sfx" }, new[] { "Default" });
        ElementalMissile missile = Prefab<ElementalMissile>("Missile");
        string[] elements = { "Fire", "Water", "Lighting", "Ice" };
        // One visual per element, in the order of the elements array, so the assert below reads
        // them by index.
        missile.elementVisuals = elements.Select(e => Child<Transform>(missile.gameObject, e, Vector3.zero).gameObject).ToArray();
        // The burst originals stay in the scene under their own names; only copies end in
        // "(Clone)".
        missile.impactEffects = elements.Select(e => new GameObject(e + " Burst")).ToArray();
        SphereCollider impact = Child<SphereCollider>(missile.gameObject, "Impact", Vector3.zero);
        impact.radius = 0.3f;
        // missile_ref is private, so it is set by reflection.
        Set(impact.gameObject.AddComponent<ElementalMissileImpact>(), "missile_ref", missile);
        DragonEnemy dragon = null;
        EngineHost.BuildScene(() =>
        {
            GameObject d = new GameObject("Dragon");
            d.transform.position = new Vector3(0, 0, 12);
            // The dragon stands 12 ahead and faces the origin.
            d.transform.LookAt(Vector3.zero);
            d.AddComponent<NavMeshAgent>();
            d.AddComponent<AudioSource>();
            dragon = d.AddComponent<DragonEnemy>();
            dragon.detectionRange = 20;
            dragon.flamesRange = 36;
            dragon.atkSpeed = new[] { 0.5f, 1f };
            dragon.missile = missile.gameObject;
            (dragon.flamesDamage, dragon.flamesDamageRate) = (10, 0.5f);
            Set(dragon, "element", DragonEnemy.Element.Water);
            // With random on, the set water is overridden when the dragon starts.
            Set(dragon, "isRandomElement", true);
            Set(dragon, "anim", d.AddComponent<Animator>());
            Set(dragon, "animTrigger", new[] { "spit", "breath", "breathEnd", "idle", "hurt", "death" });
            Set(dragon, "spitPoint", Child<Transform>(d, "Mouth", new Vector3(0, 2, 1)));
            Transform flames = Child<Transform>(d, "Flames", Vector3.up);
            Set(dragon, "flamesParent", flames);
            Set(dragon, "flames_T", Child<Transform>(d, "Jet", new Vector3(0, 2, 1)));
            Set(dragon, "flames_p", flames.gameObject.AddComponent<ParticleSystem>());
            // Three path points at x = −4, 4 and 0 under the flames.
            Set(dragon, "flamePath", new[] { -4f, 4f, 0f }.Select(x => Child<Transform>(flames.gameObject, "Path", new Vector3(x, 0, 0))).ToArray());
            // The fire is a 1.5-unit trigger on layer 2, which DragonFlames uses to reach the
            // player.
            SphereCollider fire = Child<SphereCollider>(flames.gameObject, "Fire", Vector3.zero, 2);
            (fire.isTrigger, fire.radius) = (true, 1.5f);
            Set(dragon, "flamesCol", fire);
            Set(dragon, "flamesAtkTimer", 2f);
            Set(dragon, "flamesTurningSpeed", 8f);
            Set(fire.gameObject.AddComponent<DragonFlames>(), "dragon_ref", dragon);
        });

        // Set to random, it rolls ice (on the tests' seed) over its set water at start; out of its
        // flames' reach, it spits a missile of that element, which bursts on the player.
        Assert.True(EngineHost.RunUntil(() => Named("Missile(Clone)").Length == 1, 4));
        GameObject spat = Named("Missile(Clone)")[0];
        // Only the ice visual is active on the spat missile.
        Assert.Equal(new[] { false, false, false, true }, elements.Select(e => spat.transform.Find(e).gameObject.activeSelf));
        // A destroyed Unity object compares as false, so !spat turns true once the missile bursts.
        Assert.True(EngineHost.RunUntil(() => !spat, 2));
        // The burst cost 10 of 100.
        Assert.Equal(90, level.player.hitPoints);
        Assert.Single(Named("Ice Burst(Clone)"));
        Assert.Empty(Named("Water Burst(Clone)"));

        // Close by, it breathes fire over the player, whose death is by fire.
        level.player.transform.position = new Vector3(3, 1, 9);
        Assert.True(EngineHost.RunUntil(() => dragon.flamesActive, 4));
        // HitPoints sets the value so the next few flame ticks are lethal.
        level.player.HitPoints = 10;
        Assert.True(EngineHost.RunUntil(() => level.player.hitPoints <= 0, 2));
        Assert.Equal("Fire", level.dataManager.killedBy);
    }

    [Fact]
    public void AFlameThrowersFlameBlazesWhileItFiresAndIdlesSmallOtherwise()
    {
        LevelScene level = LevelScene.Open();
        // The flame thrower is placed on the pistol's weapon object.
        GameObject gun = level.weapons.weaponOrder[LevelScene.Pistol];
        ParticleSystem flame = Child<ParticleSystem>(gun, "Flame", Vector3.zero);
        gun.AddComponent<FlameThrower>().flame = flame;
        level.weapons.StartWeaponSelect(LevelScene.Pistol);
        // Weapon selection takes time, so the gun becomes active only after a wait.
        Assert.True(EngineHost.RunUntil(() => gun.activeSelf, 5));
        // Reads the four legacy ParticleSystem settings the flame thrower changes.
        Func<float[]> look = () => new[] { flame.emissionRate, flame.startSpeed, flame.startLifetime, flame.startSize };
        EngineHost.Step();
        // Idle: rate 70, speed 0, lifetime 0.4, size 0.7.
        Assert.Equal(new[] { 70, 0, 0.4f, 0.7f }, look());
        EngineHost.Press("Fire");
        EngineHost.Frames(2);
        // Firing: rate 300, speed −100, lifetime 0.8, size 2.
        Assert.Equal(new[] { 300, -100, 0.8f, 2 }, look());
        EngineHost.Release("Fire");
        EngineHost.Frames(2);
        // Releasing Fire restores the idle values within two frames.
        Assert.Equal(new[] { 70, 0, 0.4f, 0.7f }, look());
    }

    [Fact]
    public void SpreadingFireSetsTheEnemiesItReachesBurningForTheTimeItHasLeftThenDiesDown()
    {
        LevelScene.Open();
        // Raider is reached through its layer-13 hit box, Brute through its own layer 13, and Far
        // stands 10 away, out of the fire's 2-unit reach.
        AI[] npcs = { LevelScene.HarmlessEnemy("Raider", new Vector3(-1, 0, 10), HitBox), LevelScene.HarmlessEnemy("Brute", new Vector3(1, 0, 10), n => n.layer = 13), LevelScene.HarmlessEnemy("Far", new Vector3(10, 0, 10)) };
        foreach (AI npc in npcs) npc.baseRunSpeed = 0;
        EngineHost.Frames(2);
        // A 2-unit trigger on layer 2 at the two NPCs' midpoint.
        SphereCollider patch = new GameObject("Fire") { layer = 2, transform = { position = new Vector3(0, 0, 10) } }.AddComponent<SphereCollider>();
        (patch.isTrigger, patch.radius) = (true, 2);
        // The kinematic body lets the trigger register the NPCs.
        patch.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        ParticleSystem flames = patch.gameObject.AddComponent<ParticleSystem>();
        FireSpread fire = patch.gameObject.AddComponent<FireSpread>();
        fire.remainingTime = 2;
        EngineHost.Step();
        // After one step both reached NPCs burn for 1.9, the fire's time left; Far doesn't burn.
        Assert.Equal(new[] { 1.9f, 1.9f, 0 }, npcs.Select(n => (float)Math.Round(n.isBurning, 3)));

        // It thins as its time runs out, and goes out; the burns run their time.
        EngineHost.Run(1);
        // Emission follows 1 + 3 × (time left + 0.1); with 1 s left that is 7.6.
        Assert.Equal(1 + 3 * (fire.remainingTime + 0.1f), flames.emissionRate, 3);
        Assert.True(EngineHost.RunUntil(() => !patch, 2));
        Assert.True(EngineHost.RunUntil(() => npcs.All(n => n.isBurning <= 0), 2));
        // Each reached NPC lost 10 of 100 to burning; Far kept all its hit points.
        Assert.Equal(new[] { 90f, 90f, 100f }, npcs.Select(n => n.CharacterDamageComponent.hitPoints));
    }

    [Fact]
    public void AnEnemysLaserSightPointsAtThePlayerAndGoesOffWhileItShoots()
    {
        LevelScene level = LevelScene.Open();
        LineRenderer laser = null;
        AI sniper = LevelScene.HarmlessEnemy("Sniper", new Vector3(0, 0, 12), n =>
        {
            laser = n.AddComponent<LineRenderer>();
            LaserSight sight = n.AddComponent<LaserSight>();
            // The gun sits 1.5 up and 0.5 ahead of the sniper.
            sight.gun = Child<Transform>(n, "Gun", new Vector3(0, 1.5f, 0.5f));
            sight.laserMask = Physics.DefaultRaycastLayers;
        });
        Assert.True(EngineHost.RunUntil(() => laser.enabled, 1));
        // The sniper at z = 12 faces the player, so the gun's world position is z = 11.5.
        Assert.True(Vector3.Distance(new Vector3(0, 1.5f, 11.5f), laser.GetPosition(0)) < 1e-4f);
        // The laser ends at the player, within 0.1.
        Assert.True(Vector3.Distance(new Vector3(0, 1, 0.5f), laser.GetPosition(1)) < 0.1f);
        Assert.True(EngineHost.RunUntil(() => sniper.NPCAttackComponent.shooting, 3));
        // The laser is switched off while the sniper shoots.
        Assert.False(laser.enabled);
        Assert.True(EngineHost.RunUntil(() => !sniper.NPCAttackComponent.shooting, 1));
        EngineHost.Step();
        // A step after shooting ends, the laser is back on.
        Assert.True(laser.enabled);

        // Dead, it aims no more.
        Hit(sniper, 1000);
        EngineHost.Step();
        // One step after death the laser is off.
        Assert.False(laser.enabled);
    }
}
