/*
 * Plays the final boss fight end to end through the engine host by pressing inputs and advancing
 * game time. The Arena builds the throne room on top of the opened level, and it sets the
 * FinalBossManager's and other components' fields by reflection through Set. The first fact then
 * runs the intro, the crystals and totems, three boss stages with their retreats and hazards, the
 * ending and the main menu. The second fact checks one heavy blow and overlapping hazard waves.
 * Waits go through RunUntil with a timeout in seconds, so a stalled phase fails its assertion and
 * doesn't hang.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test gets a fresh world and data folder from GameTest, but two Arenas built in one test
/// share that test's save data, which the first fact relies on.
/// </summary>
public class FinalBossTests : GameTest
{
    /// <summary>
    /// The throne room as its scene holds it, beside the island's core: the Final Boss Manager with
    /// two crystals and a totem group lined up in front of the player, the hint banner, the throne,
    /// the boss prefab (kept under an inactive holder, as an asset), four hazards, four cardinal
    /// points, a camping zone around the player, and the moon camera of the ending.
    /// </summary>
    class Arena
    {
        public LevelScene level;
        public FinalBossManager manager;
        public GameObject introCamera, skipUI, banner, staticBoss, throne, throneRuins, moonCamera, portal, pool, hotbars;
        public Text counter;
        /// <summary>
        /// zoneHazards belong to the camping zone's activator, kept apart from the room's four
        /// hazards, which the manager switches in waves.
        /// </summary>
        public GameObject[] crystals, hazards, cardinals, zoneHazards;
        public ElementalTotemAI totems;
        /// <summary>
        /// Filled by Build: spawns[i] is where stage i + 1's boss appears.
        /// </summary>
        public Transform[] spawns = new Transform[3];

        public Arena()
        {
            level = LevelScene.Open();
            // The first fact waits for EndGame to become the active scene, and the next line
            // registers it with a builder that only makes a Credits object.
            level.dataManager.levelName = new[] { LevelScene.Name, "EndGame" };
            EngineHost.RegisterScene("EndGame", () => new GameObject("Credits"));
            EngineHost.BuildScene(Build);
        }

        void Build()
        {
            DatabaseComponents data = level.dataComps;
            // The manager's shakingTime is set to 1 s further down.
            Camera.main.gameObject.AddComponent<CameraShake>();
            data.fallFader_ref = new GameObject("FallFader").AddComponent<Animator>();
            data.visibleBody_ref = new GameObject("VisibleBody");
            pool = new GameObject("Object Pooling Manager");
            data.objPoolingManager_ref = pool.AddComponent<AzuObjectPool>();
            // The hotbars sit in their own group of the gameplay canvas, which the cut scenes hide.
            hotbars = new GameObject("Hotbars");
            Transform group = Child("Hotbar Group", hotbars.transform).transform;
            // The fact checks hotbars.activeSelf, so both panels must sit under this group to be
            // hidden and shown with it.
            GameObject.Find("Panel - HotbarWeapons").transform.SetParent(group);
            GameObject.Find("Panel - HotbarItems").transform.SetParent(group);

            Transform assets = Child("Assets", null).transform;
            // The holder is inactive, so the boss, remains and particles under it act only as
            // templates. Boss() uses FindObjectsOfType, which skips inactive objects, so this
            // 40-point template is never taken for a live boss.
            assets.gameObject.SetActive(false);
            GameObject remains = Child("Boss Remains", assets);
            GameObject boss = Child("Final Boss", assets);
            boss.AddComponent<CapsuleCollider>().center = Vector3.up;
            boss.AddComponent<NavMeshAgent>();
            Animation anim = boss.AddComponent<Animation>();
            foreach (string clip in new[] { "idle", "run", "shoot" })
                anim.AddClip(new AnimationClip { name = clip, wrapMode = WrapMode.Loop }, clip);
            CharacterDamage bossDamage = boss.AddComponent<CharacterDamage>();
            bossDamage.isBosstype = true;
            // 40 points split into quarters at 30, 20 and 10, the values the retreat loop strikes
            // down to.
            bossDamage.hitPoints = 40;
            bossDamage.deadReplacement = remains;
            boss.AddComponent<NPCAttack>().damage = 1;
            boss.AddComponent<AI>();

            crystals = new GameObject[2];
            // Crystals at z 3 and 5 and the totem at z 7 stand in one row, so a player facing them
            // with Fire held breaks crystal 0, then crystal 1, then the totem, in the order the
            // fact expects.
            for (int i = 0; i < 2; i++)
            {
                crystals[i] = Child("Crystal " + i, null);
                crystals[i].transform.position = new Vector3(0, 1.7f, 3 + 2 * i);
                crystals[i].AddComponent<BoxCollider>();
                crystals[i].AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
                crystals[i].AddComponent<BreakablePart>().health = 20;
            }
            totems = Child("Fire Totems", null).AddComponent<ElementalTotemAI>();
            totems.transform.position = new Vector3(0, 0, 7);
            // Set takes a boxed value, so each literal's type must match its field: ints here,
            // floats for the timers and the totem's hp.
            Set(totems, "xpToGrant", 5);
            Set(totems, "timebetweenScouts", 1f);
            Set(totems, "timebetweenCommands", 3f);
            GameObject totem = Child("Totem", totems.transform);
            totem.transform.position = new Vector3(0, 1.7f, 7);
            totem.AddComponent<BoxCollider>();
            Child("Element", totem.transform);
            Set(totem.AddComponent<Totem_AI>(), "hp", 20f);

            banner = Child("Hint Banner", null);
            counter = Child("Crystals Left", banner.transform).AddComponent<Text>();
            // The counter's denominator is 3, the two crystals plus the one totem group.
            banner.SetActive(false);
            introCamera = Inactive("Intro Camera");
            skipUI = Child("Skip Intro", null);
            staticBoss = Child("Static Boss", null);
            throne = Child("Throne", null);
            throneRuins = Inactive("Destroyable Throne");
            moonCamera = Inactive("Full Moon Camera");
            portal = Inactive("Way Home");
            // All four start inactive. The manager lights them in waves: the fact expects two
            // after the first retreat and all four after the second.
            hazards = Enumerable.Range(0, 4).Select(i => Inactive("Hazard " + i)).ToArray();
            cardinals = Enumerable.Range(0, 4).Select(i => Inactive("Cardinal " + i)).ToArray();
            Vector3[] directions = { Vector3.forward, Vector3.right, Vector3.back, Vector3.left };
            // Points 12 units out: (0,0,12), (12,0,0), (0,0,-12) and (-12,0,0). The fact tells
            // which point the boss went to by exact position.
            for (int i = 0; i < 4; i++) cardinals[i].transform.position = directions[i] * 12;
            for (int i = 0; i < 3; i++)
            {
                spawns[i] = Child("Boss Spawn " + (i + 1), null).transform;
                // Spawns at (0,0,12), (4,0,12) and (8,0,12).
                spawns[i].position = new Vector3(4 * i, 0, 12);
            }

            GameObject go = Child("Final Boss Manager", null);
            go.AddComponent<AudioSource>();
            manager = go.AddComponent<FinalBossManager>();
            Set(manager, "IntroCamera", introCamera);
            Set(manager, "skippableIntroUI", skipUI);
            Set(manager, "destroyables", crystals);
            Set(manager, "totemsToBeat", new[] { totems });
            Set(manager, "staticThroneObjsToDisable", new[] { throne });
            Set(manager, "destroyableThrone", throneRuins);
            Set(manager, "staticBossToDisappear", staticBoss);
            Set(manager, "firstBossDisappear_p", Inactive("Boss Disappears"));
            Set(manager, "shakingTime", 1f);
            Set(manager, "bossDisappearTime", 1f);
            Set(manager, "throneCrackTime", 1f);
            Set(manager, "bannerTimer", 2f);
            Set(manager, "triggersBannerAnim", banner.AddComponent<Animator>());
            Set(manager, "bannerDisappearTrigger", "Disappear");
            Set(manager, "crystalsLeft", counter);
            Set(manager, "waitForBossSpawn", 1f);
            Set(manager, "disperseParticles", Child("Disperse", assets));
            Set(manager, "hazards", hazards.ToList());
            Set(manager, "hazardsActivationRate", 0.5f);
            Set(manager, "hazardsAmmountToActivate", new IntRange(2, 3));
            Set(manager, "cardinalPoints", cardinals);
            string[] stage = { "One", "Two", "Three" };
            // Field names are built per stage, e.g. i = 0 gives hasStageOne,
            // finalBossAppearStage1_p, finalBossSpawnPositionStage1 and
            // finalBossSpawnPrefabStage1. All three stages share one boss template.
            for (int i = 0; i < 3; i++)
            {
                Set(manager, "hasStage" + stage[i], true);
                Set(manager, "finalBossAppearStage" + (i + 1) + "_p", Inactive("Boss Appears " + (i + 1)));
                Set(manager, "finalBossSpawnPositionStage" + (i + 1), spawns[i]);
                Set(manager, "finalBossSpawnPrefabStage" + (i + 1), boss);
            }
            Set(manager, "finalfullMoonCamera", moonCamera);
            Set(manager, "completedObj", new[] { portal });
            Set(manager, "camStartingPoint", Child("Moon Camera Start", null).transform);
            Set(manager, "camTarget", Child("Full Moon", null).transform);
            Set(manager, "fullMoonAnimSpeed", 10f);

            // Camping in the middle of the room during a boss stage sets off the zone's hazards.
            GameObject zone = Child("Camping Zone", null);
            zone.transform.position = new Vector3(0, 1, 0);
            BoxCollider zoneCol = zone.AddComponent<BoxCollider>();
            zoneCol.isTrigger = true;
            // Centred at (0,1,0), the box spans -2 to 2 on x and z, so a player at (0,1,0) is
            // inside and one at (0,1,-5) is out.
            zoneCol.size = new Vector3(4, 2, 4);
            zoneHazards = new[] { Inactive("Fire Rain") };
            HazardsFinalBossActivator activator = zone.AddComponent<HazardsFinalBossActivator>();
            // The player must stay in the zone for timerForPlayer seconds before the zone's
            // hazards turn on.
            Set(activator, "timerForPlayer", 3f);
            Set(activator, "hazards", zoneHazards);
        }

        /// <summary>The live boss, if one is out.</summary>
        public CharacterDamage Boss() =>
            Object.FindObjectsOfType<CharacterDamage>().FirstOrDefault(b => b.hitPoints > 0);

        /// <summary>The player turns to the live boss and swings until its health falls to the given value.</summary>
        public void StrikeBossDownTo(float hitPoints)
        {
            CharacterDamage boss = Boss();
            Vector3 at = boss.transform.position;
            // The target's y is replaced by the player's own, so the player turns only about the
            // vertical axis.
            level.player.transform.LookAt(new Vector3(at.x, level.player.transform.position.y, at.z));
            EngineHost.Press("Fire");
            // Fire is held for up to 5 s; if the health isn't reached the assertion fails before
            // Fire is released.
            Assert.True(EngineHost.RunUntil(() => boss.hitPoints <= hitPoints, 5));
            EngineHost.Release("Fire");
        }

        static GameObject Child(string name, Transform parent)
        {
            GameObject go = new GameObject(name);
            // A null parent leaves the object at the scene root.
            go.transform.SetParent(parent);
            return go;
        }

        static GameObject Inactive(string name)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            return go;
        }
    }

    /// <summary>
    /// GetField searches only the runtime type's own instance fields plus inherited public ones, so
    /// a private field of a base class isn't found. A wrong name yields null and SetValue then
    /// throws, and a value of the wrong type throws as well.
    /// </summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);

    [Fact]
    public void TheFinalBossFightRunsFromTheIntroPastCrystalsTotemsAndThreeBossStagesToTheEnding()
    {
        // The end of the fact checks that this run is saved as completed in new game plus.
        SaveSystem.SetNewGamePlusStarted(); // a new game plus run
        // First visit: the intro hides the player and HUD and can't be skipped yet.
        Arena arena = new Arena();
        LevelScene level = arena.level;
        EngineHost.Run(2);
        Assert.True(arena.introCamera.activeSelf);
        Assert.False(level.player.gameObject.activeSelf);
        Assert.False(level.hud.gameObject.activeSelf);
        Assert.False(arena.hotbars.activeSelf);
        // On the first visit this press doesn't skip: the intro camera is still on 28 s later.
        EngineHost.Press("Use");
        EngineHost.Step();
        EngineHost.Release("Use");
        EngineHost.Run(28);
        Assert.True(arena.introCamera.activeSelf);
        // By about 30 s the fader's FallFade flag is set, and one second on the intro has ended.
        Assert.True(level.dataComps.fallFader_ref.GetBool("FallFade"));
        EngineHost.Run(1);
        Assert.False(arena.introCamera.activeSelf);
        Assert.False(arena.skipUI.activeSelf);
        Assert.True(level.player.gameObject.activeSelf && level.hud.gameObject.activeSelf && arena.hotbars.activeSelf);
        // The intro's flag is saved only some seconds after the intro ends, within the next 10 s.
        Assert.False(SaveSystem.GetFinalBossIntro());
        EngineHost.Run(10);
        Assert.True(SaveSystem.GetFinalBossIntro());

        // Back in the throne room, the intro is skipped at once and stays skipped.
        arena = new Arena();
        level = arena.level;
        EngineHost.Press("Use");
        EngineHost.Step();
        EngineHost.Release("Use");
        EngineHost.Run(3);
        Assert.False(arena.introCamera.activeSelf);
        Assert.False(arena.skipUI.activeSelf);
        Assert.True(level.player.gameObject.activeSelf && level.hud.gameObject.activeSelf && arena.hotbars.activeSelf);

        // The banner counts the crystals and the totem group as the player breaks them with the sword.
        Assert.True(EngineHost.RunUntil(() => arena.banner.activeSelf, 3));
        // The extra frame lets the manager write the counter text after the banner turns on.
        EngineHost.Step();
        Assert.Equal("0/3", arena.counter.text);
        int xp = level.leveling.Xp;
        level.weapons.StartWeaponSelect(LevelScene.BrokenSword);
        // Half a second for the sword to be drawn before Fire is pressed.
        EngineHost.Run(0.5f);
        EngineHost.Press("Fire");
        // A destroyed Unity object converts to false, so !crystals[0] turns true once the crystal
        // is destroyed.
        Assert.True(EngineHost.RunUntil(() => !arena.crystals[0], 5));
        EngineHost.Step();
        Assert.Equal("1/3", arena.counter.text);
        Assert.True(EngineHost.RunUntil(() => !arena.crystals[1], 5));
        EngineHost.Step();
        Assert.Equal("2/3", arena.counter.text);
        Assert.True(EngineHost.RunUntil(() => arena.totems.totemManager_state == TotemManagerState.Destroy, 5));
        EngineHost.Release("Fire");
        EngineHost.Run(2);
        Assert.Equal("3/3", arena.counter.text);
        Assert.False(arena.totems.gameObject.activeSelf);
        Assert.Equal(TotemManagerState.Destroy, arena.totems.totemManager_state);
        Assert.Equal(xp + 5, level.leveling.Xp);
        // Breaking every objective leaves the state at Start; the move to DestroyThrone comes
        // later.
        Assert.Equal(FinalBossState.Start, arena.manager.finalBossState);

        // The throne breaks, the save moves to stage 1, and the boss comes out.
        Assert.True(EngineHost.RunUntil(() => arena.manager.finalBossState == FinalBossState.DestroyThrone, 4));
        // Two frames for the banner to hide and stage 1 to be saved.
        EngineHost.Frames(2);
        Assert.False(arena.banner.activeSelf);
        Assert.Equal(1, SaveSystem.GetFinalBossStage());
        Assert.True(EngineHost.RunUntil(() => arena.throneRuins.activeSelf, 5));
        Assert.False(arena.throne.activeSelf);
        Assert.False(arena.staticBoss.activeSelf);
        Assert.False(arena.zoneHazards[0].activeSelf);
        Assert.True(EngineHost.RunUntil(() => arena.Boss(), 10));
        Assert.Equal(FinalBossState.Stage1, arena.manager.finalBossState);
        // The first boss appears at spawns[0], (0,0,12).
        Assert.Equal(arena.spawns[0].position, arena.Boss().transform.position);

        // Camping in the middle sets off the zone's hazards; stepping out puts them out.
        EngineHost.Run(2);
        Assert.True(arena.zoneHazards[0].activeSelf);
        level.player.transform.position = new Vector3(0, 1, -5);
        EngineHost.Run(0.2f);
        Assert.False(arena.zoneHazards[0].activeSelf);
        level.player.transform.position = new Vector3(0, 1, 0);

        // Each quarter of health lost sends the boss to a cardinal point with the health it had
        // left, and turns on two more of the room's four hazards.
        for (int quarter = 3; quarter >= 1; quarter--)
        {
            CharacterDamage boss = arena.Boss();
            arena.StrikeBossDownTo(quarter * 10);
            EngineHost.Run(1.5f);
            Assert.False(boss.gameObject.activeSelf);
            // The first retreat lights two hazards, and later retreats bring the count to all
            // four.
            Assert.Equal(quarter == 3 ? 2 : 4, arena.hazards.Count(h => h.activeSelf));
            Assert.True(EngineHost.RunUntil(() => arena.Boss(), 6));
            // Single also asserts that exactly one cardinal point shares the boss's position.
            GameObject point = arena.cardinals.Single(c => c.transform.position == arena.Boss().transform.position);
            Assert.True(point.activeSelf);
            Assert.Equal(quarter * 10, arena.Boss().hitPoints);
        }

        // The last blow of each stage brings the next stage's boss, and the third one's the end.
        for (int stage = 2; stage <= 4; stage++)
        {
            arena.StrikeBossDownTo(0);
            EngineHost.Run(4);
            Assert.Null(arena.Boss());
            if (stage == 4)
                break;
            Assert.True(EngineHost.RunUntil(() => arena.Boss(), 10));
            // The cast relies on FinalBossState's numeric values lining up with stage + 1.
            Assert.Equal((FinalBossState)(stage + 1), arena.manager.finalBossState);
            Assert.Equal(arena.spawns[stage - 1].position, arena.Boss().transform.position);
            Assert.Equal(40, arena.Boss().hitPoints);
        }

        Assert.True(EngineHost.RunUntil(() => arena.manager.finalBossState == FinalBossState.Defeated, 5));
        // The player is still inside the camping zone, so its hazard is on when the fight ends.
        Assert.True(arena.zoneHazards[0].activeSelf);
        level.player.transform.position = new Vector3(0, 1, -5); // steps out of the camping zone
        EngineHost.Step();
        Assert.True(arena.portal.activeSelf);
        // The ending hides the player, HUD, hotbars, visible body and pooling manager.
        Assert.False(level.player.gameObject.activeSelf || level.hud.gameObject.activeSelf || arena.hotbars.activeSelf);
        Assert.False(level.dataComps.visibleBody_ref.activeSelf || arena.pool.activeSelf);
        Assert.True(EngineHost.RunUntil(() => arena.moonCamera.activeSelf, 15.5f));
        Assert.False(arena.zoneHazards[0].activeSelf);
        Assert.Equal(FinalBossState.Defeated, arena.manager.finalBossState);
        Assert.True(EngineHost.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "EndGame", 15));
        Assert.True(SaveSystem.GetGameCompleted() && SaveSystem.GetNewGamePlusCompleted());

        // Back on the main menu, Continue starts new game plus again.
        MainMenuScene.Register();
        EngineHost.LoadScene(MainMenuScene.Menu);
        EngineHost.Frames(2);
        GameObject.Find("ContinueButton").GetComponent<Button>().onClick.Invoke();
        Assert.True(EngineHost.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == MainMenuScene.CompletedFirstLevel, 20));
    }

    [Fact]
    public void ABlowPastTwoQuartersSendsTheStageOneBossAwayOnceAndHazardWavesComeOneByOne()
    {
        // The saved stage makes the arena start the boss at stage 1, so no crystal or totem phase
        // comes first.
        SaveSystem.SetFinalBossStage(1); // back at stage 1, with hazards 4 s apart
        Arena arena = new Arena();
        // Overrides the 0.5 s from Build so the waves can be seen arriving one by one.
        Set(arena.manager, "hazardsActivationRate", 4f);
        Assert.True(EngineHost.RunUntil(() => arena.Boss(), 10));
        // One heavy blow from 40 to 15 passes 30 and 20: the boss comes back once, with 30.
        arena.Boss().ApplyDamage(25, Vector3.forward, Vector3.zero, null, true, false);
        EngineHost.Step();
        Assert.True(EngineHost.RunUntil(() => arena.Boss(), 7));
        EngineHost.Step();
        // Single asserts that only one live boss exists, so passing 20 in the same blow didn't
        // bring a second one out.
        Assert.Equal(30, Object.FindObjectsOfType<CharacterDamage>().Single(b => b.hitPoints > 0).hitPoints);
        // The next wave starts before the first is out: its hazards follow, 4 s apart.
        arena.Boss().ApplyDamage(10, Vector3.forward, Vector3.zero, null, true, false);
        EngineHost.Run(5);
        Assert.Equal(2, arena.hazards.Count(h => h.activeSelf));
        EngineHost.Run(6);
        Assert.Equal(4, arena.hazards.Count(h => h.activeSelf));
    }
}
