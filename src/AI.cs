using UnityEngine;
using System.Collections;

/// <summary>
/// NPC brain: senses its target (the player, or the NPC that provoked it), walks to it with the
/// NavMeshAgent and makes NPCAttack fire once in shooting range. Stun, freeze, special attacks and
/// banner buffs last until their end time; burning deals damage over time.
/// </summary>
public class AI : MonoBehaviour
{
	[Header("Components")]
	[HideInInspector] public CharacterDamage CharacterDamageComponent;
	[HideInInspector] public NPCAttack NPCAttackComponent;
	[HideInInspector] public NavMeshAgent agent;
	[Tooltip("True to drive an Animator, false for the legacy Animation component.")]
	public bool useMecanim;
	public Animation AnimationComponent;
	public Animator AnimatorComponent;
	[Tooltip("Voice of this NPC; stopped when it dies.")]
	public AudioSource vocalFx;
	[HideInInspector] public Collider[] colliders;              //This NPC's own colliders
	[HideInInspector] public FPSRigidBodyWalker FPSWalker;
	[HideInInspector] public PlayerWeapons PlayerWeaponsComponent;
	[HideInInspector] public NPCRegistry NPCRegistryComponent;
	[HideInInspector] public NPCSpawner NPCSpawnerComponent;
	[HideInInspector] public bool spawned;                       //True if an NPCSpawner made this NPC

	[Header("Targeting")]
	[Tooltip("NPCs of the same faction don't turn on each other.")]
	public int factionNum = 1;
	[Tooltip("Always hunt the target, whatever the distance.")]
	public bool huntPlayer;
	[Tooltip("If true, hits from the player don't make this NPC hostile.")]
	public bool ignoreFriendlyFire;
	[Tooltip("Height of this NPC's eyes above its pivot.")]
	public float eyeHeight = 1.6f;
	[Tooltip("Layers that block this NPC's sight.")]
	public LayerMask sightMask = ~((1 << 13) | (1 << 2));
	[HideInInspector] public GameObject playerObj;
	[HideInInspector] public Transform target;
	[HideInInspector] public AI TargetAIComponent;              //AI of the target when it is an NPC
	[HideInInspector] public float targetEyeHeight;
	[HideInInspector] public bool targetVisible;
	[HideInInspector] public bool playerIsBehind;
	[HideInInspector] public bool damaged;
	[HideInInspector] public bool playerAttacked;
	[HideInInspector] public float attackedTime = -100.0f;      //Time.time of the last hit taken

	[Header("Ranges and speed")]
	[Tooltip("Hears the target within this distance, even out of sight.")]
	public float listenRange = 20.0f;
	[Tooltip("Sees the target within this distance.")]
	public float attackRange = 40.0f;
	[Tooltip("Stops and attacks when the visible target is this close.")]
	public float shootRange = 15.0f;
	public float baseRunSpeed = 6.0f;
	[Tooltip("Seconds an NPC keeps hunting after being hit.")]
	public float alertTime = 5.0f;

	[Header("Attack timing")]
	[Tooltip("Seconds between coming into range, or the end of a volley, and the next volley.")]
	public float delayShootTime = 0.5f;
	[Tooltip("Seconds a volley lasts.")]
	public float shotDuration = 1.0f;
	[Tooltip("Random extra delay up to this many seconds.")]
	public float randShotDelay = 0.5f;

	[Header("Status effects")]
	[Tooltip("Damage per second while burning.")]
	public float burnDamage = 5.0f;
	public float bannerSpeedMultiplier = 1.5f;
	public float bannerDamageMultiplier = 1.5f;
	[HideInInspector] public float isBurning;                    //Seconds of burning left
	[HideInInspector] public bool buffed;                        //True while a banner buff lasts

	[Header("Legacy animation clips")]
	public string idleAnim = "idle";
	public string runAnim = "run";
	public string attackAnim = "shoot";

	private float stunEnd;
	private float freezeEnd;
	private float specialEnd;
	private float buffEnd;
	private bool attacking;
	private float nextVolleyTime;
	private float volleyEnd;
	private bool goingToPos;
	private bool goToIgnoresPlayer;
	private Vector3 goToPos;

