/*
 * Update decides each frame whether the weapon may fire: button held, a non-zero wepIndex, no
 * reload or swing in progress, and for guns a loaded round. A gun shot goes through FireShot and a
 * melee strike through the MeleeSwing coroutine, and both hand each ray hit to HitTarget, which
 * finds what was struck and damages it. The reloading and meleeActive flags are set and cleared by
 * the coroutines. The stat fields hold copies of the save inventory's numbers, so
 * UpdateWeaponValues must run after those change.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// One of the player's weapons. While the fire button is held it fires fireRate times a second: a
/// ranged weapon spends a round and casts projectileCount rays from the main camera over range, a
/// melee weapon swings and strikes after meleeSwingDelay. The stats live in the weapon save inventory.
/// </summary>
public class WeaponBehavior : MonoBehaviour
{
    [Header("Identity")]
    [Tooltip("Item id of the weapon; 0 is unarmed")]
    public int wepIndex;
    [Tooltip("Index of this weapon in PlayerWeapons.weaponOrder")]
    public int weaponNumber;

    [Header("Ownership")]
    public bool haveWeapon;
    public bool isMelee;
    public bool droppable = true;
    public bool dropWillDupe;
    public bool addsToTotalWeaps = true;

    [Header("Ammo")]
    [Tooltip("Rounds carried, the loaded clip included")]
    public int ammo;
    public int maxAmmo;
    public int bulletsPerClip = 10;
    [Tooltip("Rays cast by one shot")]
    public int projectileCount = 1;

    [Header("Stats")]
    public int damage = 10;
    public int force = 2;
    [Tooltip("Shots or swings per second")]
    public float fireRate = 2f;
    public float range = 100f;
    public float reloadTime = 1.5f;
    public float reloadAnimSpeed = 1f;
    [Tooltip("Random deviation of each ray from the aim")]
    public float shotSpread;
    [Tooltip("Recoil in degrees: up, random sideways, and to the right")]
    public float viewClimbUp;
    public float viewClimbSide;
    public float viewClimbRight;
    public bool burnsEnemies;
    public bool onlyBlockMelee;
    [SerializeField]
    private float burnTime = 5f;

    [Header("Melee")]
    [Tooltip("Seconds from the start of a swing to the strike")]
    public float meleeSwingDelay;
    public bool meleeActive;

    [Header("State")]
    public bool shooting;

    /// <summary>
    /// Physics.DefaultRaycastLayers with bit 11 cleared, so rays pass through that layer as if it
    /// were empty.
    /// </summary>
    [SerializeField]
    [Tooltip("Layers a shot can strike; the player (layer 11) is left out")]
    private LayerMask hitMask = Physics.DefaultRaycastLayers & ~(1 << 11);

    private PlayerWeapons playerWeapons;
    private InputControl input;
    private InventoriesItems invItems;
    /// <summary>
    /// Rounds in the loaded clip, never more than ammo; a gun fires only while this is above zero.
    /// </summary>
    private int bulletsLeft;
    private float nextFireTime;
    private bool reloading;

    void Awake()
    {
        // A weapon carrying fewer rounds than a clip starts with them all loaded: bulletsPerClip
        // 10 and ammo 4 give 4.
        bulletsLeft = Mathf.Min(bulletsPerClip, ammo);
    }

    void Start()
    {
        playerWeapons = FindObjectOfType<PlayerWeapons>();
        input = playerWeapons.FPSPlayerComponent.InputComponent;
        // Without a tagged database object invItems stays null, and the play time and ammo writes
        // to the save inventory are skipped.
        GameObject database = GameObject.FindGameObjectWithTag("Database");
        if (database)
        {
            invItems = database.GetComponent<DatabaseComponents>().invItems_ref;
        }
    }

    void OnDisable()
    {
        // Putting the weapon away stops its swing and reload coroutines.
        shooting = false;
        meleeActive = false;
        reloading = false;
    }

    void Update()
    {
        // Time held, for the most used weapon statistic (empty hands are no weapon).
        if (invItems && wepIndex != 0)
        {
            // Summed per frame into this weapon's slot of the first save inventory; while paused
            // it adds nothing, as Time.deltaTime is then zero.
            invItems.weaponsSaveInventory[0].weaponPlayTime[wepIndex] += Time.deltaTime;
        }

        bool ready = wepIndex != 0 && !reloading && !meleeActive && (isMelee || bulletsLeft > 0);
        // Rewritten every frame, so shooting reads true only while the button is held and firing
        // is possible; a timeScale of zero blocks it.
        shooting = ready && input.fireHold && Time.timeScale > 0f;
        if (shooting && Time.time >= nextFireTime)
        {
            // The next time counts from now, not from the last shot: fireRate 2 gives at least 0.5
            // s between shots, more when frames land late.
            nextFireTime = Time.time + 1f / fireRate;
            if (isMelee)
            {
                StartCoroutine(MeleeSwing());
            }
            else
            {
                FireShot();
            }
        }

        // An empty clip with rounds left starts a reload by itself; the reloading flag keeps a
        // second one from starting on the next frame.
        if (!isMelee && !reloading && bulletsLeft == 0 && ammo > 0)
        {
            StartCoroutine(Reload());
        }
    }

    void FireShot()
    {
        // ammo includes the loaded clip, so both counts drop by one round per shot, not per ray.
        ammo--;
        bulletsLeft--;
        if (invItems)
        {
            invItems.weaponsSaveInventory[0].ammoList[wepIndex] = ammo;
        }

        Transform cam = Camera.main.transform;
        // At least one ray is cast even when projectileCount is zero or below.
        for (int i = 0; i < Mathf.Max(projectileCount, 1); i++)
        {
            // Each axis offset is random within plus or minus shotSpread and is added to the unit
            // forward vector before normalizing, so with shotSpread 0.1 a ray strays at most about
            // 9 degrees; every ray gets its own offset.
            Vector3 spread = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)) * shotSpread;
            Vector3 direction = (cam.forward + spread).normalized;
            RaycastHit hit;
            // Trigger colliders are ignored, and only the first solid collider along each ray is
            // struck.
            if (Physics.Raycast(cam.position, direction, out hit, range, hitMask, QueryTriggerInteraction.Ignore))
            {
                HitTarget(hit, direction);
            }
        }

        if (playerWeapons.FPSPlayerComponent.MouseLookComponent)
        {
            // The sideways kick is random within plus or minus viewClimbSide, plus viewClimbRight:
            // side 1 and right 0.5 give a turn between -0.5 and 1.5 degrees.
            playerWeapons.FPSPlayerComponent.MouseLookComponent.Kick(viewClimbUp, Random.Range(-viewClimbSide, viewClimbSide) + viewClimbRight);
        }
    }

    /// <summary>
    /// meleeActive stays true from the start of the swing until the strike.
    /// </summary>
    IEnumerator MeleeSwing()
    {
        // Set first so Update sees the weapon busy and starts no second swing during the delay,
        // even when the delay is longer than 1/fireRate.
        meleeActive = true;
        yield return new WaitForSeconds(meleeSwingDelay);

        // The strike aims where the camera looks at the end of the delay, not where it looked when
        // the swing began.
        Transform cam = Camera.main.transform;
        RaycastHit hit;
        if (Physics.Raycast(cam.position, cam.forward, out hit, range, hitMask, QueryTriggerInteraction.Ignore))
        {
            HitTarget(hit, cam.forward);
        }
        meleeActive = false;
    }

    IEnumerator Reload()
    {
        reloading = true;
        yield return new WaitForSeconds(reloadTime);
        // Loads a full clip or whatever rounds remain: ammo 25 and a clip of 10 give 10, ammo 4
        // gives 4. The wait runs on scaled time.
        bulletsLeft = Mathf.Min(bulletsPerClip, ammo);
        reloading = false;
    }

    /// <summary>
    /// Hands the damage to whatever the ray struck: an armour part, an NPC hit box or body, one of
    /// the breakable, harvestable and boss parts, a crate, barrel, apple or fractured chunk. NPCs
    /// also get the push and, with burnsEnemies, fire.
    /// </summary>
    void HitTarget(RaycastHit hit, Vector3 direction)
    {
        Collider col = hit.collider;
        Transform player = playerWeapons.FPSPlayerComponent.transform;
        CharacterDamage npc = null;
        AI burnTarget = null;

        // Checks run in order and only the first match is damaged. The first three look only at
        // the struck collider itself, so a hit box is found before the CharacterDamage above it.
        if (col.GetComponent<CustomPartsEnemyDamage>())
        {
            col.GetComponent<CustomPartsEnemyDamage>().ApplyDamage(damage, direction, player.position, player, true, false);
        }
        else if (col.GetComponent<customColShot>())
        {
            col.GetComponent<customColShot>().Hit();
            // customColShot only reports the hit; the damage is applied below through the enemy it
            // names.
            npc = col.GetComponent<customColShot>().curEnemyDmg;
        }
        else if (col.GetComponent<LocationDamage>())
        {
            // The hit box records the body part and scales the damage for it.
            col.GetComponent<LocationDamage>().ApplyDamage(damage, direction, player.position, player, true, false, hit.rigidbody, force);
            // This call has already applied the damage, so npc stays null and the NPC is not
            // damaged a second time below; only the fire target is kept.
            burnTarget = col.GetComponent<LocationDamage>().AIComponent;
        }
        else if (col.GetComponentInParent<CharacterDamage>())
        {
            npc = col.GetComponentInParent<CharacterDamage>();
        }
        else if (col.GetComponentInParent<DragonEnemyDamage>())
        {
            col.GetComponentInParent<DragonEnemyDamage>().ApplyDamage(damage);
        }
        else if (col.GetComponentInParent<ShardEnemy>())
        {
            col.GetComponentInParent<ShardEnemy>().ApplyDamage(damage);
        }
        else if (col.GetComponentInParent<Totem_AI>())
        {
            col.GetComponentInParent<Totem_AI>().Hp -= damage;
        }
        else if (col.GetComponentInParent<StoreGuy>())
        {
            col.GetComponentInParent<StoreGuy>().Takehit(damage);
        }
        else if (col.GetComponentInParent<DestructibleDetailedCollider>())
        {
            col.GetComponentInParent<DestructibleDetailedCollider>().TakeDamage(damage);
        }
        else if (col.GetComponentInParent<BreakablePart>())
        {
            col.GetComponentInParent<BreakablePart>().ApplyDamage(damage);
        }
        else if (col.GetComponentInParent<BridgeTree>())
        {
            col.GetComponentInParent<BridgeTree>().ApplyDamage(damage);
        }
        else if (col.GetComponentInParent<HarvestingCollider>())
        {
            col.GetComponentInParent<HarvestingCollider>().SubstractHP(damage);
        }
        else if (col.GetComponent<ExplosiveObject>())
        {
            col.GetComponent<ExplosiveObject>().ApplyDamage(damage);
        }
        else if (col.GetComponent<BreakableObject>())
        {
            col.GetComponent<BreakableObject>().ApplyDamage(damage);
        }
        else if (col.GetComponent<AppleFall>())
        {
            col.GetComponent<AppleFall>().ApplyDamage(damage);
        }
        else if (col.GetComponent<FracturedChunk>())
        {
            col.GetComponent<FracturedChunk>().Impact(hit.point, damage, 0f, false);
        }
        else if (hit.rigidbody)
        {
            // Only when nothing above matched does a rigidbody get a plain impulse of direction
            // times force.
            hit.rigidbody.AddForce(direction * force, ForceMode.Impulse);
        }

        if (npc)
        {
            npc.ApplyDamage(damage, direction, player.position, player, true, false, hit.rigidbody, force);
            // The AI is taken from the object holding CharacterDamage; where there is none it is
            // null and no fire is applied.
            burnTarget = npc.GetComponent<AI>();
        }
        // Only a survivor catches fire.
        if (burnsEnemies && burnTarget && burnTarget.CharacterDamageComponent.hitPoints > 0f)
        {
            burnTarget.Burn(burnTime);
        }
    }

    /// <summary>
    /// Re-reads this weapon's stats and ammo from the weapon save inventory, after upgrades, level-ups
    /// and when the weapon is drawn.
    /// </summary>
    public void UpdateWeaponValues()
    {
        if (!invItems)
        {
            // Covers a call made before Start has found the database; this path needs an object
            // tagged Database to exist.
            invItems = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>().invItems_ref;
        }
        InventoriesItems.WeaponsSaveInventory save = invItems.weaponsSaveInventory[0];

        // Every stat is indexed by wepIndex in the first save inventory, the same slot FireShot
        // writes ammo to.
        damage = save.damage[wepIndex];
        force = save.force[wepIndex];
        fireRate = save.fireRate[wepIndex];
        range = save.range[wepIndex];
        ammo = save.ammoList[wepIndex];
        bulletsPerClip = save.clipSize[wepIndex];
        maxAmmo = save.maxAmmo[wepIndex];
        reloadTime = save.reloadTime[wepIndex];
        reloadAnimSpeed = save.reloadAnimTime[wepIndex];
        projectileCount = save.projectilecount[wepIndex];
        shotSpread = save.shotSpread[wepIndex];
        viewClimbUp = save.viewClimbUp[wepIndex];
        viewClimbSide = save.viewClimbSide[wepIndex];
        viewClimbRight = save.viewClimbRight[wepIndex];
        burnsEnemies = save.burnsEnemies[wepIndex];
        onlyBlockMelee = save.onlyBlockMelee[wepIndex];

        // Can only lower the loaded rounds, never raise them: 8 loaded with ammo 5 and a clip of
        // 10 leaves 5, and a larger clip stays partly empty until the clip runs out and reloads.
        bulletsLeft = Mathf.Min(bulletsLeft, Mathf.Min(ammo, bulletsPerClip));
    }
}
