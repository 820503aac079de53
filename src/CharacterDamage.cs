using UnityEngine;
using System.Collections;
using UnityEngine.Audio;
using UnityEngine.UI;
using System.Collections.Generic;

public class CharacterDamage : MonoBehaviour
{
    public delegate void EnemyCounting();
    public delegate void DeadEnemy();
    public static event EnemyCounting enemyCountingEvent;
    public static event DeadEnemy deadEnemyEvent;
    public delegate void BossCounting();
    public delegate void DeadBoss();
    public static event BossCounting bossCounterEvent;
    public static event DeadBoss deadBossEvent;
    public delegate void DeadNightEnemy();
    public static event DeadNightEnemy deadNightEnemyEvent;
    /*
	 * Custom NPC Damage System
	 * Does not require physics ragdoll
	 * Requires AI Script on main hit detection component of NPC
	 * Hit boxes should be placed in designated body areas as child of main hit detection component
	 */

    private AI AIComponent;                             //Reference to AI script is added automatically on game start
    [SerializeField]
    private RemoveBody RemoveBodyComponent;

    [HideInInspector]
    public float initialHitPoints;                      //Private var to store initial hit points defined in inspector
    [Tooltip("Number of hitpoints for this character or body part.")]
    public float hitPoints = 100.0f;                    //Update with every bullet hit. When it reaches 0, NPC dies
    [Tooltip("Item to spawn when NPC is killed.")]
    public GameObject gunItem;                          //Gun item to replace in 3D scene when NPC is killed.
    [Tooltip("Weapon mesh to hide when NPC dies (replaced with usable gun item).")]
    public Transform gunObj;                            //Weapon mesh to hide when NPC dies (replaced with usable gun item).
    private GameObject gunInst;                         //Var to store gun item instantiated.
    
    private Rigidbody[] bodies;                   //Array to store references to all Rigidbody bodies on child objects.
    
    [Tooltip("True if ragdoll mode is active for this NPC.")]
    public bool ragdollActive;                          //Bool to check if racgoll mode is active.

    private bool ragdollState;                          //Bool to store ragdoll state.

    [Tooltip("If NPC only has one capsule collider for hit detection, replace the NPC's character mesh with a ragdoll, instead of transitioning instantly to ragdoll.")]
    public GameObject deadReplacement;                  //Ragdoll replacment game object to use instead of Ragdoll bodyparts. Used for NPCs defined with a single collider, instead of child collider ragdoll.
    private Transform dead;                             //Reference to Transform of ragdoll replacement

    [Tooltip("Sound effect to play when NPC dies.")]
    public AudioClip dieSound;                          //Sound FX to play at NPC position when NPC dies.

    [Tooltip("Determine if this object or parent should be removed on death. This is to allow for different hit detection collider types as children of NPC parent.")]
    public bool notParent;                              //Determine if the parent of this game object should be removed on death 
    [Tooltip("Should this NPC's body be removed after Body Stay Time?")]
    public bool removeBody;                             //Determine if body should be removed after stay time.	
    [Tooltip("Force to apply to this collider when NPC is killed.")]
    public float attackForce = 2.75f;                   //Attack force to apply to children hit detection colliders when killed
    [Tooltip("Time for body to stay in the scene before it is removed.")]
    public float bodyStayTime = 15f;                    //Amount of time to allow body to stay in the scene before it is destroyed.
    [Tooltip("Time for dropped weapon item to stay in scene before it is removed.")]
    public float gunStayTime = -1.0f;                   //Amount of time to allow dropped weapon item to stay in the scene before it is destroyed.

    [Range(0.0f, 1.0f), Tooltip("Chance between 0 and 1 that death of this NPC will trigger slow motion for a few seconds (regardless of the body part hit).")]
    public float sloMoDeathChance = 0.0f;               //Chance between 0 and 1 that death of this NPC will trigger slow motion for a few seconds (regardless of the body part hit).	
    [Tooltip("True if backstabbing this NPC should trigger slow motion for the duration of slo mo backstab time.")]
    public bool sloMoBackstab = true;                   //True if backstabbing this NPC should trigger slow motion for the duration of slo mo backstab time.
    [Tooltip("Duration of slow motion time in seconds if slo mo death chance check is successful.")]
    public float sloMoDeathTime = 0.9f;                 //Duration of slow motion time in seconds if slo mo death chance check is successful.
    [Tooltip("Duration of slow motion time in seconds if this NPC is backstabbed.")]
    public float sloMoBackstabTime = 0.9f;              //Duration of slow motion time in seconds if this NPC is backstabbed.

    [HeaderAttribute("Island King Variables")]
    public bool isKing = false;
    private int kingIndexNum;
    private NightModeSpawner nightMode_ref;
    public Color originalColour;
    [HeaderAttribute("Hit effects Variables")]
    public bool takeDamage = false;
    [HeaderAttribute("Choose if is Enemy, Boss, or animal")]
    public bool isEnemy = false;
    public bool isBosstype;
    public bool isAnimal=false;
    [HeaderAttribute("Is night automatically assigned, dont move!")]
    [HideInInspector]
    public bool isNight = false;