	void Awake()
	{
		CharacterDamageComponent = GetComponent<CharacterDamage>();
		NPCAttackComponent = GetComponent<NPCAttack>();
		agent = GetComponent<NavMeshAgent>();
		if (!AnimationComponent)
			AnimationComponent = GetComponentInChildren<Animation>();
		if (!AnimatorComponent)
			AnimatorComponent = GetComponentInChildren<Animator>();
		if (!vocalFx)
			vocalFx = GetComponent<AudioSource>();
		if (!vocalFx)
			vocalFx = gameObject.AddComponent<AudioSource>();
		colliders = GetComponentsInChildren<Collider>();
	}

	void Start()
	{
		// The NPC's own colliders don't collide with each other until it turns into a ragdoll.
		foreach (Collider c in colliders)
			foreach (Collider c2 in colliders)
				if (c != c2)
					Physics.IgnoreCollision(c, c2, true);

		playerObj = GameObject.FindGameObjectWithTag("Player");
		FPSWalker = playerObj.GetComponent<FPSRigidBodyWalker>();
		PlayerWeaponsComponent = FindObjectOfType<PlayerWeapons>();
		target = playerObj.transform;

		if (!NPCRegistryComponent)
			NPCRegistryComponent = FindObjectOfType<NPCRegistry>();
		NPCRegistryComponent.RegisterNPC(this);
	}

	void Update()
	{
		if (CharacterDamageComponent.hitPoints <= 0.0f)
		{
			NPCAttackComponent.firing = false;
			targetVisible = false;
			return;
		}
		buffed = Time.time < buffEnd;
		agent.speed = buffed ? baseRunSpeed * bannerSpeedMultiplier : baseRunSpeed;

		// A target NPC that died or vanished is dropped for the player.
		if (!target || (TargetAIComponent && TargetAIComponent.CharacterDamageComponent.hitPoints <= 0.0f))
		{
			target = playerObj.transform;
			TargetAIComponent = null;
			targetEyeHeight = FPSWalker.capsule.height * 0.25f;
			damaged = false;
		}

		Vector3 toPlayer = playerObj.transform.position - transform.position;
		playerIsBehind = Vector3.Dot(transform.forward, toPlayer.normalized) < -0.5f;

		float distance = Vector3.Distance(transform.position, target.position);
		targetVisible = distance <= attackRange && CanSeeTarget();

		// Frozen and stunned NPCs neither move nor attack; a stunned one still turns to its target.
		// The animation is left alone, so a special or hide animation keeps playing.
		if (Time.time < freezeEnd || Time.time < stunEnd)
		{
			StopAttack();
			agent.Stop();
			if (Time.time >= freezeEnd)
				FaceTowards(target.position);
			return;
		}

		bool hunting = huntPlayer || damaged || targetVisible || distance <= listenRange || Time.time - attackedTime < alertTime;

		if (goingToPos && (goToIgnoresPlayer || !hunting))
		{
			StopAttack();
			if (Vector3.Distance(transform.position, goToPos) <= agent.stoppingDistance + 1.0f)
			{
				goingToPos = false;
				agent.Stop();
				PlayAnim(idleAnim, 0.0f);
			}
			else
				MoveTo(goToPos);
			return;
		}

		if (targetVisible && distance <= shootRange)
		{
			agent.Stop();
			FaceTowards(target.position);
			Attack();
		}
		else
		{
			StopAttack();
			if (hunting)
				MoveTo(target.position);
			else
			{
				agent.Stop();
				PlayAnim(idleAnim, 0.0f);
			}
		}
	}

	/// <summary>
	/// Volleys: after delayShootTime plus a random delay, NPCAttack fires for shotDuration seconds.
	/// No volley starts during a special attack.
	/// </summary>
	void Attack()
	{
		if (!attacking)
		{
			attacking = true;
			nextVolleyTime = Time.time + delayShootTime + Random.Range(0.0f, randShotDelay);
		}
		if (Time.time < specialEnd)
			NPCAttackComponent.firing = false;
		else if (!NPCAttackComponent.firing && Time.time >= nextVolleyTime)
		{
			NPCAttackComponent.firing = true;
			volleyEnd = Time.time + shotDuration;
		}
		else if (NPCAttackComponent.firing && Time.time >= volleyEnd)
		{
			NPCAttackComponent.firing = false;
			nextVolleyTime = Time.time + delayShootTime + Random.Range(0.0f, randShotDelay);
		}
		PlayAnim(NPCAttackComponent.firing ? attackAnim : idleAnim, 0.0f);
	}

