using UnityEngine;

public class statueEnemyActivate : MonoBehaviour 
{
	public AI aiComp;
	// Use this for initialization
	void Start () 
	{
		aiComp = this.gameObject.GetComponent<AI>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Once the AI on this object sees its target, this component turns itself off and stops
		// checking.
		if(aiComp.targetVisible == true)
		{
			this.enabled = false;
		}
	}
}
