/*
 * Destroys this object time seconds after it is enabled.
 */
using UnityEngine;
using System.Collections;

public class timedDestroy : MonoBehaviour 
{
	public int time;
	
	void OnEnable()
	{
		StartCoroutine("DeactivateCountdown");
		Debug.Log ("Start timer");
	}
	
	IEnumerator DeactivateCountdown()
	{
		yield return new WaitForSeconds(time);
		Destroy (gameObject);
	}
	
	/// <summary>
	/// Starts another countdown every frame while active; the earliest one to finish destroys the
	/// object.
	/// </summary>
	void Update()
	{
		if(gameObject.activeSelf)
		{
			StartCoroutine(DeactivateCountdown());
		}
	}
}
