using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the NPCs a spawner made: a registered NPC is marked as spawned by this spawner, and it is
/// taken off the list when it dies.
/// </summary>
public class NPCSpawner : MonoBehaviour
{
	[HideInInspector] public List<AI> spawnedNPCs = new List<AI>();

	public void RegisterSpawnedNPC(AI npc)
	{
		spawnedNPCs.Add(npc);
		npc.spawned = true;
		npc.NPCSpawnerComponent = this;
	}

	public void UnregisterSpawnedNPC(AI npc)
	{
		spawnedNPCs.Remove(npc);
	}
}
