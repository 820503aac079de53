using UnityEngine;

/// <summary>
/// Elemental missile spat by dragons, shards and totems. StartMissile shows the element's look and
/// flies it straight at the target's position; ElementalMissileImpact reports the hit, and the
/// missile then bursts, hurting the player if within damageRadius.
/// Element indices: 0 Fire, 1 Water, 2 Lighting, 3 Ice.
/// </summary>
public class ElementalMissile : MonoBehaviour
{
	public float speed = 15.0f;
	public float damage = 10.0f;
	public float damageRadius = 1.5f;
	[Tooltip("Seconds before a missile that hit nothing is removed.")]
	public float lifeTime = 6.0f;
	[Tooltip("Look of the missile for each element: 0 Fire, 1 Water, 2 Lighting, 3 Ice.")]
	public GameObject[] elementVisuals = new GameObject[0];
	[Tooltip("Burst effect for each element, same order.")]
	public GameObject[] impactEffects = new GameObject[0];

	private Vector3 direction;
	private Transform shooter;
	private int element;
	private bool flying;

	public void StartMissile(Vector3 targetPos, Transform shooter, int element)
	{
		this.shooter = shooter;
		this.element = element;
		direction = (targetPos - transform.position).normalized;
		if (direction != Vector3.zero)
			transform.rotation = Quaternion.LookRotation(direction);
		for (int i = 0; i < elementVisuals.Length; i++)
			elementVisuals[i].SetActive(i == element);

		// Spawned at or near the shooter, so it must not burst on the shooter's own colliders.
		foreach (Collider own in GetComponentsInChildren<Collider>())
			foreach (Collider shooterCol in shooter.GetComponentsInChildren<Collider>())
				Physics.IgnoreCollision(own, shooterCol, true);

		flying = true;
		Destroy(gameObject, lifeTime);
	}

	void Update()
	{
		if (flying)
			transform.position += direction * (speed * Time.deltaTime);
	}

	/// <summary>Bursts at the impact point: effect, damage to a player within damageRadius, removal.</summary>
	public void MissileCollided(Transform impact)
	{
		if (!flying)
			return;
		flying = false;

		if (element < impactEffects.Length && impactEffects[element])
			Instantiate(impactEffects[element], impact.position, Quaternion.identity);

		foreach (Collider col in Physics.OverlapSphere(impact.position, damageRadius))
		{
			if (col.GetComponent<FPSPlayer>())
			{
				col.GetComponent<FPSPlayer>().ApplyDamage(damage, shooter, false);
				break;
			}
		}
		Destroy(gameObject);
	}
}
