using UnityEngine;

public class InstantDeathCollider : MonoBehaviour
{
	void OnTriggerEnter(Collider col)
	{
		if(col.gameObject.tag == "Player")
		{
			FPSPlayer plyr = col.GetComponent<FPSPlayer>();
			// Damage one above maximum hit points and armour, which the tree sap does not soften,
			// kills even at full health and armour.
			plyr.ApplyDamage(plyr.MaximumHitPoints + plyr.armorPoints + 1, null, false, true);
		}
	}

	void Reset()
	{
		if (GetComponent<Collider>() == null)
		{
			gameObject.AddComponent<BoxCollider>();
			GetComponent<Collider>().isTrigger = true;

		}
	}
}
