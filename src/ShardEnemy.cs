using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;


/// <summary>
/// Elemental enemy that checks for the player once per second and switches to attacking within
/// detectionRange. It then fires elemental missiles at random intervals, and it may explode on
/// death.
/// </summary>
public class ShardEnemy : MonoBehaviour
{
    //public enum for enemy state
    public enum State
    {
        patrol,
        attacking,
        die
    }
    //enum for type of element
    public enum Element
    {
        Fire,
        Water,
        Ice,
        Lighting
    }
    //Field for choosing randomElement
    [SerializeField]
    bool isRandomElement;
    //Current state of the enemy
    [EasyEditor.Inspector(group = "State and Elemental Type")]
    public State state;
    //Field for choosing the enemy's element
    [SerializeField]
    Element element = new Element();
    //Field for how much hp the enemy should have
    [EasyEditor.Inspector(group = "Health and Attributes")]
    public float hp;
    //Attack Speed field, for how much time the enemy will take to shoot the missile
    [EasyEditor.Comment("Set 2 values in the array for min and max atk speed in seconds")]
    [Tooltip("set a min and max value for attack speed")]
    public float[] atkSpeed;
    //how much XP should be granted when this unit dies
    [SerializeField]
    int xpToGrant;
    //Missile prefab that will be used
    public GameObject missile;
    //How far the enemy is to the player until it engages
    public float detectionRange;

    //explosive chance and damage field
    [SerializeField]
    GameObject explosionPrefab;
    [SerializeField]
    float explosionRange;
    [SerializeField]
    float explodeDamage;

    [Range(0,100)]
    [SerializeField]
    float explodeChance;

    //bool for puasuing path of player
    [EasyEditor.Inspector(group = "Permissions")]
    [SerializeField]
    bool canPursue = false;
    //bool for having the ability to explode
    [SerializeField]
    bool canExplode = false;

    //Materials mesh renderers per element
    [EasyEditor.Inspector(group = "Materials per Element")]
    [SerializeField]
    MeshRenderer shardMain_rend;
    [SerializeField]
    MeshRenderer shardCore_rend;

    //materials used to change the element of the ShardEnemy
    [Space(15)]
    [SerializeField]
    Material fireMat;
    [SerializeField]
    Material waterMat;
    [SerializeField]
    Material lightingMat;
    [SerializeField]
    Material iceMat;

    [Space(15)]
    [SerializeField]
    Material fireCoreMat;
    [SerializeField]
    Material waterCoreMat;
    [SerializeField]
    Material lightingCoreMat;
    [SerializeField]
    Material iceCoreMat;

    //destroy particles fields
    [Space(15)]
    [SerializeField]
    GameObject fireDestroy_p;
    [SerializeField]
    GameObject waterDestroy_p;
    [SerializeField]
    GameObject lightingDestroy_p;
    [SerializeField]
    GameObject iceDestroy_p;

    //ShardEnemy shard bits gameobjects
    [SerializeField]
    GameObject fireShards;
    [SerializeField]
    GameObject waterShards;
    [SerializeField]
    GameObject lightingShards;
    [SerializeField]
    GameObject iceShards;

    [SerializeField]
    public GameObject CBTprefab;
    RectTransform cbtRect;
    Transform dmgCanvas_T;
    int dmgCanvasCounter;
    List<GameObject> cbtList = new List<GameObject>();

    DatabaseComponents dataComps;


    //navmesh agent component to handle movement
    NavMeshAgent navmesh;
    //player transform
    Transform target;
    FPSPlayer player;
    //color of detection shown in the scene gizmo
    public Color detectionColor = Color.cyan;
    //offset and tempDist for attacking states
    Vector3 offset;
    float tempDistance;
    float detectionRangeSqr;

    void Awake()
    {
        //Gofind the database
        dataComps = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>();
        //set the navmesh agent component
        navmesh = GetComponent<NavMeshAgent>();
        // The stopping distance equals the detection range, so a pursuing agent halts about where
        // it can already fire.
        navmesh.stoppingDistance = detectionRange;
        //set target transform
        player = dataComps.player_ref;
        target = player.transform;
        // The element is loaded in Awake, so materials, shard bits and death particles are in
        // place before the first frame.
        LoadElement();
        
    }

