/*
 * Plays the door animation once, as soon as both breakable triggers report broken in the same
 * frame.
 */
using UnityEngine;

public class openGate : MonoBehaviour 
{
	public BreakableObject trigger1;
	public BreakableObject trigger2;
	public Animation animz;
	
	public bool allInActive;
	public bool isAnimating;
	
	void Start()
	{
		allInActive = false;
		isAnimating = false;
		animz["door animation"].wrapMode = WrapMode.Once;
	}
	
	void Update()
	{
		if (trigger1.broken && trigger2.broken)
		{
			allInActive = true;
		}
		else
		{
			allInActive = false;
		}
		
		if (allInActive == true)
		{
			// No code here sets isAnimating back to false, so the door opens at most once, even if
			// the triggers later read unbroken.
			if(isAnimating == false)
			{
				OpenDoor();
				isAnimating = true;
			}
		}
	}

	void OpenDoor()
	{
		animz.Play ("door animation");
	}
}
