/*
 * Turns a thrown item into a summoned unit. On Start, it caches the delays from its Summons asset
 * and, for unique summons, starts that summon's cooldown on the player's UseItem. The first
 * collision with a layer-0 object hides the children and runs SummoningCo. SummoningCo shows the
 * initial effect and the sculpture, waits finalSpawnEffectTimer, shows the final effect, waits
 * prefabSpawnTimer, spawns the unit and then destroys this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(Collider))]
public class UnitSummoner : MonoBehaviour {

	private Collider col;

	[Header("Summon Scriptable Obj")]
	[SerializeField] Summons summon;

	bool summonOnce;

	WaitForSeconds waitTime;

	Vector3 summonPoint;

	WaitForSeconds destroyTimer;

	WaitForSeconds spawnPrefabTimer;

	DatabaseComponents dataComps;
	void Start(){
		Initialize();
	}

	IEnumerator SummoningCo()
	{
		Vector3 effectPosition = new Vector3(summonPoint.x, summonPoint.y + 0.25f, summonPoint.z);
		if (summon.initialSpawnEffect)
		{
			Instantiate(summon.initialSpawnEffect, effectPosition , Quaternion.identity);
		}

		if (summon.spawningSculpture)
		{
			Instantiate (summon.spawningSculpture, effectPosition, Quaternion.identity); 
		} 

		yield return waitTime;

		if (summon.finalSpawnEffect) {
			Instantiate (summon.finalSpawnEffect, effectPosition, Quaternion.identity);
		}

		// The unit appears one unit above the effects: 1.25 above the contact point, against 0.25
		// for the effects.
		Vector3 unitPosition = new Vector3(summonPoint.x, summonPoint.y + 1.25f, summonPoint.z);


		yield return spawnPrefabTimer;

		if (summon.Prefab)
		{
			Instantiate(summon.Prefab, unitPosition , Quaternion.identity);
		}

		// The hidden thrown item is done once the unit is out.
		Destroy(gameObject);
	}

	void OnCollisionEnter(Collision coli)
	{
		if (coli.gameObject.layer == 0)
		{
			// summonPoint is updated on every layer-0 hit, and the unit position is read only
			// after the first wait, so a later hit before then moves where the unit appears.
			summonPoint = gameObject.transform.localPosition;
			if (!summonOnce)
			{
				StartCoroutine(SummoningCo());

				summonOnce = true;

				DeactivateChildren();
			}
		}
	}

	void DeactivateChildren()
	{
		for (int i = 0; i < gameObject.transform.childCount; i++)
		{
			gameObject.transform.GetChild(i).gameObject.SetActive(false);
		}
	}

	void Initialize()
	{
		dataComps = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>();
		col = GetComponent<Collider> ();
	
		waitTime = new WaitForSeconds (summon.finalSpawnEffectTimer);

		spawnPrefabTimer = new WaitForSeconds (summon.prefabSpawnTimer);

		if( summon.uniqueSummon != UniqueSummon.Default)
			dataComps.player_ref.GetComponent<UseItem>().SummonCooldown(summon.spawnCooldown, summon.uniqueSummon);

	}

}
