using UnityEngine;
using System.Collections;

/// <summary>
/// Same wave cycle as the boss spawner, without the portal check; activateWaveSpawner enables it.
/// </summary>
public class WaveSpawnerMission : MonoBehaviour {

	public float InstantiationTimer;
    public GameObject[] waveEnemies;
	public Transform[] spawnPoints;
	public int SpawnNumber;
	
	public float WaveSpawnTimer = 2f;
	public float ResetWaveTimer = 10f;

	public int SpawnLimit = 20; 


	// Use this for initialization
	void Start () 
    {

		WaveSpawn ();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// With <=, SpawnNumber can reach SpawnLimit + 1 before spawning stops.
		if (SpawnNumber <= SpawnLimit)
        {
			WaveSpawn ();
		}
		if (SpawnNumber >= SpawnLimit && GameObject.FindGameObjectWithTag ("WaveEnemy") == null)
        {
			// A new coroutine starts each frame this holds, until the first one resets
			// SpawnNumber.
			StartCoroutine (ResetSpawn ());

		}

	}
	void WaveSpawn ()
	{
		InstantiationTimer -= Time.deltaTime;
		// A starting value of zero or less spawns the first wave immediately.
		if (InstantiationTimer <= 0) 
		{
			
			for (int i = 0; i < Random.Range(2,spawnPoints.Length); i++)
			{
                int whichspawner = Random.Range(0, 1);
                Transform waveSpawned = ((GameObject)Instantiate(waveEnemies[whichspawner], spawnPoints[i].position, spawnPoints[i].rotation)).transform;
			}
			InstantiationTimer = WaveSpawnTimer;
            SpawnNumber++;
		
		}


	}

    IEnumerator ResetSpawn()
    {
        yield return new WaitForSeconds(ResetWaveTimer);
        SpawnNumber = 0;
    }


}
