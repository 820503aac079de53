/*
 * Damages a player standing inside this trigger by damageAmount at most once per damageRate
 * seconds, gated by canDamage, and draws its box or sphere collider as a gizmo.
 */
using UnityEngine;
using System.Collections;

public class DamageZone : MonoBehaviour {

	public float damageAmount;
	public float damageRate;
	public bool canDamage = true;
	WaitForSeconds waitDamageRate;
	DatabaseComponents dataComps;
	public Color gizmoColor;

	void OnEnable () {
		// Reopens the gate on enabling, because deactivating the object stops DamageRateCo before
		// it can set canDamage back.
		canDamage = true;
	}

	void Start () {
		dataComps = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>();
		// The wait is built once here, so later changes to damageRate have no effect.
		waitDamageRate = new WaitForSeconds(damageRate);
	}

	void OnDrawGizmos () {
		Gizmos.color = gizmoColor;
		if (GetComponent<BoxCollider>()) {
			Gizmos.DrawCube(transform.position + GetComponent<BoxCollider>().center,
			                Vector3.Scale (transform.lossyScale, GetComponent<BoxCollider>().size));
		}

		if (GetComponent<SphereCollider>()) {
			// The sphere radius is scaled by the largest of the three scale axes.
			Gizmos.DrawSphere(transform.position + GetComponent<SphereCollider>().center, 
			                  Mathf.Max (transform.lossyScale.x, transform.lossyScale.y, transform.lossyScale.z) * GetComponent<SphereCollider>().radius);
		}
	}	

	void OnTriggerStay (Collider col) {
		if (col.tag == "Player" && canDamage) {
			col.GetComponent<FPSPlayer>().ApplyDamage(damageAmount, null, false);
			canDamage = false;
			StartCoroutine(DamageRateCo());
		}
	}

	IEnumerator DamageRateCo () {
		yield return waitDamageRate;
		canDamage = true;
	}
}
