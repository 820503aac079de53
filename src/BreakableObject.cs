using UnityEngine;

/// <summary>
/// Breakable prop (crate, gate lock). Damage lowers its hit points; at 0 it breaks: the
/// BreakableEvent it belongs to counts one object less, a CrateLoot beside it drops its loot, and
/// the prop disappears.
/// </summary>
public class BreakableObject : MonoBehaviour
{
	public float hitPoints = 20.0f;
	[Tooltip("The event counting this object, if any.")]
	public BreakableEvent breakableEvent;

	[HideInInspector] public bool broken;

	public void ApplyDamage(float dmg)
	{
		if (broken)
			return;
		hitPoints -= dmg;
		if (hitPoints <= 0.0f)
			Break();
	}

	void Break()
	{
		broken = true;
		if (breakableEvent)
			breakableEvent.BreakableObjs -= 1;
		if (GetComponent<CrateLoot>())
			GetComponent<CrateLoot>().SpawnLoot();
		gameObject.SetActive(false);
	}
}
