/*
 * Destroys its object lifeTime seconds after Start, first spawning poffParticles at the object's
 * position and rotation if they are assigned.
 */
using UnityEngine;
using System.Collections;

public class deFrost : MonoBehaviour {
    public float lifeTime;
    public GameObject poffParticles;
	// Use this for initialization
	void Start () {
		StartCoroutine(DeactivateCountdown(lifeTime));
	
	}

	private 	IEnumerator DeactivateCountdown(float time)
	{
		yield return new WaitForSeconds(time);
		if (poffParticles)
		{
			Instantiate(poffParticles, transform.position, transform.rotation);
		}
		Destroy(gameObject);
    }

}
