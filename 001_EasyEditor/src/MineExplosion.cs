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
		if (explosionEffect)
			Instantiate(explosionEffect, transform.position, Quaternion.identity);
		if (explosionSound)
			PlayAudioAtPos.PlayClipAt(explosionSound, transform.position, 1.0f, 1.0f, 1.0f, 1.0f, 500.0f);
		Explosion.BlastArea(transform.position, radius, damage, force, transform, false);
		Destroy(gameObject);
	}
}
