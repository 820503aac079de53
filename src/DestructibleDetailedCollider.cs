/*
 * Passes damage from this collider to des_ref, optionally scaled by 1 + dmgMultiplier; for
 * example, 100 with a multiplier of -0.5 becomes 50.
 */
using UnityEngine;

public class DestructibleDetailedCollider : MonoBehaviour {

	[SerializeField] private DestructibleDetailed des_ref;
	[SerializeField] private bool isDamageMultiplied;
	[Range (-1f, 1f)]
	[SerializeField] private float dmgMultiplier;

	public void TakeDamage (float dmg) {
		if (des_ref && !isDamageMultiplied) {
			des_ref.TakeDamage(dmg);
		} else if (des_ref && isDamageMultiplied) {
			dmg += dmg * dmgMultiplier;
			des_ref.TakeDamage(dmg);
		}
	}

}