    [Tooltip("Only select this for enemies that start turned OFF")]
    [HeaderAttribute("Specific enemies marked for specific Kill Missions")]
    public bool isSpecific=false;
    public int specificNum;

    [SerializeField]
    private GameObject poofParticles;

    [SerializeField, HeaderAttribute("Drag the night Material for this model")]
    private Material nightMaterial;
    [SerializeField, HeaderAttribute("Drag the enemy SkinnedMeshRenderer")]
    private SkinnedMeshRenderer enemyRenderer;

    [SerializeField, HeaderAttribute("Drop Materials"),Tooltip("True for Normal Enemy drop chance"), Space( 10)]
    private bool normalEnemyDrop = false;
    [SerializeField,Tooltip("True for Touch Enemy drop chance")]
    private bool toughEnemyDrop = false;
    [SerializeField, Tooltip("True for Boss Enemy drop chance")]
    private bool bossEnemyDrop = false;
    [SerializeField, Tooltip("Boss Enemy Drop ammount")]
    private int bossDropAmmount;
    [SerializeField, Tooltip("Normal Night Enemy Drop ammount")]
    private int nightNormalDropAmmount=2;
    [SerializeField, Tooltip("Tough Night Enemy Drop ammount")]
    private int nightToughDropAmmount=3;

    [SerializeField, Tooltip("Low grade posible Material Drops")]
    private GameObject[] lowMaterials;
    [SerializeField, Tooltip("Medium grade posible Material Drops")]
    private GameObject[] mediumMaterials;
    [SerializeField, Tooltip("High grade posible Material Drops")]
    private GameObject[] highMaterials;

    [HeaderAttribute("Experience variables"), SerializeField,Space(10)]
    private int xpToAward;
    private PlayerLeveling playerLv_ref;
    private MissionsManager missManager_ref;

    [SerializeField, Space(10), HeaderAttribute("Last damaged bodypart")]
    private bool animatedDeath;
    [SerializeField]
    private NPCAnim npcAnim_ref;

    public DamagedBodyPart lastDamagedPart = DamagedBodyPart.None;

    [HeaderAttribute("Hit Effects & bullet time")]
    public Color OriginalColour;
    private float roundedDamage;
    public SkinnedMeshRenderer m_SkinnedMeshRenderer;
    private Coroutine flashCorountine;
    public bool takeFlashDamage;

    [SerializeField, HeaderAttribute("Audio mixers set up")]
    private string _OutputMixer="SFX";
    private DatabaseComponents dataComps;

    private Vector3 attackerPos2;
    private Vector3 attackDir2;
    private Transform myTransform;
    private bool explosionCheck;
    private LayerMask raymask = 1 << 13;

    [SerializeField]
    public GameObject CBTprefab;
    private RectTransform cbtRect;
    private Transform dmgCanvas_T;
    private List<GameObject> cbtList = new List<GameObject>();
    int dmgCanvasCounter = 0;

    void OnEnable()
    {
        myTransform = transform;
        RemoveBodyComponent = GetComponent<RemoveBody>();
        // The clamped result is thrown away, so sloMoDeathChance keeps its value from the
        // inspector.
        Mathf.Clamp01(sloMoDeathChance);
        if( removeBody && RemoveBodyComponent )	//If remove body is true, disable Remove Body script onEnable so body will stay in world
			RemoveBodyComponent.enabled = false;

        if( !AIComponent )	//Get AI script reference if not already defined
            AIComponent = myTransform.GetComponent<AI>();

        //Store initial hit points for NPC
        initialHitPoints = hitPoints;
        bodies = GetComponentsInChildren<Rigidbody>();	//Get all children bodies and store them in array
    }
    void Start()
    {
        dataComps = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>();
        if (!AIComponent)//Get AI script reference if not already defined in OnEnable() 
            AIComponent = myTransform.GetComponent<AI>();

        if (isNight == true)
        {
            NightModeSpawner.explodeEnemiesEvent += ExplodeEnemy;
            // Night enemies get very large attack and listen ranges, so in effect they always
            // sense the player.
            AIComponent.attackRange = 1000.00f;
            AIComponent.listenRange = 1000.0f;
            if (nightMaterial != null && enemyRenderer != null) 
            {
                enemyRenderer.material = nightMaterial;
               // The colour is taken from the night material before any flash; FlashDamage
               // restores it.
               originalColour = enemyRenderer.material.color;
                takeDamage = false;
            }
        }
        GameObject DataBaseObj = GameObject.FindGameObjectWithTag("Database");
        playerLv_ref = DataBaseObj.GetComponent<PlayerLeveling>();
        if (isKing)
        {
            nightMode_ref = DataBaseObj.GetComponent<DatabaseComponents>().night_ref;
        }
        missManager_ref = DataBaseObj.GetComponent<DatabaseComponents>().missManager_ref;
        npcAnim_ref = this.gameObject.GetComponent<NPCAnim>();
        StartCoroutine(CountEnemiesCo());
        
     // Each instance adds an empty handler so the static events are never null when raised without
     // a check in CountEnemiesCo and CallDeadEnemy; OnDestroy removes one per instance.
     bossCounterEvent += subscriptionNull;
        enemyCountingEvent += subscriptionNull;
        deadBossEvent += subscriptionNull;
        deadEnemyEvent += subscriptionNull;
	}
    IEnumerator CountEnemiesCo() 
    {
        
        // The half-second wait lets the counters' own listeners subscribe before this NPC reports
        // itself. Night enemies are left out of the regular enemy count.
        yield return new WaitForSeconds(0.5f);
        if (isEnemy)
        {
            if (!isNight)
            {
                enemyCountingEvent();
            }
        }
        if (isBosstype)
        {
            bossCounterEvent();
        }
    }
    void subscriptionNull() { }

