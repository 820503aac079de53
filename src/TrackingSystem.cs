/*
 * Each frame Update asks NearestEnemy for a target, turns toward it around the vertical axis only,
 * and calls Shoot when both the timer and the angle allow. Shoot damages the target, plays the
 * sound and counts down shotsLeft. OnEnable resets ammo and timer, so a turret taken again from
 * the pool starts full.
 */
using UnityEngine;

/// <summary>
/// Turret the player places. It turns toward the nearest living NPC within range and, once aimed,
/// shoots it every fireRate seconds. When its ammo is spent it goes back to the object pool.
/// </summary>
public class TrackingSystem : MonoBehaviour
{
	[Tooltip("Slot of this prefab in the object pool.")]
	public int objectPoolIndex;

	[Header("Targeting")]
	public float range = 25.0f;
	[Tooltip("Degrees per second.")]
	public float turnSpeed = 180.0f;
	[Tooltip("Fires only when the target is within this angle of its facing.")]
	public float fieldOfView = 10.0f;

	[Header("Shooting")]
	[Tooltip("Seconds between shots.")]
	public float fireRate = 0.5f;
	public float damage = 10.0f;
	[Tooltip("Shots before the turret is used up.")]
	public int ammo = 30;
	public AudioClip fireSnd;

	private NPCRegistry registry;
	private int shotsLeft;
	private float fireTimer;

	void OnEnable()
	{
		registry = FindObjectOfType<NPCRegistry>();
		shotsLeft = ammo;
		fireTimer = 0.0f;
	}

	void Update()
	{
		CharacterDamage target = NearestEnemy();
		if (!target)
			return;

		// Height is dropped so the turret only yaws; a target almost straight above or below gives
		// a near zero vector, and the frame is skipped instead of aiming at it.
		Vector3 lookPos = target.transform.position - transform.position;
		lookPos.y = 0;
		if (lookPos.sqrMagnitude < 0.01f)
			return;
		Quaternion lookRotation = Quaternion.LookRotation(lookPos);
		transform.rotation = Quaternion.RotateTowards(transform.rotation, lookRotation, turnSpeed * Time.deltaTime);

		// The timer only runs while a target exists, and keeps counting while the turret turns, so
		// the first aimed frame can shoot at once. With fireRate 0.5 and ammo 30 a turret lasts at
		// least 15 seconds of firing.
		fireTimer += Time.deltaTime;
		if (fireTimer >= fireRate && Quaternion.Angle(transform.rotation, lookRotation) < fieldOfView)
		{
			fireTimer = 0.0f;
			Shoot(target);
		}
	}

	CharacterDamage NearestEnemy()
	{
		CharacterDamage nearest = null;
		// Starting from range drops NPCs farther away than it. On equal distance the later NPC in
		// the registry wins.
		float nearestDistance = range;
		foreach (AI npc in registry.registeredNPCs)
		{
			CharacterDamage npcDamage = npc.CharacterDamageComponent;
			if (npcDamage.hitPoints <= 0.0f || npcDamage.isAnimal)
				continue;
			float distance = Vector3.Distance(transform.position, npc.transform.position);
			if (distance <= nearestDistance)
			{
				nearest = npcDamage;
				nearestDistance = distance;
			}
		}
		return nearest;
	}

	void Shoot(CharacterDamage target)
	{
		target.ApplyDamage(damage, (target.transform.position - transform.position).normalized, transform.position, null, true, false);
		if (fireSnd)
			PlayAudioAtPos.PlayClipAt(fireSnd, transform.position, 0.75f, 1.0f, 1.0f, 1.0f, 500.0f);
		shotsLeft--;
		if (shotsLeft <= 0)
			AzuObjectPool.instance.RecyclePooledObj(objectPoolIndex, gameObject);
	}
}
