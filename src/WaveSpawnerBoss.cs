using UnityEngine;
using System.Collections;

/// <summary>
/// Spawns a wave every WaveSpawnTimer seconds until SpawnLimit waves have spawned, then restarts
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
	bool resetting;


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
		if (SpawnNumber < SpawnLimit)
		{
			WaveSpawn ();
		}
		if (!resetting && SpawnNumber >= SpawnLimit && GameObject.FindGameObjectWithTag ("WaveEnemy") == null)
		{
			// One reset at a time, SpawnNumber going back to 0 after ResetWaveTimer seconds.
			resetting = true;
			StartCoroutine (ResetSpawn ());
		}

	}
	void WaveSpawn ()
	{
		InstantiationTimer -= Time.deltaTime;
		if (InstantiationTimer <= 0)
		{
			
            int points = Random.Range(2, spawnPoints.Length + 1);
            for (int i = 0; i < points; i++)
			{
                int enemyIndex = Random.Range(0, waveEnemies.Length);
                Instantiate(waveEnemies[enemyIndex], spawnPoints[i].position, spawnPoints[i].rotation);
			}
			InstantiationTimer = WaveSpawnTimer;
			SpawnNumber++;
			
		}


	}
	
	IEnumerator ResetSpawn()
	{
		yield return new WaitForSeconds(ResetWaveTimer);
		SpawnNumber = 0;
		resetting = false;
	}
}