    //Constantly check if ragdoll has been activated. If so, enable ragdoll control, and vice versa.
    void Update()
    {
		// Ragdoll toggling is only done for NPCs with more than one Rigidbody. The ragdollState
		// flag makes each transition run once per change of ragdollActive.
		if( bodies.Length > 1 )
		{
			if( !ragdollActive ) //Use Ragdoll variable to switch ragdoll mode, ** this variable change during runtime is only used for special cases
			{
				if( !ragdollState )	//If ragdoll state is false and ragdollActive is false, disable ragdoll control
				{
					//Change to active mode
                    foreach( Rigidbody r in bodies )
						r.isKinematic = true;
	
					//Re-Activate animations and physics/movement of player.
					if( !AIComponent.useMecanim )
					{
						AIComponent.AnimationComponent.enabled = true;
						AIComponent.AnimationComponent.Play("idle");
					}
					else
						AIComponent.AnimatorComponent.enabled = true;

					if( gunObj )
					{
						gunObj.gameObject.SetActive(true);
						if( gunInst )
							Object.Destroy(gunInst);
					}
					ragdollState = true;
				}
			}
			else
			{
				if( ragdollState ) // Change for static ragdoll on death.
				{
					//Change to death/ragdoll mode
					//Deactivate animations and physics/movement of player.
					if( !AIComponent.useMecanim )
					{
						AIComponent.AnimationComponent.Stop();
						AIComponent.AnimationComponent.enabled = false;
					}
					else
						AIComponent.AnimatorComponent.enabled = false;

					//Turn off AI collider(s) and allow ragdoll body physics control
                    foreach (Collider c in AIComponent.colliders)
					{
						// Collisions between the NPC's own colliders are turned back on, and
						// collisions with the player capsule are turned off, so the falling body
						// does not push the player.
						foreach( Collider c2 in AIComponent.colliders )
							Physics.IgnoreCollision(c, c2, false);

						if( AIComponent.FPSWalker.gameObject.activeInHierarchy )
							Physics.IgnoreCollision(c, AIComponent.FPSWalker.capsule, true);
					}

					//Turn on all colliders on ragdoll
                    foreach( Rigidbody r in bodies )
						r.isKinematic = false;

					if( gunObj )
					{
						gunObj.gameObject.SetActive(false);
	
						//Replace gun mesh with gun pickup prefab, placed over player's hands, facing forward, with a little bit of a spread.
						gunInst = Instantiate(gunItem, gunObj.position, gunObj.rotation) as GameObject;
						// This flips the pickup to face forward and moves it 0.35 units ahead of
						// the body.
						gunInst.transform.Rotate(0, 180, 180);
						Vector3 gunPos = gunInst.transform.position + transform.forward*0.35f;
						gunInst.transform.position = gunPos;
						
						// The dropped gun is only timed for removal when gunStayTime is positive;
						// the default of -1 keeps it.
						if( gunStayTime > 0.0f && gunInst.GetComponent<WeaponPickup>() )
							gunInst.GetComponent<WeaponPickup>().StartCoroutine(gunInst.GetComponent<WeaponPickup>().DestroyWeapon(gunStayTime));
					}
	
					ragdollState = false;
				}
			}
		}
	}
    public void ApplyDamage(float damage, Vector3 attackDir, Vector3 attackerPos, Transform attacker, bool isPlayer, bool isExplosion, Rigidbody hitBody = null, float bodyForce = 0.0f )	//For attackDir, (0,0,0) value is given if value is unknown.
	{
		// A dead NPC ignores further hits, so the death logic runs only once.
		if( hitPoints <= 0.0f )
			return;
        if (isKing)
        {
            // While the shield count is above zero, the king ignores all damage, including the
            // hurt animation and retaliation.
            if (GetComponent<IslandKing>().ShieldCount > 0)
            {
                return;
            }
        }
       
        if (GetComponent<LeaderBoss>())
        {
            if (GetComponent<LeaderBoss>().immune)
            {
                // An immune boss still takes 0.1 per hit instead of 0, so the hurt flash and the
                // floating number still appear.
                damage = 0.1f;
            }
            else if (GetComponent<LeaderBoss>().damageReduced)
            {
                damage = damage * GetComponent<LeaderBoss>().damageFactor;
            }
        }
        // The hurt animation plays only for hits above 10 damage, and bosses never play it.
        if (damage > 10 && !isBosstype)
        {
            StartCoroutine(HurtAnim());
        }
        if (GetComponent<BerserkerBoss>())
        {
            if (isExplosion)
            {
                AIComponent.Stun(4.0f);
            }
        }
        // The NPC retaliates only after falling under 65% of its starting health, for example
        // under 65 of 100 points. Explosions never set a retaliation target.
        if (!AIComponent.damaged && !AIComponent.huntPlayer && (hitPoints / initialHitPoints < 0.65f) && attacker && !isExplosion)
		{
			if( !isPlayer )
			{
				// Any attacker that is not the player must carry an AI component here, or this
				// line throws.
				if( attacker.GetComponent<AI>().factionNum != AIComponent.factionNum )
				{
					AIComponent.target = attacker;
					AIComponent.TargetAIComponent = attacker.GetComponent<AI>();
					AIComponent.targetEyeHeight = AIComponent.TargetAIComponent.eyeHeight;
					AIComponent.damaged = true;
				}
			}
			else
			{	//If player is allowed to turn NPC's hostile by attack them, turn the target to player.
				if( !AIComponent.ignoreFriendlyFire )
				{
					AIComponent.target = AIComponent.playerObj.transform;
					AIComponent.targetEyeHeight = AIComponent.FPSWalker.capsule.height * 0.25f;
					AIComponent.playerAttacked = true;
					AIComponent.TargetAIComponent = null;
					AIComponent.damaged = true;
				}
			}
		}
        // A new hit stops the running flash, so flashes do not stack. The stopped flash does not
        // restore the colour; the next flash does that when it finishes.
        if (flashCorountine != null)
        {
            StopCoroutine(flashCorountine);
        }
        takeFlashDamage = false;
        // The backstab multiplier is applied only when the plain damage alone would not kill. A
        // hit that kills outright skips the x32 and the bullet time, and sets hitPoints to exactly
        // 0.
        if ( ( hitPoints - damage > 0.0f ) )
        {
			if( AIComponent.playerIsBehind )	//If player is behind and player has hit this NPC using melee attack, multiply damage by 32
			{
                if ((AIComponent.PlayerWeaponsComponent.CurrentWeaponBehaviorComponent.meleeSwingDelay > 0.0f || AIComponent.PlayerWeaponsComponent.CurrentWeaponBehaviorComponent.meleeActive))
                {
                    // A backstab needs the player behind the NPC and a melee swing in progress or
                    // pending. A 5-damage stab removes 160 points, which can push hitPoints below
                    // zero.
                    hitPoints -= (damage * 32.0f);
				
					if( sloMoBackstab )	//If sloMoBackstab = true, activate bullet time (slow motion) for backstabs.
						AIComponent.PlayerWeaponsComponent.FPSPlayerComponent.StartCoroutine(AIComponent.PlayerWeaponsComponent.FPSPlayerComponent.ActivateBulletTime(sloMoBackstabTime));
                }
                else
                    hitPoints -= damage;
			}
			else
	            hitPoints -= damage;
        }
        else
        {
            hitPoints = 0.0f;
        }
        //if it wants a pos rotation to use corrently for ragdoll explosions
        attackDir2 = attackDir;
        attackerPos2 = attackerPos;
        explosionCheck = isExplosion;
        AIComponent.attackedTime = Time.time;	//Used by NPC to determine how slowly to approach damage area

        //If hitPoints are <= 0, that is, NPC has been killed, call MonoBehaviour Die() method.
        if ( hitPoints <= 0.0f )
        {
            AIComponent.vocalFx.Stop();
			// If sloMoDeathChance is 0, this can still succeed when Random.value returns exactly
			// 0.
			if( sloMoDeathChance >= Random.value )
			{	//Sloe mo dodeath chance successful, call bullet time enumerator for duration of sloMoDeathTime variable defined in inspector.
				if( isPlayer )	//Check that killer of NPC is player. If so, activate slow motion.
					AIComponent.PlayerWeaponsComponent.FPSPlayerComponent.StartCoroutine(AIComponent.PlayerWeaponsComponent.FPSPlayerComponent.ActivateBulletTime(sloMoDeathTime));
			}
			
			if( isAnimal )
			{
				RagDollDie(hitBody, bodyForce);
				// Deaths of animals also spawn the replacement; dead keeps it, so DeathAnim spawns
				// no second one.
				dead = (Instantiate(deadReplacement, transform.position, transform.rotation) as GameObject).transform;
			}
			else
			{	//Check if there is only one body in Ragdoll, if so, use Die(), if not, use RagDollDie to activate ragdoll physics
				// An NPC with one or zero Rigidbodies uses the replacement-mesh death. An NPC with
				// two or more uses the physics ragdoll, unless ragdoll mode is already active.
				if( bodies.Length < 2 )
				//Single body
					Die();
				else
				//More than one body
					if( !ragdollActive )
						RagDollDie(hitBody, bodyForce);
			}
        }
        else
        {
            // No flash and no floating number appear for zero damage, which can happen after the
            // LeaderBoss damage factor.
            if (damage != 0.0f)
            {
                flashCorountine = StartCoroutine(FlashDamage());
                roundedDamage = Mathf.Round(damage);
                InitCBT(roundedDamage.ToString());
                takeFlashDamage = true;
            }
        }
    }
    //Call when killing NPC if NPC has multiple hit detection child objects. This means they are physics ragdoll controlled when killed, instead of this.Die() method, using static ragdoll.
    private void RagDollDie( Rigidbody hitBody, float bodyForce )
    {
        if( dieSound )
        {
            AudioMixer _AudioMixer = dataComps.audioHandler_ref.mixer;
            AudioSource newSource = PlayAudioAtPos.PlayClipAt(dieSound, this.transform.position, 1.0f, 1.0f, 1.0f, 1.0f, 500f);
            // This takes the first mixer group whose name matches _OutputMixer and throws if none
            // matches.
            newSource.outputAudioMixerGroup = _AudioMixer.FindMatchingGroups(_OutputMixer)[0];
        }
        NightModeSpawner.explodeEnemiesEvent -= ExplodeEnemy;
        CallDeadEnemy();
        GrantExpToPlayer();
        if (GetComponent<EnableOnDeath>())
        {
            GetComponent<EnableOnDeath>().ActivateOnDeath();
        }
        if (!isNight)
        {
            RandomMaterialSpawn();
        }
        if (isNight)
        {
            NightEnemyRandomMaterialSpawn();
        }
        AIComponent.NPCRegistryComponent.UnregisterNPC(AIComponent);
		if( AIComponent.spawned )
		{
			if( AIComponent.NPCSpawnerComponent )
				AIComponent.NPCSpawnerComponent.UnregisterSpawnedNPC(AIComponent);
		}
		if( !AIComponent.useMecanim )
			AIComponent.AnimationComponent.enabled = false;
		else
			AIComponent.AnimatorComponent.enabled = false;

		if( AIComponent.NPCAttackComponent.muzzleFlash )
				AIComponent.NPCAttackComponent.muzzleFlash.enabled = false;
		
		AIComponent.NPCAttackComponent.enabled = false;
        AIComponent.StopAllCoroutines();
        AIComponent.agent.enabled = false;
        AIComponent.enabled = false;
        // Update turns the bodies non-kinematic on the next frame; the force is applied after a
        // 0.02 s delay, once they can react.
        ragdollActive = true;
        this.StartCoroutine(ApplyForce(hitBody, bodyForce));
        if (!animatedDeath)
        {
            if (RemoveBodyComponent)
            {
                if (removeBody)
                {
                    RemoveBodyComponent.enabled = true;
                    RemoveBodyComponent.bodyStayTime = bodyStayTime;

                }
                else
                    RemoveBodyComponent.enabled = false;
            }
        }
        else
        {
            StartCoroutine(DeathAnim());
        }
    }
   public IEnumerator ApplyForce(Rigidbody body, float force)
   {
        yield return new WaitForSeconds(0.02f);
         if (explosionCheck == false)
         {
             // For non-explosion deaths this pushes only hitBody, when one was given.
             if (body)
                 body.AddForce(attackDir2 *(attackForce), ForceMode.Impulse);
         }
         else
         {
             foreach (Rigidbody rb in bodies)
             {
              if (rb)
              {
              // The origin is set 2.5 units below the blast point, so the bodies are thrown up and
              // out. Each one gets a random impulse of 2.5 to 4.5.
              rb.AddForce((myTransform.position - (attackerPos2 + (Vector3.up*-2.5f))).normalized * Random.Range(2.5f, 4.5f), ForceMode.Impulse);
              }
             }
         }
     }
    public IEnumerator FlashDamage()
    {
        if (isNight)
        {
            if (enemyRenderer)
            {
                // Color channels are clamped to 0..1 when rendered, so a red of 100 gives a full
                // red tint at half alpha.
                enemyRenderer.material.color = new Color(100, 0.5f, 0.5f, .5f);
                yield return new WaitForSeconds(0.2f);
                enemyRenderer.material.color =originalColour;
            }
        }
        else
        {
            if (m_SkinnedMeshRenderer)
            {
                m_SkinnedMeshRenderer.material.color = new Color(100, 0.5f, 0.5f, .5f);
                yield return new WaitForSeconds(0.2f);
                m_SkinnedMeshRenderer.material.color = OriginalColour;
            }
        }
    }
    /// <summary>
    /// This pools floating damage texts under the child named DamageCanvas. It reuses the first
    /// inactive entry, and creates a new one only when all entries are active.
    /// </summary>
    private void InitCBT(string text)
    {
        if (CBTprefab)
        {
            dmgCanvasCounter = 0;
            if (cbtList.Count == 0)
            {
                GameObject tempText = GameObject.Instantiate(CBTprefab);
                cbtList.Add(tempText);

                tempText.SetActive(true);
                cbtRect = tempText.GetComponent<RectTransform>();
                // The canvas is looked up only when the first text is created. Later reuse and
                // growth depend on this cached transform.
                dmgCanvas_T = this.transform.FindChild("DamageCanvas").GetComponent<Transform>();
                tempText.transform.SetParent(dmgCanvas_T);


                cbtRect.transform.localPosition = CBTprefab.transform.localPosition;
                cbtRect.transform.localScale = CBTprefab.transform.localScale;
                cbtRect.transform.localRotation = CBTprefab.transform.localRotation;
                tempText.GetComponent<Text>().text = text;
                return;

            }
            for (int i = 0; i < cbtList.Count; i++)
            {
                dmgCanvasCounter += 1;
                if (cbtList[i].activeSelf == false)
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
            // After the loop finds no inactive entry, the counter equals the list length, so this
            // branch always runs in that case.
            if (dmgCanvasCounter == cbtList.Count)
            {
                GameObject tempText = GameObject.Instantiate(CBTprefab);
                cbtList.Add(tempText);

                tempText.SetActive(true);
                cbtRect = tempText.GetComponent<RectTransform>();

                tempText.transform.SetParent(dmgCanvas_T);

                cbtRect.transform.localPosition = CBTprefab.transform.localPosition;
                cbtRect.transform.localScale = CBTprefab.transform.localScale;
                cbtRect.transform.localRotation = CBTprefab.transform.localRotation;
                tempText.GetComponent<Text>().text = text;

            }

        }

    }

	//Static method to call when killing NPC, just simply turn off all active components, cancel all coroutines, stop all Animations, stop navmesh agent and disable AI Script.
	//This method is called if no child bodies exist for this NPC. It will simply remove the NPC after a specified bodyStayTime,;
    private void Die()
    {
        CallDeadEnemy();
        GrantExpToPlayer();
        NightModeSpawner.explodeEnemiesEvent -= ExplodeEnemy;
        if (GetComponent<EnableOnDeath>())
        {
            GetComponent<EnableOnDeath>().ActivateOnDeath();
        }
        if ( dieSound )
			PlayAudioAtPos.PlayClipAt(dieSound, transform.position, 1.0f, 1.0f, 1.0f, 1.0f,500f);
		AIComponent.NPCRegistryComponent.UnregisterNPC(AIComponent);
		if( AIComponent.spawned )
		{
			if( AIComponent.NPCSpawnerComponent )
				AIComponent.NPCSpawnerComponent.UnregisterSpawnedNPC(AIComponent);
		}
		AIComponent.agent.Stop();
		AIComponent.StopAllCoroutines();
        if (!isNight)
        {
            RandomMaterialSpawn();
        }
        if (isNight)
        {
            NightEnemyRandomMaterialSpawn();
        }
        // Without a deadReplacement, this path leaves the object in place with its AI coroutines
        // stopped.
        if( deadReplacement ) //If not null, Simply switch to a ragdoll replacement, instead of static ragdoll, or removing this Game Object
        {
            // Arrows stuck in the NPC are detached and made into physics pickups before this
            // object is destroyed, so they do not vanish with it.
            ArrowObject[] arrows = gameObject.GetComponentsInChildren<ArrowObject>(true);
            
            RaycastHit hit;
            foreach (ArrowObject ao in arrows)
            {
                ao.transform.parent = null;
                ao.myRigidbody.isKinematic = false;
                ao.myBoxCol.isTrigger = false;
                ao.gameObject.tag = "Usable";
                ao.falling = true;    
            }

            dead = (Instantiate(deadReplacement, transform.position, transform.rotation) as GameObject).transform;
            RemoveBodyComponent = dead.gameObject.GetComponent<RemoveBody>();
			// The replacement copies the pose of the live bones by matching child names. Bones
			// whose names are missing in the source keep their prefab pose.
			CopyTransformsRecurse(transform, dead);
			
			Collider[] controlCols = dead.GetComponentsInChildren<Collider>();
            foreach( Collider c in controlCols )
				Physics.IgnoreCollision(c, AIComponent.FPSWalker.capsule, true);

            //Optionally, apply physics force to racgoll replacement. Either push the body back jujst a little if it was a headshot,
            //or push it implosion style from the explosion pos back to the ourter radius of the explosion
            if (Physics.SphereCast(attackerPos2, 0.2f, attackDir2, out hit, 750.0f, raymask) && hit.rigidbody && attackDir2.x != 0)
                hit.rigidbody.AddForce(attackDir2 * 10.0f, ForceMode.Impulse);
            else
            {
                Component[] replacementBodies = dead.GetComponentsInChildren(typeof(Rigidbody));
                Rigidbody tempRb;
                foreach (Component c in replacementBodies)
                {
                    tempRb = (Rigidbody)c;
                    if (explosionCheck == true)
                    {
                        tempRb.AddForce((myTransform.position - (attackerPos2 + (Vector3.up * -2.5f))).normalized * Random.Range(4.5f, 7.5f), ForceMode.Impulse);
                    }
                    else
                    {
                        if (tempRb.transform.name == "Chest")
                            tempRb.AddForce((myTransform.position - attackerPos2).normalized * 10.0f, ForceMode.Impulse);
                    }
                }
            }
            if (isKing)
            {
                SaveSystem.SetKingStatus(0);
                nightMode_ref.TurnToStone(kingIndexNum, gameObject.transform);
            }
            if ( RemoveBodyComponent )
            {
                if( removeBody )
                {
                    RemoveBodyComponent.enabled = true;
                    RemoveBodyComponent.bodyStayTime = bodyStayTime;
                }
                else
                    RemoveBodyComponent.enabled = false;
            }
            // With animatedDeath, destruction is deferred to DeathAnim, which keeps this
            // replacement.
            if (!animatedDeath)
            {
                if (notParent)
                    Destroy(transform.parent.gameObject);
                else
                    Destroy(transform.gameObject);
            }
            else
            {
                StartCoroutine(DeathAnim());
            }
        }
	}
    private IEnumerator HurtAnim()
    {
        yield return new WaitForSeconds(0.01f);
        npcAnim_ref.AnimationHurtCaller(lastDamagedPart);
    }
    private IEnumerator DeathAnim()
    {
        yield return new WaitForSeconds(0.01f);
        npcAnim_ref.AnimationKillCaller(lastDamagedPart);
        yield return new WaitForSeconds(0.6f);
        if (deadReplacement && !dead)
        {
            Instantiate(deadReplacement, transform.position, transform.rotation);
        }
        if (RemoveBodyComponent)
        {
            if (removeBody)
            {
                RemoveBodyComponent.enabled = true;
                RemoveBodyComponent.bodyStayTime = bodyStayTime;
            }
            else
                RemoveBodyComponent.enabled = false;
        }
        if (notParent)
            Destroy(transform.parent.gameObject);
        else
            Destroy(transform.gameObject);
    }
    private void CallDeadEnemy()
    {
        dataComps.GetComponent<DataBaseManager>().levelEnemiesKilled += 1;
        if (isSpecific == true)
        {
            missManager_ref.SpecificEnemyCounting(specificNum);
        }


        if (isEnemy && !isNight && !isKing)
        {
            // This is raised without a null check. It relies on at least one live instance having
            // added subscriptionNull in Start.
            deadEnemyEvent();
        }
        if (isBosstype && !isNight && !isKing)
        {
            // Boss kills on regular levels are saved against the current level index before the
            // event fires.
            SaveSystem.SetIslandKingKilled(dataComps.gameObject.GetComponent<DataBaseManager>().currentLevelIndex);
            deadBossEvent();
        }
        if (isNight)
        {
            // deadNightEnemyEvent never gets the empty handler, so this throws if nothing has
            // subscribed to it when a night enemy dies.
            deadNightEnemyEvent();
        }
        if (SteamManager.Initialized)
        {
            dataComps.steamStatsAndAch_ref.AddEnemyBeaten();
            if (isBosstype)
            {
                dataComps.steamStatsAndAch_ref.UnlockAchievement(Achievement.ACH_KillFirstIslandKing);
                int kingsKilled = 0;
                // This counts the saved kings killed so far, and the count is reported as the
                // islands-beaten stat.
                foreach (bool killed in SaveSystem.GetIslandKingsKilled()) 
                {
                    if (killed)
                    {
                        kingsKilled += 1;
                    }
                }
                dataComps.steamStatsAndAch_ref.IslandKingsBeaten( kingsKilled);
            }
            if (AIComponent.isBurning > 0)
            {
                dataComps.steamStatsAndAch_ref.AddEnemyKilledOnFire();
            }
        }
    }
    private void ExplodeEnemy()
    {
        if (poofParticles)
        {
            Instantiate(poofParticles, transform.position, Quaternion.identity);
        }
        NightModeSpawner.explodeEnemiesEvent -= ExplodeEnemy;
        if (gameObject)
        {
            Destroy(gameObject);
        }
    }
    
    //Recursive method to copy position, rotation, scale of all child gameObjects under src, to dst
    private static void CopyTransformsRecurse( Transform src, Transform dst )
	{
		dst.position = src.position;
		dst.rotation = src.rotation;
		// This iterates over the destination's children, so bones that exist only in the source
		// are ignored.
		foreach( Transform child in dst )
		{
			Transform curSrc = src.Find(child.name);
			if( curSrc )
				CopyTransformsRecurse(curSrc, child);
		}
	}

    private void RandomMaterialSpawn()
    {
       if( normalEnemyDrop)
        {
            // Random.Range(0, 100) returns 0 to 99. This gives low on 0 to 65 (66%), medium on 66
            // to 90 (25%) and high on 91 to 99 (9%).
            int normalChance = Random.Range(0, 100);
            if (normalChance <= 65)
            {
                SpawnRandomLowMaterial();
            }
            if (normalChance > 65 && normalChance <= 90)
            {
                SpawnRandomMediumMaterial();
            }
            if (normalChance > 90 && normalChance <= 100)
            {
                SpawnRandomHighMaterial();
            }
        }
       if(toughEnemyDrop)
        {
            int toughChance = Random.Range(0, 100);
            // Here the split is medium on 0 to 70 (71%) and high on 71 to 99 (29%).
            if (toughChance <= 70)
            {
                SpawnRandomMediumMaterial();
            }
            if (toughChance > 70 && toughChance <= 100)
            {
                SpawnRandomHighMaterial();
            }
        }
       if(bossEnemyDrop)
        {
            for (int i = 0; i < bossDropAmmount; i++)
            {
                int bossChance = Random.Range(0, 100);

                if (bossChance <= 70)
                {
                    SpawnRandomMediumMaterial();
                }
                if (bossChance > 70 && bossChance <= 100)
                {
                    SpawnRandomHighMaterial();
                }
            }
        }
    }
    private void SpawnRandomLowMaterial()
    {
        // If the only entry is null, nothing drops. An empty array drops nothing.
        if (lowMaterials.Length == 1 && lowMaterials[0] != null)
        {
            GameObject drop= Instantiate(lowMaterials[0], transform.position, lowMaterials[0].transform.rotation) as GameObject;
            drop.transform.Translate(0, 1, 0);
        }
        if (lowMaterials.Length > 1)
        {
            int random = Random.Range(0, lowMaterials.Length);
            if (lowMaterials[random] != null)
            {
                GameObject drop= Instantiate(lowMaterials[random], transform.position, lowMaterials[random].transform.rotation) as GameObject;
                drop.transform.Translate(0, 1, 0);
            }
        }
    }
    private void SpawnRandomMediumMaterial()
    {
        if (mediumMaterials.Length == 1 && mediumMaterials[0] != null)
        {
            GameObject drop=Instantiate(mediumMaterials[0], transform.position, mediumMaterials[0].transform.rotation) as GameObject;
            drop.transform.Translate(0, 1, 0);
        }
        if (mediumMaterials.Length > 1)
        {
            int random = Random.Range(0, mediumMaterials.Length);
            if (mediumMaterials[random] != null)
            {
                GameObject drop = Instantiate(mediumMaterials[random], transform.position, mediumMaterials[random].transform.rotation) as GameObject;
                drop.transform.Translate(0, 1, 0);
            }
        }
    }
    private void SpawnRandomHighMaterial()
    {
        if (highMaterials.Length == 1 && highMaterials[0] != null)
        {
            GameObject drop = Instantiate(highMaterials[0], transform.position, highMaterials[0].transform.rotation) as GameObject;
            drop.transform.Translate(0, 1, 0);
        }
        if (highMaterials.Length > 1)
        {
            int random = Random.Range(0, highMaterials.Length);
            if (highMaterials[random] != null)
            {
                GameObject drop= Instantiate(highMaterials[random], transform.position, highMaterials[random].transform.rotation) as GameObject;
                drop.transform.Translate(0, 1, 0);
            }

        }
    }
    private void NightEnemyRandomMaterialSpawn()
    {
        if (normalEnemyDrop)
        {
            for (int i = 0; i < nightNormalDropAmmount; i++)
            {
                int normalChance = Random.Range(0, 100);
                if (normalChance <= 40)
                {
                    SpawnRandomLowMaterial();
                }
                if (normalChance >= 41 && normalChance <= 86)
                {
                    SpawnRandomMediumMaterial();
                }
                if (normalChance >= 87 && normalChance <= 100)
                {
                    SpawnRandomHighMaterial();
                }
            }
        }
        if (toughEnemyDrop)
        {
            for (int i = 0; i < nightToughDropAmmount; i++)
            {
                int toughChance = Random.Range(0, 100);
                if (toughChance <= 40)
                {
                    SpawnRandomMediumMaterial();
                }
                if (toughChance >= 41 && toughChance <= 100)
                {
                    SpawnRandomHighMaterial();
                }
            }
        }
    }
    private void GrantExpToPlayer()
    {
        if (gameObject.GetComponent<EnemyID>())
        {
            EnemyID enemyID = gameObject.GetComponent<EnemyID>();
            enemyID.KillEnemy();
        }
        int grantXp = xpToAward;
        // A night enemy gets extra XP on top of its base. A normal-drop enemy gets 20% more, so 10
        // becomes 12. Any other night enemy gets double plus 1 if it is tough, so 10 becomes 21.
        float extraXpF = (float)xpToAward;
        if (isNight)
        {
            if (normalEnemyDrop)
            {
                extraXpF = extraXpF * 0.2f;
            }
            grantXp = grantXp + (int)extraXpF;
            if (toughEnemyDrop)
            {
                grantXp = grantXp + 1;
            }
        }
        if (isKing)
        {
            grantXp = grantXp + 10;
        }
        playerLv_ref.Xp += grantXp;
    }
    void OnDestroy()
    {
        bossCounterEvent -= subscriptionNull;
        enemyCountingEvent -= subscriptionNull;
        deadBossEvent -= subscriptionNull;
        deadEnemyEvent -= subscriptionNull;
    }
 
}
