using UnityEngine;
using System.Collections;

/// <summary>
/// NPC weapon. While the AI sets firing, it shoots a burst every fireRate seconds: each shot is a
/// ray from the NPC's eyes toward its target, spread by inaccuracy.
/// </summary>
public class NPCAttack : MonoBehaviour
{
	[Header("Weapon")]
	public float damage = 10.0f;
	[Tooltip("Push given to the body that is hit.")]
	public float force = 2.0f;
	[Tooltip("Seconds between bursts.")]
	public float fireRate = 1.0f;
	public float range = 50.0f;
	[Tooltip("Radius of the random spread around the aim point, in units.")]
	public float inaccuracy = 0.5f;
	public int burstShots = 1;
	[Tooltip("Shown for the frame of each shot.")]
	public Renderer muzzleFlash;

	[HideInInspector] public bool firing;                        //Set by the AI while it attacks
	[HideInInspector] public bool shooting;                      //True while a burst is being fired

	private AI AIComponent;
	private float nextBurstTime;

	void Start()
	{
		AIComponent = GetComponent<AI>();
		if (muzzleFlash)
			muzzleFlash.enabled = false;
	}

	void Update()
	{
		// The shooting flag keeps bursts from overlapping.
		if (firing && !shooting && Time.time >= nextBurstTime)
			StartCoroutine(Burst());
	}

	IEnumerator Burst()
	{
		shooting = true;
		// A burst ends early once the AI stops firing or loses its target.
		for (int i = 0; i < burstShots && firing && AIComponent.target; i++)
		{
			Shoot();
			if (muzzleFlash)
				muzzleFlash.enabled = true;
			// The flash stays on for exactly one frame.
			yield return null;
			if (muzzleFlash)
				muzzleFlash.enabled = false;
			yield return new WaitForSeconds(0.1f);
		}
		// The gap counts from the end of the burst. With 3 shots and fireRate 1, the next burst
		// starts a little over 1.3 s after this one began.
		nextBurstTime = Time.time + fireRate;
		shooting = false;
	}

	void Shoot()
	{
		Vector3 origin = transform.position + Vector3.up * AIComponent.eyeHeight;
		Vector3 aimPoint = AIComponent.target.position + Vector3.up * AIComponent.targetEyeHeight + Random.insideUnitSphere * inaccuracy;
		Vector3 direction = (aimPoint - origin).normalized;

		// The nearest solid hit that is not part of this NPC.
		RaycastHit hit = new RaycastHit();
		float nearest = Mathf.Infinity;
		// RaycastAll returns hits in no set order, so the nearest one is searched for. Triggers
		// and the NPC's own colliders are skipped.
		foreach (RaycastHit h in Physics.RaycastAll(origin, direction, range))
		{
			if (h.distance < nearest && !h.collider.isTrigger && !h.transform.IsChildOf(transform))
			{
				hit = h;
				nearest = h.distance;
			}
		}
		// Nothing solid was hit within range.
		if (nearest == Mathf.Infinity)
			return;

		float shotDamage = AIComponent.buffed ? damage * AIComponent.bannerDamageMultiplier : damage;
		// The Player tag is checked before LocationDamage, and LocationDamage before
		// CharacterDamage; only the first match takes the damage.
		if (hit.collider.tag == "Player")
			AIComponent.playerObj.GetComponent<FPSPlayer>().ApplyDamage(shotDamage, transform, false);
		else if (hit.collider.GetComponent<LocationDamage>())
			hit.collider.GetComponent<LocationDamage>().ApplyDamage(shotDamage, direction, origin, transform, false, false, hit.rigidbody, force);
		else if (hit.collider.GetComponent<CharacterDamage>())
			hit.collider.GetComponent<CharacterDamage>().ApplyDamage(shotDamage, direction, origin, transform, false, false, hit.rigidbody, force);

		// The push applies whichever handler took the damage.
		if (hit.rigidbody)
			hit.rigidbody.AddForce(direction * force);
	}
}
