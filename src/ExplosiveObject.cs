using UnityEngine;

/// <summary>
/// Explosive barrel, or the charge a bomber NPC carries. Damage lowers its hit points and it
/// explodes at 0; Explode can also be called directly and any number of times, it goes off once.
/// </summary>
public class ExplosiveObject : MonoBehaviour
{
	public float hitPoints = 10.0f;

	[Header("Blast")]
	public float damage = 80.0f;
	public float radius = 6.0f;
	[Tooltip("Push given to bodies in the radius.")]
	public float force = 10.0f;
	public GameObject explosionEffect;
	public AudioClip explosionSound;

	[HideInInspector] public bool audioPlayed;                   //True once the blast sound has been started

	private bool exploded;

	public void ApplyDamage(float dmg)
	{
		if (exploded)
			return;
		hitPoints -= dmg;
		if (hitPoints <= 0.0f)
			Explode();
	}

	public void Explode()
	{
		if (exploded)
			return;
		exploded = true;
		Explosion.Blast(transform, explosionEffect, explosionSound, radius, damage, force, false);
		audioPlayed = true;
		Destroy(gameObject);
	}
}
