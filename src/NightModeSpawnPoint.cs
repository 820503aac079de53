/*
 * Places night enemies around one point in the scene, by a plain spawn, a ground spawn delayed
 * behind an earth-crack effect, or a tougher spawn delayed behind a warp effect. The
 * NightModeSpawner sets isInView on every point and then calls SpawnChecker or SpawnTougherEnemy
 * on the nearest one. SpawnChecker may hand the work to one of two neighbouring points instead.
 * Spawns raise the static nightEnemySpawnedEvent, which puts every point on cooldown and lets the
 * spawner count the enemy and start its own timed cooldown. The spawner's end-of-cooldown and
 * explode events clear each point's cooldown again.
 */
using UnityEngine;
using System.Collections;

public class NightModeSpawnPoint : MonoBehaviour
{
    [Header("Set Normal spawning enemies")]
    [SerializeField] private GameObject[] enemyToSpawn;

    [Header("Set Ground spawning enemies")]
    [SerializeField] private GameObject[] groundEnemy;

    [Header("Set Tougher enemies")]
    [SerializeField] private GameObject[] tougherEnemy;

    /// <summary>
    /// SpawnChecker reads indices 0 and 1 in two of its four cases, so it needs at least two
    /// entries there; entries past index 1 are not read.
    /// </summary>
    [Header("Add 2 nearby spawnpoints")]
    [SerializeField] private NightModeSpawnPoint[] otherSpawnPoints;

    /// <summary>
    /// Chooses the ground spawn (earth crack, then ground enemy) over a plain spawn, and steers
    /// which neighbour SpawnChecker hands off to.
    /// </summary>
    public bool preferGroundSpawn;


    //---------------------------------------------

    [Header("Reference variables, do not touch")]
    public bool isInView;
    /// <summary>
    /// Set by this point's own spawns and, through OnCoolDown, by any point's spawn event; cleared
    /// only by ResetVariables. While it is true SpawnRandomEnemy does nothing, but the ground and
    /// tougher coroutines do not check it.
    /// </summary>
    [SerializeField] [Header("Cooldown checker to allow spawning")] private bool onCooldown;
    private bool checkedOnce;


    /// <summary>
    /// A single effect object per point, moved to each ground spawn and re-enabled, so a second
    /// ground spawn here restarts the same effect.
    /// </summary>
    [SerializeField] [Header("Earth Crack Obj")] private GameObject earthCrack;
    [SerializeField] [Header("Warp Obj")] private GameObject warpVFX;
    private NightModeSpawner nightMode_ref;
    private Transform nightEnemyContainer;


    //---------------------------------------------

    [Header("Gizmos Section")]
    [SerializeField] private bool showGizmosAlways;
    [SerializeField] private Color gizmoColour;
    [SerializeField] private Vector3 gizmoBoxSize;
    [SerializeField] private Color gizmoColourSphere;
    [SerializeField] private float gizmoSphereSize;



    //---------------------------------------------

    public delegate void NightEnemySpawned();
    /// <summary>
    /// Raised by each plain or tougher spawn after instantiation, and at the start of each ground
    /// spawn. Handlers include every point's OnCoolDown and the spawner's StartCooldown, so one
    /// raise blocks all points and counts one enemy as alive.
    /// </summary>
    public static event NightEnemySpawned nightEnemySpawnedEvent;


    void Start()
    {
        // Caches the spawner and its enemy container once; every spawn below parents the new enemy
        // under this container.
        nightMode_ref = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>().night_ref;
        nightEnemyContainer = nightMode_ref.nightEnemiesContainer_T;
        // Subscribed once per spawn point and removed in OnDestroy.
        nightEnemySpawnedEvent += OnCoolDown;
        // Either spawner event clears this point's cooldown, which lets SpawnRandomEnemy act
        // again.
        NightModeSpawner.endNightCooldownEvent += ResetVariables;
        NightModeSpawner.explodeEnemiesEvent += ResetVariables;
    }

    void OnDestroy()
    {
        nightEnemySpawnedEvent -= OnCoolDown;
        NightModeSpawner.endNightCooldownEvent -= ResetVariables;
        NightModeSpawner.explodeEnemiesEvent -= ResetVariables;
    }



