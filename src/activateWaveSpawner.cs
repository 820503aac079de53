using UnityEngine;

public class activateWaveSpawner : MonoBehaviour {

	public AI aiComp;

	public WaveSpawnerMission spawner;
	// Use this for initialization
	void Start () {
	
		aiComp = gameObject.GetComponent<AI>();//to find what shadow king has seen

		spawner = gameObject.GetComponent<WaveSpawnerMission>();

	}
	// Update is called once per frame
	void Update () {
	
		// Waits until the AI sees its target, then enables this object's spawner and turns itself
		// off so it triggers once.
		if (aiComp.targetVisible ==true)
		{
			spawner.enabled = true; //this starts the wave spawner of this enemy
			enabled = false; //disable this event

		}
	}
}
