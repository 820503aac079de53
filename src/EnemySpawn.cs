using UnityEngine;

/// <summary>
/// Spawns weighted random enemy types at shuffled spawn points while the attack script's muzzle
/// flash is enabled.
/// </summary>
public class EnemySpawn : MonoBehaviour {

	public int spawnNumberRange;

	// An array defines all of the types of enemies that each spawner is
	// allowed to instatiate
	[System.Serializable]
	public struct EnemiesSpawnable
	{
		public GameObject EnemyType;
		public string EnemyName;
		public float weight;
	}
	public EnemiesSpawnable[] EnemyList;
	private float _totalenemySpawnWeight;

	public Transform[] spawnPoints;

	public NPCAttack attackScript;
	// Use this for initialization
	void Awake()
	{
		ValidateWeights();
	}

	void ValidateWeights()
	{
		// The total is cached in Awake, so weights changed later are not reflected.
		_totalenemySpawnWeight = 0;

		foreach(EnemiesSpawnable spawns in EnemyList)
		{
			_totalenemySpawnWeight += spawns.weight;
		}
	}

	void Start () {

		// Each slot swaps with a random slot at or after it, so every spawn-point order is equally
		// likely.
		for (int t=0; t<spawnPoints.Length; t++)
		{
			Transform tmp = spawnPoints[t];
			int r = Random.Range(t, spawnPoints.Length); 
			spawnPoints[t]=spawnPoints[r];
			spawnPoints[r]=tmp; 
		}
	}
	
	// Update is called once per frame
	void Update () {

		// Spawn runs on every frame the flash stays enabled.
		if (attackScript.muzzleFlash.enabled == true)
		{
			Spawn();
		}
		
	}

	void Spawn()
	{
				int spawnNumber = Random.Range(spawnNumberRange, spawnPoints.Length);

				for (int i = 0; i < spawnNumber; i++)
				{
					// get a value from 0 to total weight
					float rand = Random.value * _totalenemySpawnWeight;
					int enemyIndex = 0;
					float cumWeight = EnemyList[0].weight;

					// find the index of the selected enemy type
					while 
                    (rand > cumWeight && enemyIndex < EnemyList.Length - 1)
					{
						enemyIndex++;
						cumWeight += EnemyList[enemyIndex].weight;
					}
					// spawn the selected enemy type at a randomly chosen spawn point
					Transform enemySpawned = ((GameObject)Instantiate(EnemyList[enemyIndex].EnemyType,
						                                                  spawnPoints[i].position, spawnPoints[i].rotation)).transform;
					enemySpawned.parent = transform;
				}
	}
}
