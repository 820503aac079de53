using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The living NPCs of the scene: each AI registers itself in Start and is taken off when it dies
/// or is destroyed.
/// </summary>
public class NPCRegistry : MonoBehaviour
{
	[HideInInspector] public List<AI> registeredNPCs = new List<AI>();

	public void RegisterNPC(AI npc)
	{
		if (!registeredNPCs.Contains(npc))
			registeredNPCs.Add(npc);
	}

	public void UnregisterNPC(AI npc)
	{
		registeredNPCs.Remove(npc);
	}
}
