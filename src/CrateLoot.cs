/*
 * When SpawnLoot is called, spawns debris that is removed after ten seconds and asks the
 * harvesting database for a loot prefab. It reports the crate to the Steam stats object while
 * Steam is running, and it spawns the loot once. The database is looked up on the first call.
 */
using UnityEngine;
using EasyEditor;

public class CrateLoot : MonoBehaviour
{

	[Comment("This script must be on the same gameObject as Breakable Object.cs")]
	[SerializeField] GameObject destroyDebris;

	GameObject loot;

	bool spawnOnce;

	DatabaseComponents dataComps;
	HarvestingDatabase harvestData_ref;

	public void SpawnLoot()
	{
        print("loot called to destroy");

		if (!dataComps)
		{
			if (GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>())
			{
				dataComps = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>();
				harvestData_ref = dataComps.harvestData_ref;
			}
		}

		if (destroyDebris)
		{
			GameObject obj = Instantiate(destroyDebris, transform.position, Quaternion.identity) as GameObject ;

			Destroy(obj, 10f);
		}

		loot = harvestData_ref.NormalCrateLoot();
        print("loot fetched");

        if (SteamManager.Initialized)
        {
            dataComps.steamStatsAndAch_ref.LootCrateDestroyed();
        }

		// spawnOnce limits the loot to a single instance, but the debris and the stats report are
		// not guarded and repeat on each call.
		if (loot != null && !spawnOnce)
		{
            spawnOnce = true;

			Instantiate(loot, transform.position, Quaternion.identity);
		}
	}
}
