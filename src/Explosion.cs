using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Pooled landmine, grenade or fire trap. A grenade goes off fuseTime seconds after it is spawned;
/// a landmine or fire trap (fuseTime 0) when an NPC touches its trigger. Any damage sets it off
/// too. The blast hurts everything within radius, then the object goes back to the pool.
/// </summary>
public class Explosion : MonoBehaviour
{
	[Tooltip("Slot of this prefab in the object pool.")]
	public int objectPoolIndex;

	[Header("Blast")]
	public float damage = 100.0f;
	public float radius = 6.0f;
	[Tooltip("Push given to bodies in the radius.")]
	public float force = 10.0f;
	[Tooltip("Spawned where it goes off (blast, or fire for a fire trap).")]
	public GameObject explosionEffect;
	public AudioClip explosionSound;

	[Header("Detonation")]
	[Tooltip("Seconds from spawn to blast (grenade). 0 waits for an NPC to step on it (landmine, fire trap).")]
	public float fuseTime;

	private bool detonated;

	void OnEnable()
	{
		detonated = false;
		if (fuseTime > 0.0f)
			StartCoroutine(FuseCo());
	}

	IEnumerator FuseCo()
	{
		yield return new WaitForSeconds(fuseTime);
		Detonate();
	}

	void OnTriggerEnter(Collider col)
	{
		if (fuseTime <= 0.0f && col.gameObject.layer == 13)
			Detonate();
	}

	public void ApplyDamage(float dmg)
	{
		Detonate();
	}

	void Detonate()
	{
		if (detonated)
			return;
		detonated = true;
		Blast(transform, explosionEffect, explosionSound, radius, damage, force, true);
		AzuObjectPool.instance.RecyclePooledObj(objectPoolIndex, gameObject);
	}

	/// <summary>
	/// The blast at source: its effect, its sound (from its own object, so it outlives source) and
	/// the area damage. Also used by ExplosiveObject and MineExplosion.
	/// </summary>
	public static void Blast(Transform source, GameObject effect, AudioClip sound, float radius, float damage, float force, bool byPlayer)
	{
		if (effect)
			Instantiate(effect, source.position, Quaternion.identity);
		if (sound)
			PlayAudioAtPos.PlayClipAt(sound, source.position, 1.0f, 1.0f, 1.0f, 1.0f, 500.0f);
		BlastArea(source.position, radius, damage, force, source, byPlayer);
	}

	/// <summary>
	/// Blast damage to every damage receiver within radius of center (once per NPC or player), and a
	/// push to every body. Colliders under source are left out. byPlayer: the player set it off.
	/// </summary>
	static void BlastArea(Vector3 center, float radius, float damage, float force, Transform source, bool byPlayer)
	{
		List<Component> hurt = new List<Component>();
		Collider[] hitColliders = Physics.OverlapSphere(center, radius);
		for (int i = 0; i < hitColliders.Length; i++)
		{
			Collider col = hitColliders[i];
			if (col.transform.IsChildOf(source))
				continue;

			CharacterDamage npc = col.GetComponentInParent<CharacterDamage>();
			if (npc)
			{
				if (!hurt.Contains(npc))
				{
					hurt.Add(npc);
					npc.ApplyDamage(damage, (npc.transform.position - center).normalized, center, null, byPlayer, true);
				}
			}
			else if (col.GetComponent<FPSPlayer>())
			{
				if (!hurt.Contains(col.GetComponent<FPSPlayer>()))
				{
					hurt.Add(col.GetComponent<FPSPlayer>());
					col.GetComponent<FPSPlayer>().ApplyDamage(damage, null, false);
				}
			}
			else if (col.GetComponent<ExplosiveObject>())
				col.GetComponent<ExplosiveObject>().ApplyDamage(damage);
			else if (col.GetComponent<Explosion>())
				col.GetComponent<Explosion>().ApplyDamage(damage);
			else if (col.GetComponent<MineExplosion>())
				col.GetComponent<MineExplosion>().ApplyDamage(damage);
			else if (col.GetComponent<BreakableObject>())
				col.GetComponent<BreakableObject>().ApplyDamage(damage);
			else if (col.GetComponent<AppleFall>())
				col.GetComponent<AppleFall>().ApplyDamage(damage);
			else if (col.GetComponent<BridgeTree>())
				col.GetComponent<BridgeTree>().ApplyDamage(damage);
			else if (col.GetComponent<DragonEnemyDamage>())
				col.GetComponent<DragonEnemyDamage>().ApplyDamage(damage);
			else if (col.GetComponent<ShardEnemy>())
				col.GetComponent<ShardEnemy>().ApplyDamage(damage);
			else if (col.GetComponent<FracturedChunk>())
				col.GetComponent<FracturedChunk>().Impact(center, damage, radius, true);

			Rigidbody body = col.GetComponent<Rigidbody>();
			if (body)
				body.AddExplosionForce(force * body.mass, center, radius, 1.0f, ForceMode.Impulse);
		}
	}
}
