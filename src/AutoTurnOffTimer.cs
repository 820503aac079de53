/*
 * Hides a GameObject a set number of seconds after this component is enabled, falling back to its
 * own object when no target is assigned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AutoTurnOffTimer : MonoBehaviour {

	[SerializeField] GameObject thisGameobj;

	[SerializeField] float timer;

	void OnEnable()
	{
		if (thisGameobj == null)
			thisGameobj = this.gameObject;

		StartCoroutine(TurnOffCo());
	}

	IEnumerator TurnOffCo()
	{
		yield return new WaitForSeconds(timer);

		if (thisGameobj != null)

			thisGameobj.SetActive(false);
	}
}
