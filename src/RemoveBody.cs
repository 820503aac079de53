/*
 * Deletes a dead body once bodyStayTime seconds have passed since Start. Before deleting it, it
 * detaches the gun pickup and every ArrowObject child so they stay in the scene.
 */
using UnityEngine;

public class RemoveBody : MonoBehaviour {

	float startTime;
	[HideInInspector] public float bodyStayTime = 15;

	[Tooltip("Weapon item pickup that should be spawned after NPC dies (used for single capsule collider NPCs which instantiate ragdoll on death).")]
	public GameObject GunPickup;

	void Start () {
		startTime = Time.time;
	}

	void FixedUpdate () {
		if (startTime + bodyStayTime < Time.time) {
			if(GunPickup) {
				GunPickup.transform.parent = null;
			}
            // Passing true also collects inactive arrows; each one is unparented and made a
            // falling, non-trigger physics object tagged "Usable" before its parent is destroyed.
            ArrowObject[] arrowObjects = gameObject.GetComponentsInChildren<ArrowObject>(true);
            foreach (ArrowObject ao in arrowObjects)
            {
                ao.transform.parent = null;
                ao.myRigidbody.isKinematic = false;
                ao.myBoxCol.isTrigger = false;
                ao.gameObject.tag = "Usable";
                ao.falling = true;
            }
            Destroy (gameObject);
		}
	}
}
