/*
 * Builds small scenes of props, either around an opened island or, in the first two tests, with no
 * island at all. It drives them with the engine host's frame and time steps and checks their state
 * afterwards. Props are made with Obj and Inactive, given private settings through reflection with
 * Set, and hit by pistol shots fired from (0, 1.7, 0) down +z, so a target moved to z 8 sits on
 * the line of fire. Inactive parents hold prefabs and let a test choose the moment a prop is
 * switched on. The time checks within a test add up: each Run continues from where the last one
 * stopped.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// World props and effects: timed switches, animated props, breakable gates and loot crates, the
/// bridge tree, destructible props, and recipe pickups with the mission they complete.
/// </summary>
public class WorldTests : GameTest
{
    /// <summary>
    /// Set by OpenWithPistol or by the recipe test; the first two tests leave it null.
    /// </summary>
    LevelScene level;

    /// <summary>
    /// position is local to parent, or a world position when there is no parent.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, Vector3 position = default)
    {
        GameObject go = new GameObject(name);
        // false keeps the local position set on the next line rather than converting a world one.
        if (parent) go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        return go;
    }

    static GameObject Inactive(string name, Transform parent = null)
    {
        GameObject go = Obj(name, parent);
        // The object is created active and then switched off.
        go.SetActive(false);
        return go;
    }

    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// A 0.1 s mono clip: 4410 samples at 44100 Hz.
    /// </summary>
    static AudioClip Clip(string name) => AudioClip.Create(name, 4410, 1, 44100, false);

    /// <summary>
    /// Equal to within 0.001 on every axis combined, used for positions, scales and velocities
    /// alike.
    /// </summary>
    static bool Near(Vector3 a, Vector3 b) => Vector3.Distance(a, b) < 1e-3f;

    /// <summary>Opens the island and draws the pistol, which looks down +z from (0, 1.7, 0).</summary>
    void OpenWithPistol(int damage = 10)
    {
        level = LevelScene.Open();
        level.Weapon(LevelScene.Pistol).haveWeapon = true;
        EngineHost.Frames(5);
        level.weapons.StartWeaponSelect(LevelScene.Pistol);
        EngineHost.Run(0.5f);
        // Damage is set after the draw, so the chosen value (10, or 30 for the destructible prop)
        // is in the pistol for the first shot.
        level.Weapon(LevelScene.Pistol).damage = damage;
    }

    /// <summary>One pistol shot straight ahead, then the pistol cools down.</summary>
    static void Shoot()
    {
        EngineHost.Press("Fire");
        EngineHost.Step();
        EngineHost.Release("Fire");
        EngineHost.Run(0.6f);
    }

    /// <summary>Moves target 8 m in front of the camera and shoots it.</summary>
    static void ShootAt(Component target)
    {
        // (0, 1.7, 8) is 8 m straight ahead of the pistol's eye point.
        target.transform.position = new Vector3(0, 1.7f, 8);
        Shoot();
    }

    [Fact]
    public void TimersSwitchThingsOffOrRemoveThem()
    {
        GameObject flash = null, popup = null, banner = null, decal = null, effects = null, a = null, b = null, c = null, smoke = null, spark = null, sparkOnly = null;
        ParticleSystem fixChild = null;
        EngineHost.BuildScene(() =>
        {
            (flash = Obj("Hit Flash")).AddComponent<AutoTurnOff>();
            // timer is private; 1 s.
            Set((popup = Obj("Popup")).AddComponent<AutoTurnOffTimer>(), "timer", 1f);
            (banner = Obj("Banner")).AddComponent<timedDeactivate>().time = 2;
            (decal = Obj("Decal")).AddComponent<timedDestroy>().time = 2;

            // Effects starts inactive, so its components act only when the test enables it below.
            effects = Inactive("Effects");
            deactivateStuff both = effects.AddComponent<deactivateStuff>();
            both.gameObject1 = a = Obj("A");
            both.gameObject2 = b = Obj("B");
            effects.AddComponent<destroyStuff>().gameObject1 = c = Obj("C");

            smoke = Obj("Smoke");
            smoke.AddComponent<DeactivateOnParticleEnd>();
            // Two one-shot puffs under the smoke object.
            for (int i = 0; i < 2; i++)
            {
                ParticleEmitter puff = Obj("Puff " + i, smoke.transform).AddComponent<ParticleEmitter>();
                puff.oneShot = true;
                // Energy is the particle lifetime: puff 0 lasts 0.5 s and puff 1 lasts 1.5 s.
                puff.minEnergy = puff.maxEnergy = 0.5f + i;
            }

            // Two sparks: one is removed when its particles end, the other is only deactivated.
            foreach (bool onlyDeactivate in new[] { false, true })
            {
                ParticleSystem ps = Obj("Spark").AddComponent<ParticleSystem>();
                ps.loop = false;
                ps.duration = 1;
                ps.startLifetime = 0.5f; // alive until 1.5 s
                ps.gameObject.AddComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = onlyDeactivate;
                if (onlyDeactivate) sparkOnly = ps.gameObject; else spark = ps.gameObject;
            }
            GameObject fix = Obj("Shuriken Fix");
            fixChild = Obj("Sparks", fix.transform).AddComponent<ParticleSystem>();
            // The fix sits on the parent while the ParticleSystem is on a child.
            fix.AddComponent<CFX_ShurikenThreadFix>();
        });
        Assert.False(fixChild.enableEmission); // off for the first frame
        // Enabling Effects switches A, B and C off at once, before any frame runs.
        effects.SetActive(true);
        Assert.False(a.activeSelf || b.activeSelf || c.activeSelf);

        EngineHost.Step();
        Assert.True(fixChild.enableEmission && fixChild.isPlaying);

        // At 1.1 s the 1 s popup timer has run and the 0.5 s puff is done. The 1.5 s puff and both
        // sparks are still alive.
        EngineHost.Run(1.1f);
        Assert.False(popup.activeSelf);
        Assert.False(smoke.transform.GetChild(0).gameObject.activeSelf); // the short puff ran out
        Assert.True(smoke.transform.GetChild(1).gameObject.activeSelf && spark && sparkOnly.activeSelf);

        // At 2.1 s the 2 s banner and decal timers have fired and the sparks ended at 1.5 s. Smoke
        // has lost its last puff, but the flash is still on.
        EngineHost.Run(1.0f);
        Assert.True(!banner.activeSelf && decal == null);
        Assert.True(spark == null && !sparkOnly.activeSelf);
        Assert.False(smoke.activeSelf); // both puffs ran out
        Assert.True(flash.activeSelf);

        // At 3.1 s the flash is off, so AutoTurnOff takes more than 2.1 s and at most 3.1 s.
        EngineHost.Run(1.0f);
        Assert.False(flash.activeSelf);

        // A pooled effect used again runs its cycle again.
        smoke.SetActive(true);
        EngineHost.Frames(2);
        // Two frames after reuse, the short puff is active again.
        Assert.True(smoke.transform.GetChild(0).gameObject.activeSelf);
        // 2 s covers the longer 1.5 s puff, so the whole effect switches off again.
        EngineHost.Run(2f);
        Assert.False(smoke.activeSelf);
    }

    [Fact]
    public void AnimatedPropsMoveScaleAndLightThemselvesOverTime()
    {
        GameObject spin = null, scaler = null, door = null, trap = null, switcher = null, on = null, off = null, on2 = null, off2 = null, child = null;
        Renderer water = null;
        Light flicker = null, pulse = null, fire = null;
        // A shared material, handed to the emissive animator by reflection and read back at the
        // end.
        Material glow = new Material(Shader.Find("Standard"));
        Animation doorAnim = null, trapAnim = null;
        AudioSource trapAudio = null;
        AudioClip snap = Clip("snap");
        Rigidbody thrown = null;
        EngineHost.BuildScene(() =>
        {
            (spin = Obj("Coin")).transform.rotation = Quaternion.Euler(0, 10, 0);
            spin.AddComponent<SpinItem>();
            (scaler = Obj("Marker")).transform.localScale = new Vector3(-1, 1, 1);
            scaler.AddComponent<PingPongScaler>();
            water = Obj("Water").AddComponent<MeshRenderer>();
            water.sharedMaterial = new Material(Shader.Find("Standard"));
            water.gameObject.AddComponent<TextureOffset>();
            (flicker = Obj("Torch").AddComponent<Light>()).gameObject.AddComponent<LightFlicker>();
            pulse = Obj("Crystal").AddComponent<Light>();
            LightAnimator animator = pulse.gameObject.AddComponent<LightAnimator>();
            // rate 1 and range 3 give a light that runs between 1 and 3.
            Set(animator, "rate", 1f);
            Set(animator, "intensityRange", 3f);
            fire = Obj("Campfire").AddComponent<Light>();
            fire.gameObject.AddComponent<FireLightScript>().fireLight = fire;
            EmissiveAnimator emissive = Obj("Rune").AddComponent<EmissiveAnimator>();
            Set(emissive, "mat", glow);
            Set(emissive, "emissiveRate", 2f);
            // The emission goes from black to white at rate 2.
            Set(emissive, "startingcolour", Color.black);
            Set(emissive, "targetcolour", Color.white);

            door = Inactive("Door");
            doorAnim = door.AddComponent<Animation>();
            // The clip name must be the one playanimation plays when it is enabled.
            doorAnim.AddClip(new AnimationClip { name = "door animation1" }, "door animation1");
            door.AddComponent<playanimation>().anim = doorAnim;

            trap = Inactive("Spike Trap");
            trapAnim = trap.AddComponent<Animation>();
            trapAnim.AddClip(new AnimationClip { name = "spikes" }, "spikes");
            trapAnim.AddClip(new AnimationClip { name = "retract" }, "retract");
            // animSpeed 2 is checked on every clip of the trap at 0.5 s.
            trap.AddComponent<trapanimspeed>().animSpeed = 2;
            trapAudio = trap.AddComponent<AudioSource>();
            trapAudioPlay sound = trap.AddComponent<trapAudioPlay>();
            sound.audio = trapAudio;
            sound.trapSound = snap;

            switcher = Inactive("Lever");
            GameObjectsSwitch sw = switcher.AddComponent<GameObjectsSwitch>();
            // The null entry in objectsToEnable has to be skipped without error.
            sw.objectsToEnable = new[] { on = Inactive("Lit"), null };
            sw.objectsToDisable = new[] { off = Obj("Unlit") };
            sw.objectsToEnable2 = new[] { on2 = Inactive("Closed") };
            sw.objectsToDisable2 = new[] { off2 = Obj("Open") };

            // Branch at (1, 2, 3) with the leaf 1 m along x, so the leaf is at (2, 2, 3) in the
            // world and must stay there after detaching.
            child = Obj("Leaf", Obj("Branch", null, new Vector3(1, 2, 3)).transform, new Vector3(1, 0, 0));
            child.AddComponent<DetachParent>();

            // A main camera turned 90° about y looks down +x, which sets the direction of the
            // push.
            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>().transform.rotation = Quaternion.Euler(0, 90, 0);
            thrown = Obj("Grenade").AddComponent<Rigidbody>();
            thrown.useGravity = false;
            AddForceRBody push = thrown.gameObject.AddComponent<AddForceRBody>();
            // With the default mass of 1 and one 0.02 s physics step, 500 × 0.02 = 10 and 250 ×
            // 0.02 = 5, matching the expected velocity.
            push.thrustback = 500;
            push.thrustup = 250;
        });
        // Enabling each prop is what starts it; nothing runs between these calls and the checks.
        door.SetActive(true);
        trap.SetActive(true);
        switcher.SetActive(true);
        Assert.True(doorAnim.IsPlaying("door animation1"));
        Assert.Same(snap, trapAudio.lastOneShotClip);
        Assert.True(on.activeSelf && !off.activeSelf);
        // Disabling the lever applies the second pair of lists.
        switcher.SetActive(false);
        Assert.True(on2.activeSelf && !off2.activeSelf);

        EngineHost.Run(0.5f);
        // At 0.5 s the torch's flicker has it off; at 1.5 s it is on again.
        Assert.False(flicker.enabled);
        Assert.Null(child.transform.parent);
        Assert.True(Near(new Vector3(2, 2, 3), child.transform.position));
        // Every AnimationState of the trap runs at speed 2.
        Assert.Equal(new[] { 2f, 2f }, trapAnim.Cast<AnimationState>().Select(s => s.speed));
        // Pushed once along the camera's forward (+x here) and up, on the first physics step (0.02 s).
        Assert.True(Near(new Vector3(10, 5, 0), thrown.velocity));

        EngineHost.Run(1.0f); // Time.time 1.5
        Assert.True(flicker.enabled);
        // Expected 10 + 0.45 × 75 = 43.75°.
        Assert.Equal(10 + 0.45f * 75, spin.transform.eulerAngles.y, 2);
        Assert.True(Near(new Vector3(-1.5f, 1.5f, 1.5f), scaler.transform.localScale));
        // Read through material, which gives the renderer its own instance of the material.
        Assert.Equal(0.75f, water.material.GetTextureOffset("_MainTex").y, 3);
        Assert.Equal(2f, pulse.intensity, 1); // halfway back down from 3 to 1
        // The campfire light stays between 0.25 and 0.5 at this time.
        Assert.InRange(fire.intensity, 0.25f, 0.5f);
        Assert.Equal(0.5f, glow.GetColor("_EmissionColor").r, 2); // halfway back from white

        spin.SetActive(false);
        spin.SetActive(true);
        // Toggling the coin off and on puts its rotation back to the starting 10°.
        Assert.Equal(10f, spin.transform.eulerAngles.y, 2);
    }

    [Fact]
    public void BreakingBothLocksOpensTheGateAndABrokenCrateDropsItsLoot()
    {
        OpenWithPistol();
        SteamManager.Initialized = true;
        BreakableObject[] locks = new BreakableObject[2];
        BreakableEvent chains = null;
        GameObject[] stages = new GameObject[2];
        Animation gateAnim = null;
        BreakableObject[] crates = new BreakableObject[2];
        GameObject apple = null, ammo = null, debris = null;
        SteamStatsAndAchievements steam = null;
        EngineHost.BuildScene(() =>
        {
            chains = Obj("Gate Chains").AddComponent<BreakableEvent>();
            // Two locks must break. Each break moves the chains one stage on.
            chains.breakableObjs = 2;
            chains.breakableObjects = new[] { stages[0] = Obj("Chains", chains.transform), stages[1] = Obj("Broken Chains", chains.transform) };
            for (int i = 0; i < 2; i++)
            {
                // Locks at x 20 and 25, off the line of fire until ShootAt moves each one onto it.
                locks[i] = Obj("Lock " + i, null, new Vector3(20 + 5 * i, 0, 0)).AddComponent<BreakableObject>();
                locks[i].gameObject.AddComponent<BoxCollider>();
                locks[i].hitPoints = 10;
                locks[i].breakableEvent = chains;
            }
            GameObject gate = Obj("Gate", null, new Vector3(0, 0, 30));
            gateAnim = gate.AddComponent<Animation>();
            gateAnim.AddClip(new AnimationClip { name = "door animation" }, "door animation");
            // The gate opens only after both of its trigger locks are broken.
            openGate opener = gate.AddComponent<openGate>();
            opener.animz = gateAnim;
            opener.trigger1 = locks[0];
            opener.trigger2 = locks[1];

            // An inactive parent holds the originals, so they never act in the scene. Spawned
            // copies carry Instantiate's "(Clone)" suffix, which the checks look for.
            GameObject prefabs = Inactive("Prefabs");
            apple = Obj("Apple", prefabs.transform);
            ammo = Obj("Ammo Box", prefabs.transform);
            debris = Obj("Crate Debris", prefabs.transform);
            HarvestingDatabase harvest = level.dataComps.harvestData_ref = level.dataComps.gameObject.AddComponent<HarvestingDatabase>();
            // One crate type: a food chance of 100 with the apple, plus an ammo list.
            harvest.cratesAndBarrels = new[] { new HarvestingDatabase.CratesAndBarrels { foodToDrop = new[] { apple }, foodDropChance = 100, ammoToDrop = new[] { ammo } } };
            for (int i = 0; i < 2; i++)
            {
                // Crates at x −20 and −25, on the opposite side from the locks.
                crates[i] = Obj("Crate " + i, null, new Vector3(-20 - 5 * i, 0, 0)).AddComponent<BreakableObject>();
                crates[i].gameObject.AddComponent<BoxCollider>();
                crates[i].hitPoints = 10;
                Set(crates[i].gameObject.AddComponent<CrateLoot>(), "destroyDebris", debris);
            }
            steam = new GameObject("Platform Managers") { tag = "PlatformManagers" }.AddComponent<SteamStatsAndAchievements>();
            level.dataComps.steamStatsAndAch_ref = steam;
        });
        // One frame, after which the chains show their first stage only.
        EngineHost.Step();
        Assert.True(stages[0].activeSelf && !stages[1].activeSelf);

        ShootAt(locks[0]);
        Assert.True(!stages[0].activeSelf && stages[1].activeSelf); // the next stage shows
        // One broken lock is not enough to open the gate.
        Assert.False(gateAnim.isPlaying);
        ShootAt(locks[1]);
        Assert.False(chains.gameObject.activeSelf);
        Assert.True(gateAnim.IsPlaying("door animation"));
        // The gate plays once and then stops.
        Assert.Equal(WrapMode.Once, gateAnim["door animation"].wrapMode);

        ShootAt(crates[0]);
        Vector3 at = crates[0].transform.position;
        // The apple spawns at the crate's position.
        Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name == "Apple(Clone)" && Near(at, t.position));
        Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name == "Crate Debris(Clone)");
        // The broken crate is counted once in the stats.
        Assert.Equal(1, steam.lootCratesDestroyed);

        // With no food or health pack band, the next crate drops ammo, also on a roll of 0 (seed 63).
        level.dataComps.harvestData_ref.cratesAndBarrels[0].foodDropChance = 0;
        level.dataComps.harvestData_ref.cratesAndBarrels[0].ammoDropChance = 100;
        UnityEngine.Random.InitState(63);
        ShootAt(crates[1]);
        Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name == "Ammo Box(Clone)");
    }

    [Fact]
    public void AShotDownBridgeTreeFallsIntoItsBridgePoseWithItsSounds()
    {
        OpenWithPistol();
        BridgeTree tree = null;
        AudioClip crack = Clip("crack"), thud = Clip("thud");
        Vector3 bridge = new Vector3(3, 0.5f, 8);
        EngineHost.BuildScene(() =>
        {
            // The designer lays the tree where it should land and presses the Inspector button.
            tree = Obj("Bridge Tree", null, bridge).AddComponent<BridgeTree>();
            tree.transform.rotation = Quaternion.Euler(0, 0, 90);
            // The pose at this moment is recorded as the landing pose: (3, 0.5, 8) turned 90°
            // about z.
            tree.SetEndingPositionAndRotation();
            // The tree is then stood upright at its spot on the firing line.
            tree.transform.position = new Vector3(0, 2, 8);
            tree.transform.rotation = Quaternion.identity;
            tree.gameObject.AddComponent<BoxCollider>().size = new Vector3(1, 4, 1);
            // 20 health, so two 10-damage shots are needed.
            tree.health = 20;
            Set(tree, "startTreeFall_sfx", crack);
            Set(tree, "finishTreeFall_sfx", thud);
        });
        // The fall sounds play as one-shots on the player's AudioSource.
        AudioSource speaker = level.player.GetComponent<AudioSource>();

        Shoot();
        // After 10 damage the tree still stands where it was.
        Assert.True(Near(new Vector3(0, 2, 8), tree.transform.position));
        Shoot();
        Assert.Same(crack, speaker.lastOneShotClip);
        // The fall has begun: x lies between the start (0) and the landing point (3).
        Assert.True(tree.transform.position.x > 0 && tree.transform.position.x < 3);
        // progress grows by 0.1 + 0.1 t a second: it passes 1 after about 3.6 s.
        EngineHost.Run(3.5f);
        // Counting the second shot's 0.6 s cooldown, about 4.1 s have passed since the fall began,
        // more than the 3.6 s needed.
        Assert.True(Near(bridge, tree.transform.position));
        Assert.Same(thud, speaker.lastOneShotClip);
        Assert.Equal(90f, tree.transform.eulerAngles.z, 2);
        // The component disables itself once the tree has landed.
        Assert.False(tree.enabled);
    }

    [Fact]
    public void ADestructiblePropShowsDamageBreaksOffPartsAndIsRemovedWhenDestroyed()
    {
        // 30 damage per shot keeps the part thresholds easy to trace.
        OpenWithPistol(damage: 30);
        DestructibleDetailed barrel = null;
        GameObject lid = null, staves = null;
        AudioSource audio = null;
        AudioClip greet = Clip("greet"), damaged = Clip("damaged"), destroyed = Clip("destroyed");
        Transform canvas = null;
        EngineHost.BuildScene(() =>
        {
            GameObject prefabs = Inactive("Prefabs");
            // The damage-number prefab. Each hit adds one copy under DamageCanvas, with the damage
            // as its text.
            GameObject popup = Obj("Damage Number", prefabs.transform);
            popup.AddComponent<RectTransform>();
            popup.AddComponent<Text>();
            GameObject blast = Obj("Barrel Blast", prefabs.transform);

            // The barrel is 8 m ahead, and its body collider is 0.5 m above it at y 1.7, on the
            // firing line.
            GameObject prop = Obj("Barrel", null, new Vector3(0, 1.2f, 8));
            canvas = Obj("DamageCanvas", prop.transform).transform;
            lid = Obj("Lid", prop.transform); // left active in the scene by mistake
            staves = Inactive("Staves", prop.transform);
            ParticleSystem sparks = Obj("Sparks", prop.transform).AddComponent<ParticleSystem>();
            sparks.playOnAwake = false;
            audio = prop.AddComponent<AudioSource>();
            barrel = prop.AddComponent<DestructibleDetailed>();
            barrel.CBTprefab = popup;
            Set(barrel, "hp", 100f);
            // destroytimer 0.5 s, so removal falls within the 1 s run after the last shot.
            Set(barrel, "destroytimer", 0.5f);
            Set(barrel, "damageParticles", sparks);
            Set(barrel, "destroyParticles", blast);
            Set(barrel, "audioS", audio);
            Set(barrel, "greet_sfx", greet);
            Set(barrel, "damaged_sfx", damaged);
            Set(barrel, "destroy_sfx", destroyed);
            // With two parts, each stands for 50 of the 100 hp. The lid shows once 50 is lost, and
            // the staves when the barrel is destroyed.
            Set(barrel, "destructibleParts", new System.Collections.Generic.List<GameObject> { lid, staves });
            // The body, and a weak spot 2 m to its right that takes double damage.
            GameObject body = Obj("Body", prop.transform, new Vector3(0, 0.5f, 0));
            body.AddComponent<BoxCollider>();
            Set(body.AddComponent<DestructibleDetailedCollider>(), "des_ref", barrel);
            GameObject weak = Obj("Weak Spot", prop.transform, new Vector3(2, 0.5f, 0));
            weak.AddComponent<BoxCollider>();
            DestructibleDetailedCollider weakCol = weak.AddComponent<DestructibleDetailedCollider>();
            Set(weakCol, "des_ref", barrel);
            Set(weakCol, "isDamageMultiplied", true);
            // A multiplied spot with multiplier 1 doubles the pistol's 30 to 60.
            Set(weakCol, "dmgMultiplier", 1f);
        });
        // The greet sound plays as soon as the barrel starts.
        Assert.Same(greet, audio.lastOneShotClip);
        Assert.False(lid.activeSelf); // parts wait hidden until they break off

        Shoot(); // 30 lost of 100: less than the share of one part in two
        // Any damage plays the damaged sound, even before a part breaks off.
        Assert.Same(damaged, audio.lastOneShotClip);
        Assert.False(lid.activeSelf);
        // Moving the barrel 2 m left brings the weak spot (local x 2) to world x 0, onto the line
        // of fire.
        barrel.transform.position = new Vector3(-2, 1.2f, 8);
        Shoot(); // 60 more at the weak spot: 90 lost
        // One damage number per hit, in the order of the hits.
        Assert.Equal(new[] { "30", "60" }, canvas.Cast<Transform>().Select(t => t.GetComponent<Text>().text));
        Assert.True(lid.activeSelf && !staves.activeSelf);

        barrel.transform.position = new Vector3(0, 1.2f, 8);
        Shoot(); // destroyed: the last part breaks off, and the blast and removal follow
        // The final 30 brings the loss to 120, past 100.
        Assert.True(staves.activeSelf);
        Assert.Same(destroyed, audio.lastOneShotClip);
        Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name == "Barrel Blast(Clone)");
        EngineHost.Run(1f);
        // Removed once the 0.5 s destroytimer runs out.
        Assert.True(barrel == null);
    }

    [Fact]
    public void PickingUpARecipeUnlocksItOnceAndCompletesTheMissionThatOpensThePath()
    {
        level = LevelScene.Open();
        SteamManager.Initialized = true;
        SteamStatsAndAchievements steam = null;
        MissionsManager missions = null;
        GameObject bridge = null, barrier = null;
        RecipePickup[] recipes = new RecipePickup[2];
        EngineHost.BuildScene(() =>
        {
            DatabaseComponents dc = level.dataComps;
            dc.steamStatsAndAch_ref = steam = new GameObject("Platform Managers") { tag = "PlatformManagers" }.AddComponent<SteamStatsAndAchievements>();
            // The recipe popup starts hidden under the UI container.
            dc.UIContainer_ref.recipePopup = Inactive("Recipe Popup", dc.UIContainer_ref.transform);
            // The player carries a trigger sphere tagged BlockMagnet.
            SphereCollider magnet = Obj("Magnet", level.player.transform).AddComponent<SphereCollider>();
            magnet.tag = "BlockMagnet";
            magnet.isTrigger = true;
            for (int i = 0; i < 2; i++)
            {
                // Two copies of recipe 2, at 10 m and 20 m along x.
                recipes[i] = Obj("Flare Recipe", null, new Vector3(10 * (i + 1), 1, 0)).AddComponent<RecipePickup>();
                recipes[i].gameObject.AddComponent<SphereCollider>().isTrigger = true;
                Set(recipes[i], "recipeNumber", 2);
                Set(recipes[i], "recipeName", "Flare");
            }

            // Mission 1, "find the flare recipe": when done, the bridge shows and the barrier goes.
            missions = level.AddMissions();
            missions.mission = new[] { new MissionsManager.Mission { mType = MissionsManager.missionType.Collect } };
            // The trigger is named "1" and sits under a child named Triggers, 50 m out along z
            // from the missions object.
            GameObject trigger = Obj("1", Obj("Triggers", missions.transform).transform, new Vector3(0, 1, 50));
            trigger.AddComponent<SphereCollider>();
            // The collect goal needs an amount of 1.
            trigger.AddComponent<MissionTrigger>().collectItems = new[] { new MissionTrigger.CollectItems { cName = CollectName.Iron, otherName = collectItem.Flare, cAmmount = 1 } };
            MissionCompleteTrigger done = trigger.AddComponent<MissionCompleteTrigger>();
            done.objectsToEnable = new[] { bridge = Inactive("Bridge") };
            done.objectsToDisable = new[] { barrier = Obj("Barrier") };
        });
        EngineHost.Run(1.1f); // the recipes can be picked up, and the mission trigger has read its mission

        // Standing on the recipe picks it up within 0.1 s.
        level.player.transform.position = recipes[0].transform.position;
        EngineHost.Run(0.1f);
        Assert.True(recipes[0] == null);
        Assert.True(level.dataComps.UIContainer_ref.recipePopup.activeSelf);
        // Recipe 2 is marked as new and owned in the inventory, and the save says the same.
        Assert.True(level.invItems.recipeList[0].isNew[2] && level.invItems.recipeList[0].haveRecipe[2]);
        Assert.True(SaveSystem.GetRecipeisNew(2) && SaveSystem.GetHaveRecipe(2));
        // Counted once for this level.
        Assert.Equal(1, level.dataManager.levelRecipesUnlocked);
        Assert.Contains(Achievement.ACH_FirstRecipe, steam.unlockedAchievements);
        // The last notification text names the recipe.
        Assert.Contains("Flare recipe", level.dataComps.notificationSystem_ref.GetComponentsInChildren<Text>(true).Last().text);
        // Mission 1 is completed by the pickup alone, and its complete trigger has switched the
        // bridge and the barrier.
        Assert.True(missions.mission[0].mStatus);
        Assert.True(bridge.activeSelf && !barrier.activeSelf);

        // The same recipe again is owned already: it is not counted twice.
        level.player.transform.position = recipes[1].transform.position;
        EngineHost.Run(0.1f);
        // The duplicate is still removed from the world even though it adds nothing.
        Assert.True(recipes[1] == null);
        Assert.Equal(1, level.dataManager.totalRecipesUnlocked);
    }
}
