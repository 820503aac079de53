/*
 * Holds a serialized list of crafting blueprints as a Unity asset.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlueprintDatabase : ScriptableObject 
{
	[SerializeField]
	public List<Blueprint> blueprints = new List<Blueprint>();
}