    // Use this for initialization
    void Start()
    {
        //Set the initial state as patrol
        state = State.patrol;
        if(gameObject.activeSelf)
            StartCoroutine(CheckForPlayerCo());

        // Distances are compared squared to skip a square root; detectionRange 10 gives detectionRangeSqr
        // 100. Setting it after the coroutine starts works because the first check waits a second.
        detectionRangeSqr = detectionRange * detectionRange;
    }

    //calculate distance and check if player is close for attack mode
    IEnumerator CheckForPlayerCo()
    {
        // The check runs once per second rather than every frame.
        yield return new WaitForSeconds(1.0f);

        //check for distance
        offset = target.position - transform.position;
        tempDistance = offset.sqrMagnitude;

        if (tempDistance <= detectionRangeSqr)
        {
            //set the state to attacking
            state = State.attacking;

            //update the navmesh path towards the target
            navmesh.destination = target.position;
            navmesh.ResetPath();
            navmesh.Resume();

            if (gameObject.activeSelf)
                StartCoroutine(AttackingCo());
        }


        //keep detecting the player if not close
        if (gameObject.activeSelf && state == State.patrol)
            StartCoroutine(CheckForPlayerCo());
    }

    /// <summary>
    /// One attack round: optionally move toward the player, wait a random time, then fire if the
    /// player is still in range. It repeats while the state stays attacking, and atkSpeed needs at
    /// least two entries.
    /// </summary>
    IEnumerator AttackingCo()
    {
        // The spotted sound plays at the start of every attack round, not only the first.
        dataComps.audioHandler_ref.PlayerSpotted();

        //declare and set the attack timer
        float atkTimer = Random.Range(atkSpeed[0], atkSpeed[1]);

        //move the enemy closer to the target if he can pursue
        if (canPursue)
        {
            navmesh.destination = target.position;
        }
        yield return new WaitForSeconds(atkTimer);

        //check for distance
        offset = target.position - transform.position;
        tempDistance = offset.sqrMagnitude;

        //if the player is close and there is a missile prefab, make the enemy attack!
        if (missile && tempDistance <= detectionRangeSqr)
        {
            GameObject bullet = null;

            // The missile index does not follow the enum order: Lighting maps to 2 and Ice to 3,
            // although Ice is declared before Lighting.
            int indexNum = 0;
            //check the enemy element
            switch (element)
            {
                //set the index to match the correct component in the fire attack script based on the enemy's element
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
            }

            //instantiate the missile prefab
            bullet = Instantiate(missile, transform.position, Quaternion.identity) as GameObject;
            //bullet is the game object, and to start the missile parameters I will use the component of the object to set positions and the element index type of layer missile .
            bullet.gameObject.GetComponent<ElementalMissile>().StartMissile(target.position, this.transform, indexNum);
        }

        //keep on attacking if the enemy is close
        if (gameObject.activeSelf && state == State.attacking)
            StartCoroutine(AttackingCo());
    }

    //Apply dmg function that will be called by player script everytime he shoots something
    public void ApplyDamage(float dmg)
    {
        // A dead shard ignores further hits, so it dies only once.
        if (hp <= 0)
            return;
        // hp drops by the full value and only the displayed number is floored; a hit of 12.7 takes
        // 12.7 off but shows 12.
        hp -= dmg;

        //instantiate CBT
        //Make dmg a bit cleaner
        dmg = Mathf.Floor(dmg);
        //instantiate the running combat text with dmg value string in UI canvas
        InitCBT(dmg.ToString());


        // Reaching exactly zero counts as death.
        if (hp <= 0)
        {
            //set the enemy to die mode
            state = State.die;
            Die();
        }
    }

    //when the enemy dies
    public void Die()
    {
        //if the enemy have the ability to explode, set explode chance
        if (canExplode)
        {
            //You have explode chance probability(%), generate random number
            float rand = Random.Range(0, 100);
            if (rand < explodeChance)
            {
                //distance positive check
                //check for distance
                offset = target.position - transform.position;
                tempDistance = offset.sqrMagnitude;

                //if you are within range
                if (tempDistance <= explosionRange * explosionRange)
                {
                    //apply damage to player
                    player.ApplyDamage(explodeDamage,null,false);
                }
            }
        }

        //add xp to levelup component
        dataComps.playerLev_ref.Xp += xpToGrant;
        //instantiate destroy particles
        if (explosionPrefab)
            Instantiate(explosionPrefab, transform.position, Quaternion.identity);

        //destroy itself
        Destroy(gameObject);
    }


