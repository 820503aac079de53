using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Blueprint
{
	public Item finalItem;
	public int amountOfFinalItem;
	public float timeToCraft;
	public int itemId;
	public List<int> ingredients = new List<int>();
	public List<int> amount = new List<int>();
	public int cubeCost;
	
	/// <summary>
	/// The lists are stored by reference, so later edits by the caller show up in this blueprint.
	/// </summary>
	public Blueprint(List<int> ingredients, int amountOfFinalItem, List<int> amount, Item item, int cubeCost)
	{
		this.ingredients = ingredients;
		this.amount = amount;
		this.finalItem = item;
		// item must not be null; itemId copies its ID once and does not follow later changes to
		// finalItem.
		this.itemId = finalItem.itemID;
		
		//amountOfFinalItem & amount does nothing.
		//probably needed for stacking item.
		//we have no options of stacking item now.
		//you may edit this code if you have option of stacking item.
		this.cubeCost = cubeCost;
	}
	
	//empty constructor
	public Blueprint(){}
}
