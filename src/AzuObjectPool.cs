using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Object pool on "Object Pooling Manager". Each prefab slot keeps the copies made of it as
/// children of this object; a spawn reuses an inactive copy or makes a new one, and a recycled
/// object is switched off and waits for the next spawn. Objects that never recycle themselves
/// (a burnt-out bonfire) are taken back once all the copies allowed are out.
/// </summary>
public class AzuObjectPool : MonoBehaviour
{
	public static AzuObjectPool instance;

	[Tooltip("Pooled prefabs; the position in this list is the objectPoolIndex the items use.")]
	public GameObject[] pooledPrefabs = new GameObject[0];
	[Tooltip("Copies kept of each prefab; once all are out, the oldest starts again. 0: no limit.")]
	public int copiesPerPrefab;

	private List<GameObject>[] pools;

	void Awake()
	{
		instance = this;
		pools = new List<GameObject>[pooledPrefabs.Length];
		for (int i = 0; i < pools.Length; i++)
			pools[i] = new List<GameObject>();
	}

	/// <summary>An active copy of prefab slot index, placed at pos with rot.</summary>
	public GameObject SpawnPooledObj(int index, Vector3 pos, Quaternion rot)
	{
		GameObject obj = null;
		foreach (GameObject pooled in pools[index])
		{
			if (pooled && !pooled.activeSelf)
			{
				obj = pooled;
				break;
			}
		}
		if (!obj && copiesPerPrefab > 0 && pools[index].Count >= copiesPerPrefab)
		{
			obj = pools[index][0];
			pools[index].RemoveAt(0);
			pools[index].Add(obj);
			obj.SetActive(false);
		}
		if (!obj)
		{
			obj = Instantiate(pooledPrefabs[index], pos, rot) as GameObject;
			obj.transform.SetParent(transform);
			pools[index].Add(obj);
		}
		obj.transform.position = pos;
		obj.transform.rotation = rot;
		obj.SetActive(true);
		return obj;
	}

	/// <summary>Switches obj off and keeps it for the next spawn of slot index.</summary>
	public void RecyclePooledObj(int index, GameObject obj)
	{
		obj.SetActive(false);
		if (!pools[index].Contains(obj))
		{
			obj.transform.SetParent(transform);
			pools[index].Add(obj);
		}
	}
}