    //Method for randomizing the enemy element or to assign it
    void LoadElement()
    {
        if (isRandomElement)
        {
            // The integer max is exclusive, so this yields 1 to 4, one value per element.
            int randomNumber = Random.Range(1, 5);
            switch (randomNumber)
            {
                case 1:
                    element = Element.Fire;
                    break;
                case 2:
                    element = Element.Water;
                    break;
                case 3:
                    element = Element.Lighting;
                    break;
                case 4:
                    element = Element.Ice;
                    break;
            }
        }
        // This runs for random and inspector-chosen elements alike. Each case needs its main and
        // core materials, its destroy particles and its shard object assigned.
        switch (element)
        {
            case Element.Fire:
                shardMain_rend.material = fireMat;
                shardCore_rend.material = fireCoreMat;
                explosionPrefab = fireDestroy_p;
                fireShards.SetActive(true);
                break;
            case Element.Water:
                shardMain_rend.material = waterMat;
                shardCore_rend.material = waterCoreMat;
                explosionPrefab = waterDestroy_p;
                waterShards.SetActive(true);
                break;
            case Element.Lighting:
                shardMain_rend.material = lightingMat;
                shardCore_rend.material = lightingCoreMat;
                explosionPrefab = lightingDestroy_p;
                lightingShards.SetActive(true);
                break;
            case Element.Ice:
                shardMain_rend.material = iceMat;
                shardCore_rend.material = iceCoreMat;
                explosionPrefab = iceDestroy_p;
                iceShards.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Pools floating damage texts. It reuses the first inactive entry, otherwise instantiates a
    /// new one, and the list only ever grows.
    /// </summary>
    public void InitCBT(string text)
    {
        if (CBTprefab)
        {
            dmgCanvasCounter = 0;
            //create a new CBT since we don´t have any in our list
            if (cbtList.Count == 0)
            {
                ////instantiate, foun component and reset local variables
                GameObject newCbt = Instantiate(CBTprefab);
                cbtList.Add(newCbt);
                newCbt.SetActive(true);
                cbtRect = newCbt.GetComponent<RectTransform>();
                // DamageCanvas is looked up only when the first entry is created; later entries
                // reuse the cached transform.
                dmgCanvas_T = transform.FindChild("DamageCanvas").GetComponent<Transform>();
                newCbt.transform.SetParent(dmgCanvas_T);
                // SetParent keeps world position, so the local position, scale and rotation are
                // copied from the prefab after parenting.
                cbtRect.transform.localPosition = CBTprefab.transform.localPosition;
                cbtRect.transform.localScale = CBTprefab.transform.localScale;
                cbtRect.transform.localRotation = CBTprefab.transform.localRotation;
                newCbt.GetComponent<Text>().text = text;
                return;
            }

            for (int i = 0; i < cbtList.Count; i++)
            {
                dmgCanvasCounter++;
                //found one CBT avaliable, lets take it
                if (!cbtList[i].activeSelf)
                {
                    //instantiate, found component and reset local variables
                    cbtList[i].SetActive(true);
                    cbtRect = cbtList[i].GetComponent<RectTransform>();
                    cbtList[i].transform.SetParent(dmgCanvas_T);
                    cbtRect.transform.localPosition = CBTprefab.transform.localPosition;
                    cbtRect.transform.localScale = CBTprefab.transform.localScale;
                    cbtRect.transform.localRotation = CBTprefab.transform.localRotation;
                    cbtList[i].GetComponent<Text>().text = text;

                    //i found one, break out 
                    return;
                }
            }

            //oh no, we reached the total list and cant found one avaliable, lets create a new one
            if (dmgCanvasCounter == cbtList.Count)
            {
                //instantiate, foun component and reset local variables
                GameObject newCbt = Instantiate(CBTprefab);
                cbtList.Add(newCbt);
                newCbt.SetActive(true);
                cbtRect = newCbt.GetComponent<RectTransform>();
                newCbt.transform.SetParent(dmgCanvas_T);
                cbtRect.transform.localPosition = CBTprefab.transform.localPosition;
                cbtRect.transform.localScale = CBTprefab.transform.localScale;
                cbtRect.transform.localRotation = CBTprefab.transform.localRotation;
                newCbt.GetComponent<Text>().text = text;
            }
        }

    }


    void OnDrawGizmos()
    {
        //enables a detection gizmo that represents the detection range of the enemy to the player
        Gizmos.color = detectionColor;
        // The sphere radius is detectionRange, the same distance used for the attack checks.
        Gizmos.DrawSphere(transform.position, detectionRange);
    }




}
