/*
 * Drives a dragon enemy that polls the player's distance, then alternates between spitting
 * elemental missiles at range and sweeping a flame collider up close. CheckForPlayerCo polls while
 * the state is patrol. Once the squared distance falls inside detectionRangeSqr, it hands control
 * to AttackingCo or AttackingContinousCo. Each of those restarts itself while its own state holds,
 * or starts the other when the player crosses flamesRange, and both share offset and tempDistance
 * and call AimPlayer first. ApplyDamage lowers hp and shows floored damage through a pooled combat
 * text; at zero it runs Die, which grants xp and destroys the object after a delay.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class DragonEnemy : MonoBehaviour {

    #region Enums

    public enum State {

        patrol,attacking,attackingContinous,die
    }

    public enum Element {

        Fire = 0, Water = 1, Ice = 2, Lighting = 3
    }

    #endregion

    #region Declarations

    #region States and Enums

    /// <summary>
    /// Chooses the missile index passed to ElementalMissile.StartMissile; Start overwrites it when
    /// isRandomElement is set.
    /// </summary>
    [SerializeField]
    private Element element;

    [EasyEditor.Inspector(group = "State and Elemental Type")]
    public State state;

    [SerializeField]
    private bool isRandomElement;

    #endregion

    #region General

    [EasyEditor.Inspector(group = "Health and Attributes")]
    public float hp;

    /// <summary>
    /// Index 0 and 1 bound the float Random.Range draws before each attack cycle, so the array
    /// needs at least two entries.
    /// </summary>
    [Tooltip("set a min and max value for attack speed")]
    [EasyEditor.Comment("Set 2 values in the array for min and max atk speed in seconds")]
    public float[] atkSpeed;

    /// <summary>
    /// Added to the player's level Xp each time Die runs.
    /// </summary>
    [SerializeField]
    private int xpToGrant;

    /// <summary>
    /// Missiles spawn at this transform's position with no rotation.
    /// </summary>
    [SerializeField]
    private Transform spitPoint;

    /// <summary>
    /// Missile prefab
    /// </summary>
    public GameObject missile;

    #endregion

    #region Detection Spheres

    /// <summary>
    /// The current detection range for the player
    /// </summary>
    public float detectionRange;

    /// <summary>
    /// Compared against squared distances, so this is in squared units: 25 covers 5 world units.
    /// detectionRange is squared into detectionRangeSqr by Start, but this value is not.
    /// </summary>
    public float flamesRange;

    #endregion

    #region Flames Atk

    /// <summary>
    /// Damage per flame hit, read by DragonFlames while the player stays in the flame trigger.
    /// </summary>
    [EasyEditor.Inspector(group = "Flames")]
    public float flamesDamage;

    /// <summary>
    /// Seconds between flame hits; DragonFlames turns it into a WaitForSeconds on first contact
    /// with the player, so later changes are not picked up there.
    /// </summary>
    public float flamesDamageRate;
    /// <summary>
    /// Flames is active
    /// </summary>
    public bool flamesActive;

    /// <summary>
    /// Seconds one flame sweep lasts; the sweep loop runs while flamestimer, reset to 0 for each
    /// attack, stays below it.
    /// </summary>
    [SerializeField]
    private float flamesAtkTimer;

    /// <summary>
    /// The flames timer
    /// </summary>
    private float flamestimer;

    /// <summary>
    /// Each flame attack moves this transform to the player's z while keeping its own x and y.
    /// </summary>
    [SerializeField]
    private Transform flamesParent;

    /// <summary>
    /// Turned every frame of a sweep to face the moving flame collider.
    /// </summary>
    [SerializeField]
    private Transform flames_T;

    [SerializeField]
    private ParticleSystem flames_p;
    [SerializeField]
    private Color flamesColColor, flamePathLinesColor;
    /// <summary>
    /// The flames path.
    /// </summary>
    [EasyEditor.Comment("The path that we want the trigger and the flames to go through")]
    [SerializeField]
    private Transform[] flamePath;

    /// <summary>
    /// Trigger moved along flamePath during a sweep. Start caches its transform in flamesCol_T, and
    /// OnDrawGizmos reads its radius, so it must be assigned even in the editor.
    /// </summary>
    [SerializeField]
    private SphereCollider flamesCol;

    private Transform flamesCol_T;

    private Vector3 flamesPos;

    /// <summary>
    /// Leg of the flamePath triangle the collider is heading along: 0 heads to point 1, 1 to point
    /// 2, and 2 back to point 0, so flamePath needs at least three entries.
    /// </summary>
    private int posCounter;

    /// <summary>
    /// World units per second the flame collider travels, used as the MoveTowards step scaled by
    /// frame time.
    /// </summary>
    [SerializeField]
    private float flamesTurningSpeed;

    #endregion

    #region gold prefab

    /// <summary>
    /// Optional; DieCo spawns it at goldPoint just before destroying the dragon.
    /// </summary>
    [Header("Gold prefab and spawn position")]
    [SerializeField]
    private GameObject explosionPrefab;

    [SerializeField]
    private Transform goldPoint;


    #endregion

    #region Cbt prefab

    [SerializeField]
    public GameObject CBTprefab;

    private RectTransform cbtRect;

    /// <summary>
    /// Pool of combat text objects; InitCBT reuses the first inactive one and grows the list only
    /// when all are active.
    /// </summary>
    private List<GameObject> cbtList = new List<GameObject>();

    /// <summary>
    /// Found by name on the first InitCBT call, then reused as the parent for every later text.
    /// </summary>
    private Transform dmgCanvas_T;

    /// <summary>
    /// Counts the pool entries scanned in one InitCBT call.
    /// </summary>
    private int dmgCanvasCounter;

    #endregion

   

    #region Canpursue

    /// <summary>
    /// When set, each attack cycle retargets the navmesh agent to the player's current position.
    /// </summary>
    [EasyEditor.Inspector(group = "Permissions")]
    [SerializeField]
    private bool canPursue;

    #endregion



    #region Animation

    /// <summary>
    /// Trigger names by index: 0 missile spit, 1 flame start, 2 flame end, 4 hurt, 5 death, so the
    /// array needs at least six entries.
    /// </summary>
    [EasyEditor.Inspector(group = "Animation")]
    [SerializeField]
    private string[] animTrigger;
    /// <summary>
    /// Component used to animate the dragon
    /// </summary>
    [EasyEditor.Comment("Animator and animation trigger names")]
    [SerializeField]
    private Animator anim;


    #endregion

    #region Damage Multiplier from the Dragon Parts

    /// <summary>
    /// Read by DragonEnemyDamage, which takes the multiplier of the first entry whose part matches
    /// its own.
    /// </summary>
    [EasyEditor.Inspector(group = "Damage Game Design")]
    [EasyEditor.Comment("This section is for the damage multiplier for the dragon parts")]
    public DragonDamagePartNumbers[] partList;


    [System.Serializable]
    public class DragonDamagePartNumbers {

        public string partName;
        public float multiplier;
        public DragonDamageParts part;
    }
    #endregion

    #region Sfx

    [SerializeField]
    [EasyEditor.Inspector(group="Sfx")]
    private AudioClip playerSpotted_Sfx;
    [SerializeField]
    private AudioClip FirebBreath_Sfx;
    [SerializeField]
    private AudioClip death_Sfx;
    private AudioSource audioS;

    #endregion

    #region Private

    private DatabaseComponents dataComps;

    private NavMeshAgent navmesh;

    /// <summary>
    /// The target(player).
    /// </summary>
    private Transform target;

    /// <summary>
    /// The player reference
    /// </summary>
    private FPSPlayer player;

    /// <summary>
    /// The offset from the player to this enemy
    /// </summary>
    private Vector3 offset;


    /// <summary>
    /// Cached waits reused every cycle: 0.6 s between an attack trigger and the missile or flames,
    /// and 0.3 s after starting AimPlayer in AttackingContinousCo.
    /// </summary>
    private WaitForSeconds missileDelay = new WaitForSeconds(.6f), aimPlayerDelay = new WaitForSeconds(.3f);

    /// <summary>
    /// the temporary distance to the target
    /// </summary>
    private float tempDistance;

    /// <summary>
    /// Auxiliar value for detection ranges.
    /// </summary>
    private float detectionRangeSqr;

    #endregion

    #region Public

    public Color detectionColor = Color.cyan;

    #endregion

    #endregion

    #region SetUp

    /// <summary>
    /// Needs a GameObject tagged Database carrying DatabaseComponents. The agent stops
    /// detectionRange world units from its destination, the unsquared form of the radius the
    /// coroutines test.
    /// </summary>
    void Awake() {
        dataComps = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>();
        navmesh = GetComponent<NavMeshAgent>();
        navmesh.stoppingDistance = detectionRange;
        player = dataComps.player_ref;
        target = player.transform;
    }

    void Start() {
        
        // A random dragon picks one of the four elements, which its missile then takes.
        if (isRandomElement)
            element = (Element)Random.Range(0, 4);

        state = State.patrol;
        if (gameObject.activeSelf)
            StartCoroutine(CheckForPlayerCo());

        // Assigned after the coroutine starts; this works because CheckForPlayerCo waits one
        // second before reading it.
        detectionRangeSqr = detectionRange * detectionRange;
        
        flamesCol_T = flamesCol.transform;

        audioS = GetComponent<AudioSource>();
    }

    #endregion

    #region state Methods

    /// <summary>
    /// Checks for player constantly and makes it so the agent doesnt always updates its paths.
    /// Better for optimization
    /// </summary>
    IEnumerator CheckForPlayerCo() {
        yield return new WaitForSeconds(1.0f);
        offset = target.position - transform.position;
        tempDistance = offset.sqrMagnitude;

        
        
        // Band check on squared distances. Example with detectionRange 10 and flamesRange 25: a
        // player 7 units away gives 49, inside 100 and beyond 25, so missiles; 4 units gives 16,
        // so flames; 11 units gives 121, so the dragon keeps patrolling.
        if (tempDistance <= detectionRangeSqr && flamesRange < tempDistance) {

            state = State.attacking;
            navmesh.destination = target.position;
            navmesh.ResetPath();
            navmesh.Resume();
            if (gameObject.activeSelf) {
                StartCoroutine(AttackingCo(true));
                audioS.PlayOneShot(playerSpotted_Sfx);
            }

            
        }
        
        // The two bands exclude each other, so at most one attack loop starts here; a squared
        // distance exactly equal to flamesRange matches neither, and polling goes on.
        if (tempDistance <= detectionRangeSqr && flamesRange > tempDistance) {
            state = State.attackingContinous;
            navmesh.destination = target.position;
            navmesh.ResetPath();
            navmesh.Resume();
            if (gameObject.activeSelf) {
                StartCoroutine(AttackingContinousCo(true));
                audioS.PlayOneShot(playerSpotted_Sfx);
            }
        }
        // Polling restarts only while on patrol; the attack loops only switch between attacking
        // and attackingContinous, so once an attack begins this coroutine is not restarted.
        if (gameObject.activeSelf && state == State.patrol) {
            StartCoroutine(CheckForPlayerCo());
        }
    }
    /// <summary>
    /// Attack Player the enemy when distance is appropriate.
    /// </summary>
    IEnumerator AttackingCo(bool wait) {
        // AimPlayer runs alongside this coroutine for half a second, turning the dragon before the
        // shot.
        StartCoroutine(AimPlayer());
        dataComps.audioHandler_ref.PlayerSpotted();
        // Drawn anew each cycle, so shots come at uneven intervals between atkSpeed[0] and
        // atkSpeed[1].
        float atkTimer = Random.Range(atkSpeed[0], atkSpeed[1]);
        if (canPursue)
            navmesh.destination = target.position;

        // Callers pass false when switching in from the flame loop, so the first shot after the
        // switch skips the random wait.
        if (wait) {
            yield return new WaitForSeconds(atkTimer);
        }
        // Measured again after the wait because the player may have changed bands meanwhile.
        offset = target.position - transform.position;
        tempDistance = offset.sqrMagnitude;

        if (tempDistance <= detectionRangeSqr && flamesRange < tempDistance) {
            anim.SetTrigger(animTrigger[0]);
            // The delay lets the spit animation play first; the missile is aimed at where the
            // player stands after it.
            yield return missileDelay;
            if (missile) {
                GameObject g = null;
                int indexNum=0;
                // Fire gives 0 and Water 1 as in the enum, while Lighting gives 2 and Ice gives 3.
                switch (element) {
                    case Element.Fire:
                        indexNum = 0;
                        break;
                    case Element.Water:
                        indexNum = 1;
                        break;
                    case Element.Lighting:
                        indexNum = 2;
                        break;
                    case Element.Ice:
                        indexNum = 3;
                        break;

                    default:
                        break;
                }
                g = Instantiate(missile, spitPoint.position, Quaternion.identity) as GameObject;
                g.gameObject.GetComponent<ElementalMissile>().StartMissile(target.position, this.transform, indexNum);
            }
        } else if (tempDistance <= detectionRangeSqr && flamesRange >= tempDistance) {
            // Here a squared distance equal to flamesRange counts as flame range. State changes
            // first, so the restart check below does not relaunch this loop as well.
            state = State.attackingContinous;
            StartCoroutine(AttackingContinousCo(false));
            yield return null;
        }
        // A player outside detection range leaves state as attacking, so the loop keeps cycling
        // and rechecking without firing.
        if (gameObject.activeSelf && state == State.attacking) {
            StartCoroutine(AttackingCo(true));
        }
    }
    /// <summary>
    /// Attack Player the enemy with aim ability when distance is appropriate.
    /// </summary>
    IEnumerator AttackingContinousCo(bool wait) {
        StartCoroutine(AimPlayer());
        yield return aimPlayerDelay;
        float atkTimer = Random.Range(atkSpeed[0], atkSpeed[1]);
        if (canPursue)
            navmesh.destination = target.position;

        if (wait) {
            yield return new WaitForSeconds(atkTimer);
        }
        offset = target.position - transform.position;
        tempDistance = offset.sqrMagnitude;

        // The flame band includes the boundary here, mirroring the switch in AttackingCo.
        if (tempDistance <= detectionRangeSqr && flamesRange >= tempDistance) {

            anim.SetTrigger(animTrigger[1]);
            yield return missileDelay;
            
            // Only z is taken from the player, so the flames parent slides along z to line up
            // while its x and y stay put.
            flamesPos.Set(flamesParent.transform.position.x, flamesParent.transform.position.y, target.position.z);
            flamesParent.transform.position = flamesPos;
            audioS.PlayOneShot(FirebBreath_Sfx);
            // Each sweep restarts at path point 0 with the leg counter and timer cleared.
            flamesCol_T.position = flamePath[0].position;
            
            flamestimer = 0;
            posCounter = 0;

            flames_p.Play();
            // Runs for flamesAtkTimer seconds of frame time; for example, 2 seconds at 60 fps is
            // about 120 iterations, each moving the collider by flamesTurningSpeed * deltaTime.
            while (flamesAtkTimer > flamestimer) {
                flamestimer += Time.deltaTime;
                if (!flamesActive)
                    flamesActive = true;

                // MoveTowards returns the exact target once it is within the step, so these
                // equality tests fire and the collider loops 0, 1, 2, 0 until the timer runs out.
                switch (posCounter) {
                    case 0:
                        flamesCol_T.position = Vector3.MoveTowards(flamesCol_T.position, flamePath[1].position, Time.deltaTime * flamesTurningSpeed);
                        if (flamesCol_T.position == flamePath[1].position)
                            posCounter = 1;
                        break;

                    case 1:
                        flamesCol_T.position = Vector3.MoveTowards(flamesCol_T.position, flamePath[2].position, Time.deltaTime * flamesTurningSpeed);
                        if (flamesCol_T.position == flamePath[2].position)
                            posCounter = 2;
                        break;

                    case 2:
                        flamesCol_T.position = Vector3.MoveTowards(flamesCol_T.position, flamePath[0].position, Time.deltaTime * flamesTurningSpeed);
                        if (flamesCol_T.position == flamePath[0].position)
                            posCounter = 0;
                        break;
                }

                yield return null;
                flames_T.LookAt(flamesCol_T.position);
                // The flag is set before each yield and cleared on resume. The physics step where
                // DragonFlames' OnTriggerStay runs falls between the two, so it reads true during
                // the sweep and false after it.
                flamesActive = false;
            }

            
           
            // Stops the particles and plays the flame end trigger whether or not the player stayed
            // in range.
            flames_p.Stop();
            anim.SetTrigger(animTrigger[2]);

        } else if (tempDistance <= detectionRangeSqr && flamesRange < tempDistance) {
            // State changes before AttackingCo starts, so the restart test below fails and only
            // one loop survives.
            state = State.attacking;
            StartCoroutine(AttackingCo(false));
        }

        if (gameObject.activeSelf && state == State.attackingContinous) {
            StartCoroutine(AttackingContinousCo(true));
        }
    }
    /// <summary>
    /// Rotates the enemy to look at the player slowly.
    /// </summary>
    IEnumerator AimPlayer() {
        float timer = 0.0f;
        while (timer < 0.5f) {
            timer += Time.deltaTime;
            
            // y is zeroed so the dragon only yaws; the slerp factor deltaTime * 20 covers about a
            // third of the remaining angle per frame at 60 fps.
            Vector3 lookPos = player.transform.position - transform.position;
            lookPos.y = 0;
            Quaternion rotation = Quaternion.LookRotation(lookPos);
            transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * 20f);
            yield return null;
        }
    }

    #endregion

    #region Reusable Methods

    public void ApplyDamage(float dmg) {

        // A dead dragon ignores further hits, so it dies only once.
        if (hp <= 0)
            return;

        // hp loses the raw damage, while only the displayed number is floored; for example, 12.7
        // removes 12.7 hp and shows 12.
        hp -= dmg;
        dmg = Mathf.Floor(dmg);
        InitCBT(dmg.ToString());
        // Animate the hurt trigger
        if (hp > 0) {
            // Hurt plays only on a hit the dragon survives; the killing hit plays the death
            // trigger instead.
            anim.SetTrigger(animTrigger[4]);
        }

        if (hp <= 0) {
            state = State.die;
            Die();
        }

    }
    
    /// <summary>
    /// Kills  the enemy
    /// </summary>
    public void Die() {

		// Xp is granted at once, and the object is destroyed 0.8 s later in DieCo, which also ends
		// the coroutines running on it.
		dataComps.playerLev_ref.Xp+=xpToGrant;
        anim.SetTrigger(animTrigger[5]);
        audioS.PlayOneShot(death_Sfx);
        StartCoroutine(DieCo());
    }

    IEnumerator DieCo() {

        yield return new WaitForSeconds(.8f);

        // goldPoint is read only when an explosion prefab is set.
        if (explosionPrefab) {
            Instantiate(explosionPrefab, goldPoint.position, Quaternion.identity);
        }
        Destroy(this.gameObject);
    }
    #endregion


    #region Combat Text

    public void InitCBT(string text)
    {
        // With no prefab assigned, no text is shown.
        if (CBTprefab)
        {
            dmgCanvasCounter = 0;



            // The first text creates the pool and looks up the DamageCanvas child, which later
            // texts reuse as their parent.
            if (cbtList.Count == 0)
            {
                GameObject t = Instantiate(CBTprefab); ;
                cbtList.Add(t);
                t.SetActive(true);
                cbtRect = t.GetComponent<RectTransform>();

                dmgCanvas_T= transform.FindChild("DamageCanvas").GetComponent<Transform>();
                t.transform.SetParent(dmgCanvas_T);

                // SetParent keeps the world transform by default, so the prefab's local position,
                // scale and rotation are copied back afterwards.
                cbtRect.transform.localPosition = CBTprefab.transform.localPosition;
                cbtRect.transform.localScale = CBTprefab.transform.localScale;
                cbtRect.transform.localRotation = CBTprefab.transform.localRotation;


                t.GetComponent<Text>().text = text;

            }

            else
            {
                // An entry becomes reusable only once it is inactive; the first such entry is
                // reset, given the new text, and the method returns.
                for (int i = 0; i < cbtList.Count; i++)
                {

                    dmgCanvasCounter++;
                    if (!cbtList[i].activeSelf)
                    {
                        cbtList[i].SetActive(true);
                        cbtRect = cbtList[i].GetComponent<RectTransform>();
                        cbtList[i].transform.SetParent(dmgCanvas_T);

                        cbtRect.transform.localPosition = CBTprefab.transform.localPosition;
                        cbtRect.transform.localScale = CBTprefab.transform.localScale;
                        cbtRect.transform.localRotation = CBTprefab.transform.localRotation;


                        cbtList[i].GetComponent<Text>().text = text;

                        return;
                    }
                }

                // Reaching this point means every entry was scanned and found active, so the
                // counter equals the count and the pool grows by one.
                if (dmgCanvasCounter == cbtList.Count)
                {
                    GameObject t = Instantiate(CBTprefab); ;
                    cbtList.Add(t);
                    t.SetActive(true);
                    cbtRect = t.GetComponent<RectTransform>();
                    t.transform.SetParent(dmgCanvas_T);

                    cbtRect.transform.localPosition = CBTprefab.transform.localPosition;
                    cbtRect.transform.localScale = CBTprefab.transform.localScale;
                    cbtRect.transform.localRotation = CBTprefab.transform.localRotation;


                    t.GetComponent<Text>().text = text;
                }
                

            }

            

        }

    }

    #endregion
    #region Gizmos

    /// <summary>
    /// Runs in the editor too, so flamesCol and three flamePath entries must be assigned. The
    /// detection sphere uses the unsquared world radius.
    /// </summary>
    void OnDrawGizmos() {
        Gizmos.color = detectionColor;
        Gizmos.DrawSphere(transform.position, detectionRange);

        Gizmos.color = flamesColColor;
        Gizmos.DrawSphere(flamesCol.transform.position, flamesCol.radius);
        Gizmos.color = flamePathLinesColor;
        Gizmos.DrawLine(flamePath[0].position, flamePath[1].position);
        Gizmos.DrawLine(flamePath[1].position, flamePath[2].position);
        Gizmos.DrawLine(flamePath[2].position, flamePath[0].position);

    }

    #endregion

}
