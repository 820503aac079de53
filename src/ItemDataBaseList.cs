using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The item database asset. Each item sits at the position of its itemID in itemList.
/// </summary>
public class ItemDataBaseList : ScriptableObject
{
    [SerializeField]
    public List<Item> itemList = new List<Item>();

    public Item getItemByID(int id)
    {
        for (int i = 0; i < itemList.Count; i++)
        {
            if (itemList[i].itemID == id)
            {
                return itemList[i];
            }
        }
        return null;
    }
}
