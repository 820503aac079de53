using UnityEngine;
using System.Collections;

/// <summary>
/// Spawns a wave every WaveSpawnTimer seconds until SpawnNumber passes SpawnLimit, then restarts
/// once no WaveEnemy-tagged object remains.
/// </summary>
public class WaveSpawnerBoss : MonoBehaviour {

	public float InstantiationTimer;
	public GameObject[] waveEnemies;
	public Transform[] spawnPoints;
    public GameObject Portal;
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
        if(Portal.activeSelf)
        {
            // Disabling affects later frames only; the rest of this Update still runs.
            enabled = false;
        }
		// With <=, SpawnNumber can reach SpawnLimit + 1 before spawning stops.
		if (SpawnNumber <= SpawnLimit)
		{
			WaveSpawn ();
		}
		if (SpawnNumber >= SpawnLimit && GameObject.FindGameObjectWithTag ("WaveEnemy") == null)
		{
			// A new coroutine starts each frame this holds, until the first one resets SpawnNumber
			// after ResetWaveTimer seconds.
			StartCoroutine (ResetSpawn ());
		}

	}
	void WaveSpawn ()
	{
		InstantiationTimer -= Time.deltaTime;
		if (InstantiationTimer <= 0)
		{
			
            for (int i = 0; i < Random.Range(2, spawnPoints.Length); i++)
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
