/*
 * Runs night mode. While it is night, a coroutine state machine measures the player's squared
 * distance to every spawn point and whether each point is on screen, asks the nearest point for an
 * enemy, then waits for the cooldown to pass. Events from other components drive it: day/night
 * events switch it, the spawn event starts the cooldown and raises enemiesAlive, the death event
 * lowers it, and maxEnemiesAlive caps further spawning. After a number of normal requests a
 * tougher enemy is requested instead, and ending the night fires the explode event again for as
 * long as new enemies have been counted. It also places the island king on the nearest point and
 * restores a saved stone king at startup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class NightModeSpawner : MonoBehaviour
{
    /// <summary>
    /// Measure decides whether to spawn; Wait idles in 0.5 s steps until the cooldown clears.
    /// </summary>
    public enum NightState
    {
        Measure,
        Wait
    }

    /// <summary>
    /// A text copy of _state, for display in the Inspector only.
    /// </summary>
    [SerializeField][Header("Night Mode FSM current State")] private string currentState;
    NightState _state = NightState.Measure;

    /// <summary>
    /// Parallel lists: entry i of each belongs to spawnPoints[i]. GetDistance writes pointDistance
    /// and camVector by index, so both must hold at least as many entries as spawnPoints.
    /// </summary>
    [Header("Set the same ammount of obj count on all arrays below:")]
    public List<Transform> spawnPoints = new List<Transform>();
    public List<float> pointDistance = new List<float>();
    public List<Vector3> camVector = new List<Vector3>();
    public List<bool> camView = new List<bool>();

    //-----------------------------------------------------------------------

    [Header("Night Mode Status")]
    public bool isNight;
    public bool hasSpawned;

    /// <summary>
    /// Read once in Start into spawnRateWait, so changes after Start do not alter the cooldown
    /// length.
    /// </summary>
    [SerializeField][Header("Time between spawns")] private float spawnRate;
    private WaitForSeconds spawnRateWait, halfSecondWait;
    /// <summary>
    /// True from a spawn event until CooldownCo finishes; while true, the Measure state goes
    /// straight to Wait.
    /// </summary>
    [SerializeField] private bool onCooldown;

    [Header("Enemies Spawned the current night")]
    private int enemiesSpawned;

    [Header("Min and Max range of spawned enemies to spawn a tougher Enemy")]
    [SerializeField] private IntRange toughEnemyRange;
    /// <summary>
    /// Counts spawn requests since the last tougher request; SpawnEnemy raises it even when the
    /// chosen point spawns nothing.
    /// </summary>
    [SerializeField] private int toughEnemyCounter;

    /// <summary>
    /// Raised by each spawn event, lowered by each dead-enemy event, and set to 0 when the night
    /// ends.
    /// </summary>
    [Header("Current Enemies Alive")]
    public int enemiesAlive;

    [SerializeField][Header("Set the Max cap for Night enemies.")] private int maxEnemiesAlive;
    /// <summary>
    /// Index of the nearest spawn point from the last GetMinDistance; SpawnEnemy and
    /// SpawnTougherEnemy read it.
    /// </summary>
    [SerializeField][Header("Result index to get the closest")] private int result;
    [SerializeField] private float minLength;

    /// <summary>
    /// Set when night starts, so that ending the night explodes enemies and shows the day sprites
    /// only if a night actually ran.
    /// </summary>
    [SerializeField] private bool hasBeenNight;

    /// <summary>
    /// Toggled by PauseNightEnemies; while it is true, Measure goes straight to Wait.
    /// </summary>
    [SerializeField] private bool pauseSwitch;

    //------------------------------------------------------------
    //Find important Variables from scripts:
    [Header("Communicating Scripts & Components")]
    [SerializeField] private int xp_toGain;
    [SerializeField] private FPSPlayer player_ref;
    [SerializeField] private Camera mainCamera;

    [SerializeField][Header("Night Mode Canvas Objs")] private GameObject night_ON_sprite;
    [SerializeField] private GameObject night_OFF_sprite, night_OFF_rays_sprite;

    private GameObject nightModeCanvas_ref;
    [Header("Dock Signs Container")] [SerializeField] private GameObject dockSigns;
    [SerializeField][Header("Island King prefab")] private GameObject islandKing;
    /// <summary>
    /// Kept apart from result and minLength, so the king search does not change the index normal
    /// spawns use.
    /// </summary>
    [Header("Result index to get the closest")] [SerializeField] private int resultKing;
    [SerializeField] private float minLengthKing;
    /// <summary>
    /// ChecktoSpawnStoneKing overwrites its position to pass the saved king position into
    /// TurnToStone.
    /// </summary>
    [Header("Drag a random transform with standard values")] [SerializeField] private Transform savedpos;
    [Header("Island King Enemies stone effects prefabs")]
    public GameObject[] stoneKing;
    [SerializeField] private int kingStatusChecker;

    [SerializeField] private GameObject kingSpawnEffect;

    /// <summary>
    /// Every spawn point parents its enemies here, and pausing deactivates the container together
    /// with them.
    /// </summary>
    public Transform nightEnemiesContainer_T;

    public delegate void ExplodeEnemies();
    /// <summary>
    /// Invoked directly, so Awake attaches DoNothing to keep a handler on it; each spawn point's
    /// ResetVariables also listens.
    /// </summary>
    public static event ExplodeEnemies explodeEnemiesEvent;

    public delegate void EndNightCooldown();
    /// <summary>
    /// Raised when a cooldown ends; spawn points clear their own cooldown on it.
    /// </summary>
    public static event EndNightCooldown endNightCooldownEvent;



    

    private void Awake()
    {
        // Keeps the delegate non-null whenever ExplodeAllEnemies invokes it; OnDisable leaves this
        // handler attached and only OnDestroy removes it.
        explodeEnemiesEvent += DoNothing;
    }

    void Start()
    {
        // Cached once, so the coroutines do not allocate a new wait object on every yield.
        spawnRateWait = new WaitForSeconds(spawnRate);
        halfSecondWait = new WaitForSeconds(0.5f);

        CharacterDamage.deadNightEnemyEvent += DeadEnemy;
        NightModeSpawnPoint.nightEnemySpawnedEvent += StartCooldown;

        DayNightCycle.startNightEvent += TurnOnNight;
        DayNightCycle.finishNightEvent += TurnOffNight;

        SimplePause.pauseEnemiesEvent += PauseNightEnemies;

        //Loading the Player ref
        if(player_ref == null)
        {
            // Found by object name here, while LoadReferences and the spawn points find it by the
            // Database tag.
            player_ref = GameObject.Find("Database").GetComponent<DatabaseComponents>().player_ref;
        }

        if(mainCamera == null)
        {
            mainCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
        }

        ChecktoSpawnStoneKing();
        LoadReferences();
    }

    private void TurnOnNight()
    {
        // Guarded so a repeated start-night event does not start a second spawning coroutine.
        if(isNight == false)
        {
            NightModeSwitch(true);
        }
    }

    private void TurnOffNight()
    {
        if(isNight == true)
        {
            NightModeSwitch(false);
        }
    }

    #region Night Mode

    /// <summary>
    /// Unlike TurnOnNight it has no guard, so each call with true starts a further
    /// SpawningEnemiesCo.
    /// </summary>
    public void NightModeSwitch(bool night)
    {
        isNight = night;

        if(isNight == true)
        {
            hasBeenNight = true;
            StartCoroutine(SpawningEnemiesCo());
            if(dockSigns != null)
            {
                dockSigns.SetActive(true);
            }
            if(night_ON_sprite != null)
            {
                night_ON_sprite.SetActive(true);
            }
        }
        // Runs only after a night started here; hasBeenNight is cleared so a second call with
        // false does nothing.
        if(isNight == false && hasBeenNight == true)
        {
            hasBeenNight = false;
            ExplodeAllEnemies();
            if(dockSigns != null)
            {
                dockSigns.SetActive(false);
            }
            if(night_OFF_sprite != null)
            {
                night_OFF_sprite.SetActive(true);
            }
            if(night_OFF_rays_sprite != null)
            {
                night_OFF_rays_sprite.SetActive(true);
            }
        }
    }

    IEnumerator SpawningEnemiesCo()
    {
        _state = NightState.Measure;
        // Ends at the next loop check once isNight is false, which can be up to one half-second
        // wait after the night ends.
        while(isNight == true)                                            
        {
            switch(_state)
            {
                case (NightState.Measure):
                currentState = "Measure state";
                // Pause and cooldown set Wait and skip the rest of Measure for this pass.
                if(pauseSwitch == true)
                {
                    _state = NightState.Wait;
                    break;
                }

                if(onCooldown == true)
                {
                    _state = NightState.Wait;
                    break;
                }

                // Refreshes distances, isInView flags and result before a spawn is chosen.
                GetDistance();

                // At the cap the state stays Measure, so this re-measures every frame until an
                // enemy dies.
                if(enemiesAlive < maxEnemiesAlive)
                {
                    // Get() is called on every check. With the counter at 4 and Get() returning 5,
                    // a normal spawn runs and the counter becomes 5; the next pass requests a
                    // tougher enemy if Get() then returns 5 or less.
                    if(toughEnemyCounter >= toughEnemyRange.Get())
                    {
                        SpawnTougherEnemy();
                        _state = NightState.Wait;
                    }
                    else
                    {
                        SpawnEnemy();
                        _state = NightState.Wait;
                    }
                }
                break;

                case (NightState.Wait):
                currentState = "Wait state";
                // If a request spawned nothing, no cooldown starts and this returns to Measure
                // after 0.5 s. A tougher spawn raises its event only after its 1.5 s warp, so
                // Measure may run again before that cooldown begins.
                yield return halfSecondWait;
                if(onCooldown == false)
                {
                    _state = NightState.Measure;
                }
                
                break;
            }
            // Yields one frame between passes, so Measure never runs twice in the same frame.
            yield return 0;
        }
    }


    /// <summary>
    /// Squared distance keeps the order of real distances without a square root, which is all
    /// GetMinDistance needs.
    /// </summary>
    void GetDistance()
    {
       for(int i = 0; i < spawnPoints.Count; i++)
        {
            if(spawnPoints[i] != null)
            {
                Vector3 direction = player_ref.transform.position - spawnPoints[i].transform.position;
                pointDistance[i] = direction.sqrMagnitude;

               camVector[i] = mainCamera.WorldToViewportPoint(spawnPoints[i].transform.position);

                // WorldToViewportPoint gives x and y from 0 to 1 across the screen and z as world
                // units in front of the camera. So (0.4, 0.7, 12) is in view, while (1.3, 0.5, 12)
                // is not, and neither is any point with z at or below 1, including points behind
                // the camera.
                if(camVector[i].z > 1 && camVector[i].x > 0 && camVector[i].x < 1 && camVector[i].y > 0 && camVector[i].y < 1)
                {
                    spawnPoints[i].GetComponent<NightModeSpawnPoint>().isInView = true;

                }
                else
                {
                    spawnPoints[i].GetComponent<NightModeSpawnPoint>().isInView = false;
                }
            }
        }
        GetMinDistance();
    }

    /// <summary>
    /// Uses &gt;=, so on equal distances the later index wins; a null point is skipped.
    /// </summary>
    void GetMinDistance()
    {
        // Starting at infinity lets the first non-null point always qualify; if every entry is
        // null, result keeps its previous value.
        minLength = Mathf.Infinity;

        for(int i = 0; i < spawnPoints.Count; i++)
        {
            if(spawnPoints[i] != null && minLength >= pointDistance[i])
            {
                minLength = pointDistance[i];
                result = i;
            }
        }
    }



    public void SpawnEnemy()
    {
        // Uses result from the last GetMinDistance, so GetDistance must run first; the chosen
        // point may pass the request on to a neighbour.
        spawnPoints[result].GetComponent<NightModeSpawnPoint>().SpawnChecker();
        toughEnemyCounter++;
    }

    public void SpawnTougherEnemy()
    {
        spawnPoints[result].GetComponent<NightModeSpawnPoint>().SpawnTougherEnemy();
        // Reset when the request is made, although the tougher enemy appears only after its
        // point's 1.5 s warp.
        toughEnemyCounter = 0;
    }

    private void DeadEnemy()
    {
        enemiesAlive--;
    }

    private void SpawnedEnemy()
    {
        enemiesAlive++;
    }

    private void ExplodeAllEnemies()
    {
        // Handlers include every spawn point's ResetVariables and DoNothing. The count is zeroed
        // right after raising it, and the coroutine raises it again half a second later.
        explodeEnemiesEvent();
        StartCoroutine(ExplodeRemainingEnemies());
        enemiesAlive = 0;
    }

    IEnumerator ExplodeRemainingEnemies()
    {
        yield return halfSecondWait;
        explodeEnemiesEvent();
        // enemiesAlive was zeroed, so this repeats only if spawns have raised it since, zeroing it
        // again for the enemies just exploded.
        if(enemiesAlive > 0)
        {
            enemiesAlive = 0;
            StartCoroutine(ExplodeRemainingEnemies());
        }
    }



    /// <summary>
    /// Each spawn event starts its own CooldownCo, so two events close together run two timers, and
    /// the first to finish clears onCooldown.
    /// </summary>
    private void StartCooldown()
    {
        onCooldown = true;
        StartCoroutine(CooldownCo());
        SpawnedEnemy();
    }
    IEnumerator CooldownCo()
    {
        yield return spawnRateWait;
        // Spawn points clear their cooldown just before this spawner does, in the same frame.
        endNightCooldownEvent();
        onCooldown = false;
    }
    #endregion

    #region Island King
    
    private void OnDestroy() 
    {
        explodeEnemiesEvent -= DoNothing;
        CharacterDamage.deadNightEnemyEvent -= DeadEnemy;
        NightModeSpawnPoint.nightEnemySpawnedEvent -= StartCooldown;

        DayNightCycle.startNightEvent -= TurnOnNight;
        DayNightCycle.finishNightEvent -= TurnOffNight;

        SimplePause.pauseEnemiesEvent -= PauseNightEnemies;
    }

    /// <summary>
    /// Removes the same handlers as OnDestroy except DoNothing, which stays on explodeEnemiesEvent.
    /// </summary>
    private void OnDisable() 
    {
        CharacterDamage.deadNightEnemyEvent -= DeadEnemy;
        NightModeSpawnPoint.nightEnemySpawnedEvent -= StartCooldown;

        DayNightCycle.startNightEvent -= TurnOnNight;
        DayNightCycle.finishNightEvent -= TurnOffNight;

        SimplePause.pauseEnemiesEvent -= PauseNightEnemies;
    }

    /// <summary>
    /// Repeats the distance and visibility pass of GetDistance but keeps the minimum in
    /// minLengthKing and resultKing, leaving result for normal spawns untouched; as in
    /// GetMinDistance, ties go to the later index.
    /// </summary>
    public void SpawnIslandKing()
    {
        //Get Distance
        for(int i = 0; i < spawnPoints.Count; i++)
        {
            if(spawnPoints[i] != null)
            {
                Vector3 direction = player_ref.transform.position - spawnPoints[i].transform.position;
                pointDistance[i] = direction.sqrMagnitude;

               camVector[i] = mainCamera.WorldToViewportPoint(spawnPoints[i].transform.position);

                if(camVector[i].z > 1 && camVector[i].x > 0 && camVector[i].x < 1 && camVector[i].y > 0 && camVector[i].y < 1)
                {
                    spawnPoints[i].GetComponent<NightModeSpawnPoint>().isInView = true;

                }
                else
                {
                    spawnPoints[i].GetComponent<NightModeSpawnPoint>().isInView = false;
                }
            }
        }

        //Get Min Distance
        minLengthKing = Mathf.Infinity;

        for(int i = 0; i < spawnPoints.Count; i++)
        {
            if(spawnPoints[i] != null && minLengthKing >= pointDistance[i])
            {
                minLengthKing = pointDistance[i];
                resultKing = i;
            }
        }

        //Spawn Island King
        StartCoroutine(SpawnIslandKingWithTiming(resultKing));
    }

    /// <summary>
    /// The index is fixed when the call is made. The effect moves to the point, and after 2.5 s the
    /// king appears exactly on the point, with no random offset.
    /// </summary>
    IEnumerator SpawnIslandKingWithTiming(int index)
    {
        kingSpawnEffect.transform.position = spawnPoints[index].transform.position;
        kingSpawnEffect.SetActive(true);
        yield return new WaitForSeconds(2.5f);
        Instantiate(islandKing, spawnPoints[index].transform.position, Quaternion.identity);
    }

    /// <summary>
    /// stoneKingIndex must be a valid index into stoneKing. Only the index and position fields of
    /// the loaded KingData are changed before SaveKing; KingStatus is left as loaded.
    /// </summary>
    public void TurnToStone(int stoneKingIndex, Transform slainKing_t)
    {
        if(stoneKing != null)
        {
            stoneKing[stoneKingIndex].transform.position = slainKing_t.position;
            stoneKing[stoneKingIndex].SetActive(true);
        }

        KingData data = SaveSystem.LoadKing();
        data.KingIndex = stoneKingIndex;
        data.KingPosition_x = slainKing_t.position.x;
        data.KingPosition_y = slainKing_t.position.y;
        data.KingPosition_z = slainKing_t.position.z;

        SaveSystem.SaveKing(data);
    }

    private void ChecktoSpawnStoneKing()
    {
        KingData data = SaveSystem.LoadKing();
        // The saved status values 1, 3 and 4 restore the stone, and any other value leaves it
        // alone; a stone already active is also left as is.
        if(data.KingStatus == 1 || data.KingStatus == 3 || data.KingStatus == 4)
        {
            if(!stoneKing[data.KingIndex].gameObject.activeSelf)
            {
                Vector3 pos = new Vector3(data.KingPosition_x, data.KingPosition_y, data.KingPosition_z);
                int stoneKingIndex = data.KingIndex;
                // savedpos only carries the saved position, because TurnToStone takes a Transform;
                // TurnToStone then saves the same values back.
                savedpos.position = pos;
                TurnToStone(stoneKingIndex, savedpos);
            }
        }
    }

    #endregion

    #region Additional Functions

    private void LoadReferences()
    {
        GameObject database = GameObject.FindGameObjectWithTag("Database");
        // Each canvas object falls back to nightModeCanvas entries 0, 1 and 2 only when it is not
        // set in the Inspector.
        if(night_ON_sprite == null)
        {
            night_ON_sprite = database.GetComponent<DatabaseComponents>().nightModeCanvas[0];
        }

        if(night_OFF_sprite == null)
        {
            night_OFF_sprite = database.GetComponent<DatabaseComponents>().nightModeCanvas[1];
        }

        if(night_OFF_rays_sprite == null)
        {
            night_OFF_rays_sprite = database.GetComponent<DatabaseComponents>().nightModeCanvas[2];
        }

        if(nightEnemiesContainer_T == null)
        {
            // Only logged; startup continues past this point.
            Debug.LogError("Night mode enemies container is not Referenced.");
        }
    }

    private void PauseNightEnemies()
    {
        // Each pause event flips the state. Hiding the container deactivates every enemy parented
        // under it and pauses the state machine, and the next event reverses both.
        if(nightEnemiesContainer_T.gameObject.activeSelf)
        {
            pauseSwitch = true;
            nightEnemiesContainer_T.gameObject.SetActive(false);
        }
        else
        {
            nightEnemiesContainer_T.gameObject.SetActive(true);
            pauseSwitch = false;
        }
    }

    private void DoNothing()
    {
        // Logs once per explodeEnemiesEvent, which ExplodeAllEnemies raises at least twice each
        // time a night ends.
        Debug.Log("Night Ended");
        return;
    }
    #endregion
}
