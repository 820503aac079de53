/*
 * Builds small scenes through LevelScene and EngineHost, drives them with simulated time, key
 * presses and button invokes, and asserts on positions, active flags, spawned clones and fields of
 * the riding, summoning, projectile and world scripts. Each test opens a fresh level first. The
 * two riding tests share the Rig helper, which wires the mount camera, ridden creatures, canvases
 * and get-off button and leaves them inactive, so the tests can check that a MountDino overlapping
 * the player turns them on. Private script fields are filled by reflection through Set. Spawned
 * objects are found by their Instantiate names through Clones, so each asset name must stay unique
 * for the Single and Empty checks to hold.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Riding a mount (MountDino, mountedAnimalBehaviour, unMountDino), summon items (UnitSummoner with
/// its Summons), the projectiles (SimpleBullet, rocket), and the small world scripts
/// (Shrinker, deFrost, ShieldPillar, CameraPanning, LookAtPlayer).
/// </summary>
public class MountAndSummonTests : GameTest
{
    /// <summary>
    /// Weapon numbers lent by the raptor and rex mounts; they are only passed through Wild and
    /// never asserted on.
    /// </summary>
    const int RaptorGun = 20, RexGun = 21;

    /// <summary>
    /// The riding rig as the island holds it: the mount camera under the player with the two ridden
    /// creatures (animal 1, the raptor; animal 2, the rex) and their slam effects, the mount and rocket
    /// canvases with the get-off button, the player's headgear, and the wild creatures to respawn.
    /// </summary>
    class Rig
    {
        /// <summary>
        /// A field initializer runs before the constructor body, so the level and its player exist
        /// when BuildScene below wires the rig onto them.
        /// </summary>
        public LevelScene level = LevelScene.Open();
        public mountedAnimalBehaviour raptor, rex;
        /// <summary>
        /// getOffSpot and respawnSpot are assigned in the constructor; the tests read them to check
        /// where the player lands and where the released creature reappears.
        /// </summary>
        public GameObject bounceZone, groundFx, wildRaptor, wildRex, getOffSpot, respawnSpot;
        /// <summary>
        /// The tests compare these with lastOneShotClip through Assert.Same, so each must be its
        /// own instance.
        /// </summary>
        public AudioClip slam = new AudioClip { name = "slam" }, dinoStep = new AudioClip { name = "dino step" };
        public Button getOff;

        public Rig()
        {
            EngineHost.BuildScene(() =>
            {
                FPSPlayer player = level.player;
                Camera.main.gameObject.AddComponent<CameraControl>();
                // Footsteps gets only the creature step clip, so the riding test can expect
                // dinoStep as the player's last one-shot while walking mounted.
                Footsteps steps = player.gameObject.AddComponent<Footsteps>();
                steps.dinoSteps = new[] { dinoStep };
                // These are inactive assets. The riding test expects the slam cloned under the
                // ridden creature on a jump, and the get-off test expects the matching wild
                // creature cloned at the respawn spot.
                groundFx = Asset("Ground Slam");
                wildRaptor = Asset("Wild Raptor");
                wildRex = Asset("Wild Rex");
                player.headgear = Child("Headgear", player.transform);
                player.mountCam = Child("Mount Cam", player.transform);
                player.rocketCanvas = new GameObject("Rocket Canvas");
                player.mountCanvas = new GameObject("Mount Canvas");
                // A single bounce zone is shared by both ridden creatures; the jump test expects
                // it on during the slam and off again within about 0.4 s.
                bounceZone = Child("Bounce Damage Zone", player.transform);
                raptor = Ridden("Ridden Raptor", player);
                rex = Ridden("Ridden Rex", player);
                // MountedItem is indexed by animal number (MountDino, unMountDino): entry i is animal i.
                player.mountCam.AddComponent<MountedAnimal>().MountedItem = new[]
                {
                    new MountedAnimal.MountedStuff(),
                    new MountedAnimal.MountedStuff { mountedAnimal = raptor, mountanimal = raptor.gameObject, AnimalNumber = 1 },
                    new MountedAnimal.MountedStuff { mountedAnimal = rex, mountanimal = rex.gameObject, AnimalNumber = 2 },
                };
                // unMountDino sits on the mount canvas, and the get-off button there calls its
                // unMount.
                unMountDino unmount = player.mountCanvas.AddComponent<unMountDino>();
                // Chained assignment: the same object is the unmount target and the getOffSpot the
                // test measures the player against, at (5, 1, 0).
                unmount.UnmountPosition = getOffSpot = new GameObject("Unmount Position");
                getOffSpot.transform.position = new Vector3(5, 1, 0);
                // The released creature's clone must land exactly on (-5, 0, 0), so the get-off
                // test compares with Equal rather than a range.
                unmount.DinoSpawnPosition = respawnSpot = new GameObject("Dino Spawn Position");
                respawnSpot.transform.position = new Vector3(-5, 0, 0);
                // DinoToSpawn goes with animal 1 and DinoToSpawn2 with animal 2. After the raptor
                // the test expects a Wild Raptor clone and no rex, and after the rex exactly one
                // Wild Rex clone.
                unmount.DinoToSpawn = wildRaptor;
                unmount.DinoToSpawn2 = wildRex;
                unmount.rocketCanvas = player.rocketCanvas;
                // The walker is expected back at this jump speed of 5 after getting off, replacing
                // the 9 a mount gives through newjumpspeed.
                unmount.jumpSpeed = 5;
                getOff = player.mountCanvas.AddComponent<Button>();
                getOff.onClick.AddListener(unmount.unMount);
                // Everything riding-related starts inactive. The first test's checks rest on this:
                // mount camera, canvases and raptor must come on, while the rex and headgear stay
                // off.
                foreach (GameObject go in new[] { player.headgear, player.mountCam, player.rocketCanvas, player.mountCanvas, bounceZone, raptor.gameObject, rex.gameObject }) go.SetActive(false);
            });
            EngineHost.Frames(5);
        }

        /// <summary>
        /// Places a ridden creature at local zero under the mount camera, so it is switched on and
        /// off with that camera and sits exactly where the player is. It gets an AudioSource for
        /// the slam sound, named animation clips of which only idle is checked, and its slam
        /// settings.
        /// </summary>
        mountedAnimalBehaviour Ridden(string name, FPSPlayer player)
        {
            GameObject ridden = Child(name, player.mountCam.transform);
            ridden.AddComponent<AudioSource>();
            Animation anims = ridden.AddComponent<Animation>();
            foreach (string clip in new[] { "idle", "moveForward", "runNoWeap", "multiShot", "pistolFire" })
                anims.AddClip(new AnimationClip { name = clip }, clip);
            mountedAnimalBehaviour behaviour = ridden.AddComponent<mountedAnimalBehaviour>();
            behaviour.playerObj = player.gameObject;
            behaviour.firesnd = slam;
            behaviour.groundEffect = groundFx;
            // spawnPoint is the creature itself, which is why the jump test finds the Ground Slam
            // clone parented to the raptor's transform.
            behaviour.spawnPoint = ridden.transform;
            behaviour.bounceDamageZone = bounceZone;
            behaviour.duration = 0.3f;
            behaviour.kickUpAmt = 10;
            behaviour.kickSideAmt = 4;
            return behaviour;
        }

        /// <summary>A wild creature standing on the player, to be ridden: animal number, lent gun, headgear.</summary>
        public MountDino Wild(int animal, int gun, bool headgear)
        {
            // A 2 m box on the player's position: the tests do nothing after Wild but run time, so
            // the mount must start from this overlap.
            GameObject dino = new GameObject("Dino " + animal);
            dino.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
            dino.transform.position = level.player.transform.position;
            MountDino mount = dino.AddComponent<MountDino>();
            mount.mountBeastNumber = animal;
            mount.weaponNumber = gun;
            mount.headgear = headgear;
            // The tests expect newHeight 1 to be added to the standing capsule height (standing +
            // 1) and newjumpspeed 9 to become the walker's jump speed while riding.
            mount.newHeight = 1;
            mount.newjumpspeed = 9;
            return mount;
        }
    }

    /// <summary>
    /// Parents without keeping the world position, so the child sits on the parent's origin; with a
    /// null parent it is a root object at the world origin.
    /// </summary>
    static GameObject Child(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>Kept out of play under an inactive holder, as an asset is.</summary>
    static GameObject Asset(string name)
    {
        // The inactive holder keeps the asset out of play while the asset itself stays activeSelf.
        // Instantiating it without a parent gives an active root clone named with "(Clone)", which
        // is what Clones finds.
        GameObject holder = new GameObject(name + " Asset");
        holder.SetActive(false);
        return Child(name, holder.transform);
    }

    /// <summary>
    /// Maps the local x Euler angle into -180..180, so a slight upward tilt reads -2 rather than
    /// 358; negative pitch means the camera looks up.
    /// </summary>
    static float Pitch(Transform t) => Mathf.DeltaAngle(0, t.localEulerAngles.x);

    /// <summary>
    /// Only private instance fields on the runtime type are found. For a public or misspelled field
    /// GetField returns null, and the SetValue call then throws.
    /// </summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// FindObjectsOfType skips inactive objects by default, so only live clones are counted; the
    /// asset originals lack the "(Clone)" suffix anyway.
    /// </summary>
    static GameObject[] Clones(string name) =>
        Object.FindObjectsOfType<Transform>().Where(t => t.name == name + "(Clone)").Select(t => t.gameObject).ToArray();

    [Fact]
    public void RidingRaisesThePlayerCarriesTheCreatureWithTheMoveKeysAndAJumpSlamsTheGround()
    {
        Rig rig = new Rig();
        FPSPlayer player = rig.level.player;
        FPSRigidBodyWalker walker = player.FPSWalkerComponent;
        // Baseline for the standing + 1 height check, read before any mount.
        float standing = walker.capsule.height;
        rig.Wild(1, RaptorGun, false);
        EngineHost.Run(0.5f);
        Assert.True(player.isMounting);
        Assert.Equal(standing + 1, walker.capsule.height);
        Assert.Equal(9, walker.jumpSpeed);
        Assert.True(player.mountCam.activeSelf && player.mountCanvas.activeSelf && player.rocketCanvas.activeSelf);
        Assert.True(rig.raptor.gameObject.activeSelf);
        Assert.False(rig.rex.gameObject.activeSelf);
        Assert.False(player.headgear.activeSelf);

        // A second wild creature met while riding is not mounted.
        MountDino other = rig.Wild(2, RexGun, true);
        EngineHost.Run(0.3f);
        Assert.True(other != null);
        Assert.False(rig.rex.gameObject.activeSelf);
        // Destroyed so it cannot mount later in this test.
        Object.Destroy(other.gameObject);

        // Forward carries player and creature along the view; the camera sways but stays about level.
        Transform cam = Camera.main.transform;
        Vector3 start = player.transform.position;
        EngineHost.Press("Forward");
        EngineHost.Run(1);
        EngineHost.Release("Forward");
        Vector3 moved = player.transform.position - start;
        Assert.InRange(moved.z, 3.5f, 4.5f);
        Assert.InRange(Mathf.Abs(moved.x), 0, 0.1f);
        Assert.InRange(player.transform.position.y, 1.45f, 1.55f); // half the extra height up, on the ground
        // Exact equality holds because the raptor sits at local zero under the mount camera, which
        // sits at local zero under the player.
        Assert.Equal(player.transform.position, rig.raptor.transform.position);
        Assert.True(rig.raptor.GetComponent<Animation>().IsPlaying("idle"));
        Assert.Same(rig.dinoStep, player.GetComponent<AudioSource>().lastOneShotClip);
        Assert.InRange(Pitch(cam), -1.5f, 1.5f);

        // Jump: the slam's damage zone is on while the camera kicks up, then goes off.
        EngineHost.Frames(10);
        float before = Pitch(cam);
        // Press, step, release, step: the slam is checked on the second frame, with the player
        // already rising faster than 5 under the mounted jump speed of 9.
        EngineHost.Press("Jump");
        EngineHost.Step();
        EngineHost.Release("Jump");
        EngineHost.Step();
        Assert.True(rig.bounceZone.activeSelf);
        Assert.Same(rig.slam, rig.raptor.GetComponent<AudioSource>().lastOneShotClip);
        Assert.Same(rig.raptor.transform, Clones("Ground Slam").Single().transform.parent);
        Assert.True(player.GetComponent<Rigidbody>().velocity.y > 5);
        EngineHost.Run(0.2f);
        // A drop of more than 5 degrees in Pitch means the camera tipped up, since negative x
        // rotation looks up.
        Assert.True(Pitch(cam) < before - 5);
        EngineHost.Run(0.2f);
        Assert.False(rig.bounceZone.activeSelf);
        EngineHost.Run(1);
        // A second later the kick has worn off and the camera is back within a degree of level.
        Assert.InRange(Pitch(cam), -1, 1);
    }

    [Fact]
    public void GettingOffPutsThePlayerBackOnFootAndReleasesTheCreatureAndEachMountKeepsItsOwnHeadgear()
    {
        Rig rig = new Rig();
        FPSPlayer player = rig.level.player;
        FPSRigidBodyWalker walker = player.FPSWalkerComponent;
        float standing = walker.capsule.height;
        rig.Wild(1, RaptorGun, false);
        EngineHost.Run(0.5f);

        // Invokes the unMount listener directly, as a click on the button would.
        rig.getOff.onClick.Invoke();
        EngineHost.Run(0.2f);
        Assert.False(player.isMounting);
        Assert.InRange((player.transform.position - rig.getOffSpot.transform.position).magnitude, 0, 0.2f);
        Assert.Equal(rig.respawnSpot.transform.position, Clones("Wild Raptor").Single().transform.position);
        Assert.Empty(Clones("Wild Rex"));
        Assert.Equal(standing, walker.capsule.height);
        // 5 is the jump speed set on unMountDino in Rig; it replaces the mount's 9.
        Assert.Equal(5, walker.jumpSpeed);
        Assert.False(player.mountCam.activeSelf || player.mountCanvas.activeSelf || player.rocketCanvas.activeSelf);
        Assert.False(rig.raptor.gameObject.activeSelf);

        // The rex comes with headgear; getting off it takes the headgear off.
        rig.Wild(2, RexGun, true);
        EngineHost.Run(0.5f);
        Assert.True(rig.rex.gameObject.activeSelf);
        Assert.False(rig.raptor.gameObject.activeSelf);
        // A mount whose headgear flag is true turns the player's headgear on while riding.
        Assert.True(player.headgear.activeSelf);
        rig.getOff.onClick.Invoke();
        EngineHost.Run(0.2f);
        Assert.False(player.headgear.activeSelf);
        // Single counts only rex clones; the Wild Raptor clone from the first get-off has another
        // name.
        Assert.Single(Clones("Wild Rex"));
        Assert.False(rig.rex.gameObject.activeSelf);
    }

    [Fact]
    public void AThrownChickenCallSummonsAtItsLandingSpotEffectsFirstThenTheChickens()
    {
        LevelScene level = LevelScene.Open();
        EngineHost.Frames(10);
        // Summons is a ScriptableObject, so it is made with CreateInstance.
        Summons chickens = ScriptableObject.CreateInstance<Summons>();
        chickens.uniqueSummon = UniqueSummon.ChickenAtk;
        chickens.initialSpawnEffect = Asset("Summon Smoke");
        chickens.spawningSculpture = Asset("Chicken Statue");
        chickens.finalSpawnEffect = Asset("Summon Flash");
        chickens.Prefab = Asset("Chickens");
        // Timings the test then checks: the flash appears between 0.9 and 1.1 s after the smoke,
        // and the chickens by 1.6 s.
        chickens.finalSpawnEffectTimer = 1;
        chickens.prefabSpawnTimer = 0.5f;
        // The thrown object has a rigidbody and a small collider so it falls and lands, a Feathers
        // child the test expects switched off on landing, and a UnitSummoner whose private summon
        // field gets the Summons.
        GameObject call = Asset("Chicken Call");
        call.AddComponent<Rigidbody>();
        call.AddComponent<BoxCollider>().size = Vector3.one * 0.3f;
        Child("Feathers", call.transform);
        Set(call.AddComponent<UnitSummoner>(), "summon", chickens);
        // Item 118 is given this model and one unit in the saved inventory, then placed in hotbar
        // slot 0 so the slot button below can throw it.
        Item item = level.items.getItemByID(118);
        item.itemName = "Chicken Attack";
        item.itemModel = call;
        level.invItems.itemsSaveInventory[0].value[18] = 1;
        level.dataComps.hotbarItems_ref.AddItemToSlot(0, 118);

        level.dataComps.itemHotbarSlot[0].GetComponent<Button>().onClick.Invoke();
        GameObject thrown = Clones("Chicken Call").Single();
        // Allows up to 3 s for the throw to land and bring the smoke.
        Assert.True(EngineHost.RunUntil(() => Clones("Summon Smoke").Length > 0, 3));
        Vector3 landed = thrown.transform.position;
        Assert.InRange(landed.y, 0, 0.3f);
        Assert.True(landed.z > 2);
        Assert.False(thrown.transform.GetChild(0).gameObject.activeSelf);
        // Smoke, statue and flash are expected 0.25 m above the landing point, the chickens 1.25 m
        // above; a landing at y 0.1 puts the smoke at 0.35.
        Vector3 low = landed + Vector3.up * 0.25f;
        Assert.Equal(low, Clones("Summon Smoke").Single().transform.position);
        Assert.Equal(low, Clones("Chicken Statue").Single().transform.position);
        EngineHost.Run(0.9f);
        Assert.Empty(Clones("Summon Flash"));
        EngineHost.Run(0.2f);
        Assert.Equal(low, Clones("Summon Flash").Single().transform.position);
        Assert.Empty(Clones("Chickens"));
        EngineHost.Run(0.5f);
        Assert.Equal(landed + Vector3.up * 1.25f, Clones("Chickens").Single().transform.position);
        // Two more seconds show the chickens are spawned only once.
        EngineHost.Run(2);
        Assert.Single(Clones("Chickens"));
    }

    [Fact]
    public void ABulletFliesAtItsSpeedUntilItsLifeOrDistanceRunsOut()
    {
        LevelScene.Open();
        GameObject shot = new GameObject("Bullet");
        // A yaw of 90 points the bullet's forward along +x, the axis its position is checked on.
        shot.transform.rotation = Quaternion.Euler(0, 90, 0);
        SimpleBullet bullet = shot.AddComponent<SimpleBullet>();
        EngineHost.Run(0.3f);
        // About 3 m in 0.3 s, a speed near 10 per second with default settings.
        Assert.InRange(shot.transform.position.x, 2.9f, 3.1f);
        EngineHost.Run(0.3f);
        Assert.True(bullet == null);

        // A short range ends it first.
        GameObject prefab = Asset("Short Bullet");
        // With dist 1.1 the clone is expected alive at 0.1 s and gone by 0.16 s: at about 10 per
        // second it has covered 1 m, then 1.6 m, passing 1.1.
        prefab.AddComponent<SimpleBullet>().dist = 1.1f;
        GameObject shortShot = (GameObject)Object.Instantiate(prefab, Vector3.zero, Quaternion.identity);
        EngineHost.Run(0.1f);
        Assert.True(shortShot != null);
        EngineHost.Run(0.06f);
        Assert.True(shortShot == null);
    }

    [Fact]
    public void ARocketDetonatesWhereItHitsAndLeavesAScorchMarkOnTheGround()
    {
        LevelScene.Open();
        GameObject ground = GameObject.Find("Ground");
        GameObject shot = new GameObject("Rocket");
        shot.transform.position = new Vector3(0, 5, 0);
        shot.AddComponent<BoxCollider>().size = Vector3.one * 0.2f;
        Rigidbody body = shot.AddComponent<Rigidbody>();
        // Without gravity, a velocity of (0, -20, 20) from y 5 meets the ground after 0.25 s and 5
        // m forward, which is the z range checked for the blast.
        body.useGravity = false;
        body.velocity = new Vector3(0, -20, 20);
        rocket r = shot.AddComponent<rocket>();
        r.detonator = Asset("Detonator");
        r.scorchMark = Asset("Scorch Mark");

        EngineHost.Run(0.5f);
        Assert.True(r == null);
        Transform blast = Clones("Detonator").Single().transform;
        Assert.InRange(blast.position.y, -0.01f, 0.01f);
        Assert.InRange(blast.position.z, 4.7f, 5.3f);
        // Blast and scorch mark are expected aligned with the ground normal, here straight up.
        Assert.InRange(Vector3.Distance(blast.up, Vector3.up), 0, 1e-3f);
        Transform mark = Clones("Scorch Mark").Single().transform;
        Assert.Same(ground.transform, mark.parent);
        Assert.InRange(Vector3.Distance(mark.up, Vector3.up), 0, 1e-3f);
    }

    [Fact]
    public void ShrinkingStartsAfterItsTimerAndTheObjectGoesAwayAtItsDeadline()
    {
        LevelScene.Open();
        Transform[] pieces = { new GameObject("Piece A").transform, new GameObject("Piece B").transform };
        GameObject debris = new GameObject("Debris");
        Shrinker shrinker = debris.AddComponent<Shrinker>();
        // Private fields: a 1 s wait before shrinking, and deactivation at 3 s.
        Set(shrinker, "timer", 1f);
        Set(shrinker, "shrinkRate", 2f);
        Set(shrinker, "timeToDeactivate", 3f);
        Set(shrinker, "Objs", pieces);
        EngineHost.Run(0.9f);
        Assert.Equal(Vector3.one, pieces[1].localScale);
        // A hundredth of what is left goes each 0.02 s frame: 0.99^50 after one second of shrinking.
        EngineHost.Run(1.1f);
        Assert.InRange(pieces[0].localScale.x, 0.59f, 0.62f);
        Assert.Equal(pieces[0].localScale, pieces[1].localScale);
        // Still active at 2 s, inactive by 3.1 s, either side of the 3 s deadline.
        Assert.True(debris.activeSelf);
        EngineHost.Run(1.1f);
        Assert.False(debris.activeSelf);
    }

    [Fact]
    public void AVineArrowTrapsTheNpcItHitsInAPrisonThatPuffsAwayAfterHalfTheTrapTime()
    {
        LevelScene.Open();
        AI npc = LevelScene.AddEnemy("Raider", new Vector3(0, 0, 10));
        // The torso child carries the collider and LocationDamage that the arrow meets, 1 m up the
        // NPC.
        GameObject torso = new GameObject("Torso") { layer = 13 };
        torso.transform.SetParent(npc.transform, false);
        torso.transform.localPosition = Vector3.up;
        torso.AddComponent<BoxCollider>().size = Vector3.one * 0.5f;
        torso.AddComponent<LocationDamage>();
        GameObject prison = Asset("Vine Prison");
        prison.AddComponent<deFrost>().poffParticles = Asset("Leaves Puff");
        EngineHost.Frames(2);

        GameObject arrow = new GameObject("Vine Arrow");
        // The trigger arrow starts inside the torso, so it overlaps at once without flying.
        arrow.transform.position = torso.transform.position;
        arrow.AddComponent<BoxCollider>().isTrigger = true;
        arrow.AddComponent<Rigidbody>().useGravity = false;
        vinePrisonSpawn vines = arrow.AddComponent<vinePrisonSpawn>();
        // With trapped 2 the prison is expected gone between 0.9 and 1.1 s, half the trap time.
        vines.trapped = 2;
        vines.VinePrison = prison;
        EngineHost.Frames(2);
        GameObject trap = Clones("Vine Prison").Single();
        // The prison clone is expected under the NPC's root, not under the torso that was hit.
        Assert.Same(npc.transform, trap.transform.parent);
        EngineHost.Run(0.9f);
        Assert.True(trap != null);
        Assert.Empty(Clones("Leaves Puff"));
        EngineHost.Run(0.2f);
        Assert.True(trap == null);
        Assert.Equal(npc.transform.position, Clones("Leaves Puff").Single().transform.position);
    }

    [Fact]
    public void ShootingTheShieldPillarsHalvesThenDropsTheKingsShieldAndOnlyThenTheKingTakesHits()
    {
        LevelScene level = LevelScene.Open();
        AI king = LevelScene.AddEnemy("Island King", new Vector3(0, 0, 30));
        CharacterDamage body = king.CharacterDamageComponent;
        body.isKing = true;
        IslandKing shields = king.gameObject.AddComponent<IslandKing>();
        GameObject full = Child("Full Shield", king.transform), half = Child("Half Shield", king.transform);
        // Shield state set by reflection: two shields, with the full shield object showing first
        // and the half shield after the first pillar falls.
        Set(shields, "hasShield", true);
        Set(shields, "shieldCount", 2);
        Set(shields, "fullShield", full);
        Set(shields, "halfShield", half);
        GameObject[] pillars = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            pillars[i] = new GameObject("Shield Pillar " + i);
            pillars[i].transform.position = new Vector3(20 + i, 0, 0);
            pillars[i].AddComponent<BoxCollider>();
            pillars[i].AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
            // Each pillar has 5 health, within one pistol shot, and points at the king's
            // IslandKing.
            pillars[i].AddComponent<BreakablePart>().health = 5;
            Set(pillars[i].AddComponent<ShieldPillar>(), "islandKing_ref", shields);
        }
        EngineHost.Frames(5);
        level.weapons.StartWeaponSelect(LevelScene.Pistol);
        EngineHost.Run(0.5f);
        Assert.True(full.activeSelf);
        Assert.False(half.activeSelf);

        Transform cam = Camera.main.transform;
        // Puts the target on the camera's line of sight 8 m ahead, lowered by offset. For the
        // king, an offset of up puts the aimed point 1 m up its body. It then fires one shot and
        // waits 0.6 s.
        void Shoot(GameObject target, Vector3 offset)
        {
            target.transform.position = cam.position + cam.forward * 8f - offset;
            EngineHost.Press("Fire");
            EngineHost.Step();
            EngineHost.Release("Fire");
            EngineHost.Run(0.6f);
        }
        Shoot(king.gameObject, Vector3.up);
        // Still 100 while the shields stand.
        Assert.Equal(100, body.hitPoints);
        // Put back out of the line of fire before the pillars are shot.
        king.transform.position = new Vector3(0, 0, 30);

        Shoot(pillars[0], Vector3.zero);
        Assert.True(pillars[0] == null);
        Assert.Equal(1, shields.ShieldCount);
        Assert.False(full.activeSelf);
        Assert.True(half.activeSelf);
        Shoot(pillars[1], Vector3.zero);
        Assert.Equal(0, shields.ShieldCount);
        Assert.False(half.activeSelf);

        Shoot(king.gameObject, Vector3.up);
        // With no shields left, the same shot takes 10 hit points.
        Assert.Equal(90, body.hitPoints);

        // A king with no shield objects set loses its shields all the same as its pillars fall.
        IslandKing bare = Child("Bare King", null).AddComponent<IslandKing>();
        Set(bare, "shieldCount", 2);
        // These pillars are bare objects, so destroying them takes the place of shooting them.
        pillars = new[] { Child("Pillar", null), Child("Pillar", null) };
        foreach (GameObject pillar in pillars) Set(pillar.AddComponent<ShieldPillar>(), "islandKing_ref", bare);
        EngineHost.Step();
        foreach (GameObject pillar in pillars) Object.Destroy(pillar);
        EngineHost.Step();
        Assert.Equal(0, bare.ShieldCount);
    }

    [Fact]
    public void APanningCameraStartsAtItsStartWaitsThenGlidesToItsEndAndStops()
    {
        LevelScene.Open();
        Camera view = null;
        Transform from = null, to = null;
        EngineHost.BuildScene(() =>
        {
            view = new GameObject("Panning Camera").AddComponent<Camera>();
            from = new GameObject("Start").transform;
            from.position = new Vector3(0, 10, 0);
            to = new GameObject("End").transform;
            to.position = new Vector3(0, 10, 20);
            CameraPanning pan = view.gameObject.AddComponent<CameraPanning>();
            pan.waitTime = 1;
            // speed 5 and the camera and end transforms are private fields, set by reflection
            // inside BuildScene.
            Set(pan, "speed", 5f);
            Set(pan, "cam", view);
            Set(pan, "startPos", from);
            Set(pan, "endPos", to);
        });
        Assert.Equal(from.position, view.transform.position);
        EngineHost.Run(0.9f);
        Assert.Equal(from.position, view.transform.position);
        EngineHost.Run(2.1f);
        // At 3 s, after the 1 s wait, about 2 s at 5 per second gives 10 m along the 20 m path;
        // the 9 to 10.5 range allows for frame timing.
        Assert.InRange(view.transform.position.z, 9f, 10.5f);
        EngineHost.Run(4);
        // By 7 s the camera has reached the end exactly and stays there.
        Assert.Equal(to.position, view.transform.position);
    }

    [Fact]
    public void AWatcherFacesThePlayersCameraAtOnceOrTurnsUprightTowardItWithDamping()
    {
        LevelScene level = LevelScene.Open();
        GameObject statue = new GameObject("Statue"), totem = new GameObject("Totem");
        statue.transform.position = new Vector3(10, 5, 10);
        totem.transform.position = new Vector3(-10, 5, 0);
        statue.AddComponent<LookAtPlayer>();
        LookAtPlayer upright = totem.AddComponent<LookAtPlayer>();
        // neutral_Y is expected to keep the totem upright, and damping 2 to make it turn
        // gradually.
        Set(upright, "neutral_Y", true);
        Set(upright, "damping", 2f);
        Transform cam = Camera.main.transform;
        EngineHost.Step();
        Assert.InRange(Vector3.Angle(statue.transform.forward, cam.position - statue.transform.position), 0, 0.1f);
        // After one step the totem is still 10 to 89 degrees off +x, the level direction toward
        // the camera's side, so it has not snapped around.
        Assert.InRange(Vector3.Angle(totem.transform.forward, Vector3.right), 10, 89);

        EngineHost.Run(3);
        // After 3 s it faces +x within a degree, with its up axis still world up.
        Assert.InRange(Vector3.Angle(totem.transform.forward, Vector3.right), 0, 1);
        Assert.InRange(Vector3.Angle(totem.transform.up, Vector3.up), 0, 0.01f);
    }
}
