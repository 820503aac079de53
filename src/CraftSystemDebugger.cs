/*
 * Exposes lists of craft items, their game objects, possible items and creation flags in the
 * inspector; its Update does nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using EasyEditor;

public class CraftSystemDebugger : MonoBehaviour 
{
	public List<Item> itemInCraftSystem = new List<Item>();
	public List<GameObject> itemInCraftSystemGameObject = new List<GameObject>();

	public List<Item> possibleItems = new List<Item>();
	public List<bool> possibletoCreate = new List<bool>();

	void Update()
	{
	}
}