    /// <summary>
    /// Picks who spawns from this point's two flags: in view and ground-preferring, or out of view
    /// and plain, spawns here; the two mixed cases try neighbours first. The four cases cover every
    /// flag combination and exclude each other, so exactly one runs per call.
    /// </summary>
    public void SpawnChecker()
    {
        if(isInView && preferGroundSpawn)
        {
            SpawnRandomEnemy();
        }
        else if(!isInView && !preferGroundSpawn)
        {
            SpawnRandomEnemy();
        }
        // In view but plain: an in-view ground neighbour wins (index 0 before 1), then an in-view
        // plain neighbour. For example, with neighbour 0 out of view and neighbour 1 in view and
        // ground-preferring, neighbour 1 runs its ground coroutine. If no neighbour matches,
        // nothing spawns on this call.
        if(isInView && !preferGroundSpawn)
        {
            if(otherSpawnPoints[0].isInView && otherSpawnPoints[0].preferGroundSpawn)
            {
                // Started on the neighbour so the coroutine belongs to that object;
                // SpawnGroundEnemyCo itself checks no cooldown.
                otherSpawnPoints[0].StartCoroutine(otherSpawnPoints[0].SpawnGroundEnemyCo());
                return;
            }
            else if(otherSpawnPoints[1].isInView && otherSpawnPoints[1].preferGroundSpawn)
            {
                otherSpawnPoints[1].StartCoroutine(otherSpawnPoints[1].SpawnGroundEnemyCo());
                return;
            }
            else if(otherSpawnPoints[0].isInView && !otherSpawnPoints[0].preferGroundSpawn)
            {
                otherSpawnPoints[0].SpawnRandomEnemy();
                return;
            }
            else if(otherSpawnPoints[1].isInView && !otherSpawnPoints[1].preferGroundSpawn)
            {
                otherSpawnPoints[1].SpawnRandomEnemy();
                return;
            }
        }

        // Out of view and ground-preferring: an in-view ground neighbour wins, then an out-of-view
        // ground neighbour through SpawnRandomEnemy, which starts its ground coroutine only when
        // that neighbour is off cooldown. Otherwise this point spawns a ground enemy itself.
        if(!isInView && preferGroundSpawn)
        {
            if(otherSpawnPoints[0].isInView && otherSpawnPoints[0].preferGroundSpawn)
            {
                otherSpawnPoints[0].StartCoroutine(otherSpawnPoints[0].SpawnGroundEnemyCo());
                return;
            }
            else if(otherSpawnPoints[1].isInView && otherSpawnPoints[1].preferGroundSpawn)
            {
                otherSpawnPoints[1].StartCoroutine(otherSpawnPoints[1].SpawnGroundEnemyCo());
                return;
            }
            else if(!otherSpawnPoints[0].isInView && otherSpawnPoints[0].preferGroundSpawn)
            {
                otherSpawnPoints[0].SpawnRandomEnemy();
                return;
            }
            else if(!otherSpawnPoints[1].isInView && otherSpawnPoints[1].preferGroundSpawn)
            {
                otherSpawnPoints[1].SpawnRandomEnemy();
                return;
            }
            else
            {
                StartCoroutine(SpawnGroundEnemyCo());
                return;
            }
        }
    }


//----------------------------------------------

    IEnumerator CheckSpawnOtherSpawnPointsCo()
    {
        // Asks neighbour 0, waits half a second, then asks neighbour 1 only if no spawn event has
        // put this point on cooldown in the meantime.
        if(onCooldown == false)
        {
            otherSpawnPoints[0].SpawnChecker();
        }
        yield return new WaitForSeconds(0.5f);
        if(onCooldown == false)
        {
            otherSpawnPoints[1].SpawnChecker();
        }
    }


    /// <summary>
    /// Offsets X and Z by up to 5 units at this point's height; e.g. offsets (-2.3, 4.1) from (10,
    /// 0, 10) give (7.7, 0, 14.1).
    /// </summary>
    public void SpawnRandomEnemy()
    {
        float randomDistanceX = Random.Range(-5f,5f);
        float randomDistanceZ = Random.Range(-5f,5f);
        Vector3 randomPoint;
        GameObject enemy;
        int randomInt;
        GameObject randomEnemy;
        randomPoint = new Vector3(transform.position.x + randomDistanceX, transform.position.y, transform.position.z + randomDistanceZ);

        // A ground-preferring point hands off to the ground coroutine, which draws its own offset
        // and ignores the point computed above.
        if(preferGroundSpawn == true && onCooldown == false)
        {
            StartCoroutine(SpawnGroundEnemyCo());
        }

        if(preferGroundSpawn == false && onCooldown == false)
        {
            // Nothing spawns when the array is empty; with one entry no random draw is made.
            if(enemyToSpawn.Length == 1)
            {
                enemy = Instantiate(enemyToSpawn[0], randomPoint, Quaternion.identity) as GameObject;

                enemy.GetComponent<CharacterDamage>().isNight = true;
                enemy.transform.parent = nightEnemyContainer;
                onCooldown = true;
                // The spawner's handler then raises enemiesAlive and starts its cooldown, and
                // every point goes on cooldown.
                nightEnemySpawnedEvent();
            }
            if(enemyToSpawn.Length > 1)
            {
                // Integer Random.Range excludes the upper bound, so a length of 3 yields 0, 1 or
                // 2.
                randomInt = Random.Range(0,enemyToSpawn.Length);
                randomEnemy = Instantiate(enemyToSpawn[randomInt], randomPoint, Quaternion.identity) as GameObject;

                randomEnemy.GetComponent<CharacterDamage>().isNight = true;
                randomEnemy.transform.parent = nightEnemyContainer;
                onCooldown = true;
                nightEnemySpawnedEvent();
            }
        }
    }

