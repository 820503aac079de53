/*
 * Hides a GameObject three seconds after this component is enabled, falling back to its own object
 * when no target is assigned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AutoTurnOff : MonoBehaviour {

	[SerializeField] GameObject thisGameobj;

	void OnEnable()
	{
		if (thisGameobj == null)
			thisGameobj = this.gameObject;

		StartCoroutine(TurnOffCo());
	}

	IEnumerator TurnOffCo()
	{
		yield return new WaitForSeconds(3f);

		if (thisGameobj != null)

			thisGameobj.SetActive(false);
	}
}
