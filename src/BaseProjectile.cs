using UnityEngine;

/// <summary>
/// Projectile base: FireProjectile aims it at the target and sends it forward at speed. The first
/// solid thing it touches that is not its launcher takes the launch damage (the player through
/// FPSPlayer, an NPC through its hit box or CharacterDamage) and the projectile is removed. It
/// also goes after lifeTime seconds. A subclass that overrides FireProjectile moves itself and
/// deals no damage.
/// </summary>
public class BaseProjectile : MonoBehaviour
{
	[Tooltip("Units per second.")]
	public float speed = 20.0f;
	[Tooltip("Seconds before the projectile removes itself.")]
	public float lifeTime = 5.0f;

	private GameObject launcher;
	private int damage;
	private bool launched;

	protected void Start()
	{
		Destroy(gameObject, lifeTime);
	}

	void Update()
	{
		if (launched)
			transform.position += transform.forward * (speed * Time.deltaTime);
	}

	public virtual void FireProjectile(GameObject launcher, GameObject target, int damage)
	{
		this.launcher = launcher;
		this.damage = damage;
		if (target)
			transform.LookAt(target.transform);
		launched = true;
	}

	protected void OnTriggerEnter(Collider col)
	{
		Hit(col);
	}

	protected void OnCollisionEnter(Collision collision)
	{
		Hit(collision.collider);
	}

	void Hit(Collider col)
	{
		// Trigger zones and the launcher (or the shooter it belongs to) don't stop the projectile.
		if (col.isTrigger)
			return;
		if (launcher && (col.transform.IsChildOf(launcher.transform) || launcher.transform.IsChildOf(col.transform)))
			return;

		if (damage > 0)
		{
			if (col.GetComponent<FPSPlayer>())
				col.GetComponent<FPSPlayer>().ApplyDamage(damage, null, false);
			else if (col.GetComponent<LocationDamage>())
				col.GetComponent<LocationDamage>().ApplyDamage(damage, transform.forward, transform.position, null, false, false);
			else if (col.GetComponentInParent<CharacterDamage>())
				col.GetComponentInParent<CharacterDamage>().ApplyDamage(damage, transform.forward, transform.position, null, false, false);
		}
		Destroy(gameObject);
	}
}
