/*
 * Spawns waves of random enemies on a countdown until SpawnLimit waves have gone out. Once no
 * object tagged WaveEnemy is left, it waits ResetWaveTimer seconds and zeroes the count so waves
 * start again. The resetting flag keeps Update from starting a second reset while one is pending.
 */
using UnityEngine;
using System.Collections;

public class WaveSpawnerMission : MonoBehaviour {

	public float InstantiationTimer;
    public GameObject[] waveEnemies;
	public Transform[] spawnPoints;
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
		if (SpawnNumber < SpawnLimit)
        {
			WaveSpawn ();
		}
		if (!resetting && SpawnNumber >= SpawnLimit && GameObject.FindGameObjectWithTag ("WaveEnemy") == null)
        {
			// One reset at a time.
			resetting = true;
			StartCoroutine (ResetSpawn ());

		}

	}
	void WaveSpawn ()
	{
		InstantiationTimer -= Time.deltaTime;
		if (InstantiationTimer <= 0) 
		{
			
			// The integer Random.Range excludes its upper bound, so with 5 spawn points a wave
			// fills the first 2 to 5 of them in order.
			int points = Random.Range(2,spawnPoints.Length + 1);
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
