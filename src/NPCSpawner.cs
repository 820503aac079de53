using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the NPCs a spawner made (each has spawned set and points back at it); one is taken off the
/// list when it dies.
/// </summary>
public class NPCSpawner : MonoBehaviour
{
	[HideInInspector] public List<AI> spawnedNPCs = new List<AI>();

	public void UnregisterSpawnedNPC(AI npc)
	{
		spawnedNPCs.Remove(npc);
	}
}
