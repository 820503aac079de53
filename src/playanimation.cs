/*
 * Plays the door animation1 clip each time this object is enabled.
 */
using UnityEngine;

public class playanimation : MonoBehaviour 
{
	public Animation anim;
	
	void OnEnable()
	{
		anim.Play("door animation1");
	}

	void Update ()
	{
		
	}
}
