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
			CharacterDamage CharacterDamage = col.gameObject.GetComponentInParent<CharacterDamage>();
			if (CharacterDamage.isBosstype)
			{
				col.gameObject.GetComponent<LocationDamage>().AIComponent.Freeze(1f);
				GameObject gO = Instantiate(VinePrison, col.transform.parent.position, col.transform.parent.rotation) as GameObject;
				gO.transform.parent = col.transform.parent;
				gO.GetComponent<deFrost>().lifeTime = 0f;
			}
			else if (!CharacterDamage.isBosstype)
			{
				col.gameObject.GetComponent<LocationDamage>().AIComponent.Freeze(trapped);
				GameObject gOb = Instantiate(VinePrison, col.transform.parent.position, col.transform.parent.rotation) as GameObject;
				gOb.transform.parent = col.transform.parent;
				gOb.GetComponent<deFrost>().lifeTime = trapped / 2;
			}
		}
	}
}
