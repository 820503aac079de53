using UnityEngine;

/// <summary>
/// Mine laid in the level: it blows up when the player or an NPC steps on its trigger, or when it
/// takes damage, hurting everything within radius.
/// </summary>
public class MineExplosion : MonoBehaviour
{
	public float damage = 60.0f;
	public float radius = 5.0f;
	[Tooltip("Push given to bodies in the radius.")]
	public float force = 10.0f;
	public GameObject explosionEffect;
	public AudioClip explosionSound;

	private bool exploded;

	void OnTriggerEnter(Collider col)
	{
		if (col.tag == "Player" || col.gameObject.layer == 13)
			Explode();
	}

	public void ApplyDamage(float dmg)
	{
		Explode();
	}

	void Explode()
	{
		if (exploded)
			return;
		exploded = true;
		Explosion.Blast(transform, explosionEffect, explosionSound, radius, damage, force, false);
		Destroy(gameObject);
	}
}
