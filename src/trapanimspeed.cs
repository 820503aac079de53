using UnityEngine;

public class trapanimspeed : MonoBehaviour {
	public float animSpeed; //speed of the animation
	public Animation trapAnim1; //the trap's animation

	// trapanimspeed class constructor method
	public trapanimspeed() {
	}

	/// <summary>
	/// Runs once, so later edits to animSpeed have no effect until the object is started again.
	/// </summary>
	void Start (){
		//get the animation information
		trapAnim1 = GetComponent<Animation>();
		
		//use an iterator to cycle through eacch available animation and sets it speed to animSpeed
		foreach (AnimationState state in trapAnim1)
		{
			// Every clip in the Animation gets the same speed; a value of 1 is normal speed.
			state.speed = animSpeed;
		}
	}
    
    void Update()
    {
    }
}
