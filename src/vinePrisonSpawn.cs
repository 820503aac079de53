/*
 * Traps characters on layer 13 that enter this trigger: it freezes their AI and spawns a
 * VinePrison parented to the hit collider's parent. Bosses freeze for 1 second and get a prison
 * lifeTime of 0. Others freeze for trapped seconds with lifeTime trapped / 2, so trapped 6 gives
 * lifeTime 3.
 */
using UnityEngine;

public class vinePrisonSpawn : MonoBehaviour 
{
	[Tooltip("How many seconds do NPCs get trapped.")]
	public float trapped;
	[Tooltip("Drag the VinePrison prefab here (Only needed if the arrows freeze)")]
	public GameObject VinePrison;
	
	public BoxCollider hitCol;
	
	void Start()
	{
		hitCol = GetComponent<BoxCollider>();
	}
	void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.layer == 13)
		{
			// The search goes upward from the hit collider, since the part that was hit may be a
			// child of the character.
			CharacterDamage characterDamage = col.gameObject.GetComponentInParent<CharacterDamage>();
			if (characterDamage.isBosstype)
			{
				col.gameObject.GetComponent<LocationDamage>().AIComponent.Freeze(1f);
				GameObject prison = Instantiate(VinePrison, col.transform.parent.position, col.transform.parent.rotation) as GameObject;
				prison.transform.parent = col.transform.parent;
				prison.GetComponent<deFrost>().lifeTime = 0f;
			}
			else if (!characterDamage.isBosstype)
			{
				col.gameObject.GetComponent<LocationDamage>().AIComponent.Freeze(trapped);
				GameObject prison = Instantiate(VinePrison, col.transform.parent.position, col.transform.parent.rotation) as GameObject;
				prison.transform.parent = col.transform.parent;
				prison.GetComponent<deFrost>().lifeTime = trapped / 2;
			}
		}
	}
}