    public IEnumerator SpawnGroundEnemyCo()
    {
        // Raised before the 0.5 s delay, so all points and the spawner are already on cooldown
        // while the crack shows, and the spawner requests nothing meanwhile. No second raise
        // follows the instantiation below.
        nightEnemySpawnedEvent();

        float randomDistanceX = Random.Range(-5f,5f);
        float randomDistanceZ = Random.Range(-5f,5f);
        Vector3 randomPoint = new Vector3(transform.position.x + randomDistanceX, transform.position.y, transform.position.z + randomDistanceZ);

        if(earthCrack != null)
        {
            // Turned off first so that enabling it again restarts the effect, even if an earlier
            // crack is still showing.
            if(earthCrack.activeSelf == true)
            {
                earthCrack.SetActive(false);
            }
            earthCrack.transform.position = randomPoint;
            earthCrack.SetActive(true);
        }

        yield return new WaitForSeconds(0.5f);

        if(groundEnemy.Length == 1)
        {
            GameObject enemy = Instantiate(groundEnemy[0], randomPoint, Quaternion.identity) as GameObject;

            enemy.GetComponent<CharacterDamage>().isNight = true;
            enemy.transform.parent = nightEnemyContainer;
            onCooldown = true;
        }

        if(groundEnemy.Length > 1)
        {
            int randomInt = Random.Range(0,groundEnemy.Length);
            GameObject enemy = Instantiate(groundEnemy[randomInt], randomPoint, Quaternion.identity) as GameObject;

            enemy.GetComponent<CharacterDamage>().isNight = true;
            enemy.transform.parent = nightEnemyContainer;
            onCooldown = true;
        }

    }


    public void SpawnTougherEnemy()
    {
        StartCoroutine(SpawnTougherEnemyCo());
    }
    /// <summary>
    /// Shows the warp effect at a random point, waits 1.5 s, then spawns. Unlike the ground spawn,
    /// the event is raised only after the enemy exists, so the spawner is not on cooldown during
    /// the wait.
    /// </summary>
    private IEnumerator SpawnTougherEnemyCo()
    {
        float randomDistanceX = Random.Range(-5f,5f);
        float randomDistanceZ = Random.Range(-5f,5f);
        Vector3 randomPoint = new Vector3(transform.position.x + randomDistanceX, transform.position.y, transform.position.z + randomDistanceZ);

        if(warpVFX != null)
        {
            if(warpVFX.activeSelf == true)
            {
                warpVFX.SetActive(false);
            }
            warpVFX.transform.position = randomPoint;
            warpVFX.SetActive(true);
        }

        yield return new WaitForSeconds(1.5f);

        if(tougherEnemy.Length == 1)
        {
            GameObject enemy = Instantiate(tougherEnemy[0], randomPoint, Quaternion.identity) as GameObject;

            enemy.GetComponent<CharacterDamage>().isNight = true;
            enemy.transform.parent = nightEnemyContainer;
            onCooldown = true;
            nightEnemySpawnedEvent();
        }

        if(tougherEnemy.Length > 1)
        {
            int randomInt = Random.Range(0,tougherEnemy.Length);
            GameObject enemy = Instantiate(tougherEnemy[randomInt], randomPoint, Quaternion.identity) as GameObject;

            enemy.GetComponent<CharacterDamage>().isNight = true;
            enemy.transform.parent = nightEnemyContainer;
            onCooldown = true;
            nightEnemySpawnedEvent();
        }
    }

//------------------------------------------------------

    private void OnCoolDown()
    {
        // Runs on every point whenever any point raises the spawn event.
        onCooldown = true;
    }

    /// <summary>
    /// Called on the spawner's end-of-cooldown and explode events.
    /// </summary>
    private void ResetVariables()
    {
        onCooldown = false;
        checkedOnce = false;
    }

    //----------------------------------------------------------------

    void OnDrawGizmos()
    {
        // With showGizmosAlways set, the shapes draw at all times. Otherwise OnDrawGizmosSelected
        // draws them only while this object is selected, so exactly one of the two methods draws.
        if(showGizmosAlways == true)
        {
            Gizmos.color = gizmoColour;
            Gizmos.DrawCube(transform.position, gizmoBoxSize);
            Gizmos.color = gizmoColourSphere;
            Gizmos.DrawSphere(transform.position, gizmoSphereSize);
        }
    }

    void OnDrawGizmosSelected()
    {
        if(showGizmosAlways == false)
        {
            Gizmos.color = gizmoColour;
            Gizmos.DrawCube(transform.position, gizmoBoxSize);
            Gizmos.color = gizmoColourSphere;
            Gizmos.DrawSphere(transform.position, gizmoSphereSize);
        }
    }
}