	void StopAttack()
	{
		attacking = false;
		NPCAttackComponent.firing = false;
	}

	void MoveTo(Vector3 pos)
	{
		agent.destination = pos;
		agent.Resume();
		FaceTowards(pos);
		PlayAnim(runAnim, agent.speed);
	}

	void FaceTowards(Vector3 pos)
	{
		Vector3 lookPos = pos - transform.position;
		lookPos.y = 0;
		if (lookPos.sqrMagnitude > 0.01f)
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(lookPos), Time.deltaTime * 8.0f);
	}

	bool CanSeeTarget()
	{
		RaycastHit hit;
		Vector3 eye = transform.position + Vector3.up * eyeHeight;
		Vector3 targetEye = target.position + Vector3.up * targetEyeHeight;
		if (!Physics.Linecast(eye, targetEye, out hit, sightMask))
			return true;
		return hit.transform.IsChildOf(target);
	}

	// Special attack animations play on their own, so the movement animation is not touched while
	// one runs.
	void PlayAnim(string clip, float speed)
	{
		if (Time.time < specialEnd)
			return;
		if (useMecanim)
		{
			AnimatorComponent.SetFloat("Speed", speed);
			AnimatorComponent.SetBool("Firing", NPCAttackComponent.firing);
		}
		else
			AnimationComponent.CrossFade(clip);
	}

	/// <summary>No moving or attacking for the given seconds.</summary>
	public void Stun(float duration)
	{
		stunEnd = Mathf.Max(stunEnd, Time.time + duration);
	}

	/// <summary>No moving, turning or attacking for the given seconds.</summary>
	public void Freeze(float duration)
	{
		freezeEnd = Mathf.Max(freezeEnd, Time.time + duration);
	}

	/// <summary>Busy with a special attack: no regular volleys for the given seconds.</summary>
	public void SpecialAttacking(float duration)
	{
		specialEnd = Mathf.Max(specialEnd, Time.time + duration);
	}

	/// <summary>Runs faster and hits harder for the given seconds.</summary>
	public void BannerBuff(float duration)
	{
		buffEnd = Mathf.Max(buffEnd, Time.time + duration);
	}

	/// <summary>Sets the NPC on fire for the given seconds, or longer if it already burns longer.</summary>
	public void Burn(float duration)
	{
		if (isBurning > 0.0f)
			isBurning = Mathf.Max(isBurning, duration);
		else
		{
			isBurning = duration;
			StartCoroutine(BurnCo());
		}
	}

	IEnumerator BurnCo()
	{
		while (isBurning > 0.0f && CharacterDamageComponent.hitPoints > 0.0f)
		{
			yield return new WaitForSeconds(0.5f);
			// isBurning is still above 0 here, so a kill by fire counts as killed on fire.
			CharacterDamageComponent.ApplyDamage(burnDamage * 0.5f, Vector3.zero, transform.position, null, true, false);
			isBurning -= 0.5f;
		}
		if (isBurning < 0.0f)
			isBurning = 0.0f;
	}

	/// <summary>
	/// Walks to pos. With ignorePlayer true the NPC goes there even while it hunts (lured by a
	/// flare); otherwise only while it has nothing to hunt.
	/// </summary>
	public void GoToPosition(Vector3 pos, bool ignorePlayer)
	{
		goToPos = pos;
		goToIgnoresPlayer = ignorePlayer;
		goingToPos = true;
	}

	// A ragdoll death switches the AI off; the dead sees nothing.
	void OnDisable()
	{
		targetVisible = false;
	}

	void OnDestroy()
	{
		if (NPCRegistryComponent)
			NPCRegistryComponent.UnregisterNPC(this);
	}
}
