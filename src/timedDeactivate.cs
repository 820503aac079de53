/*
 * Deactivates its own object time whole seconds after each enable. Each re-enable starts a fresh
 * countdown.
 */
using UnityEngine;
using System.Collections;

public class timedDeactivate : MonoBehaviour {

    public int time;
	// Use this for initialization

   void OnEnable()
   {
       StartCoroutine("DeactivateCountdown");
       Debug.Log("Start timer");
   }

	IEnumerator DeactivateCountdown()
	{
		yield return new WaitForSeconds(time);
		this.gameObject.SetActive(false);
	}
}
