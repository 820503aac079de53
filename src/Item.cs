using UnityEngine;

/// <summary>
/// One entry of the item database. Weapons have ids below 100, items 100 and up (materials 100 to
/// 131, ammo from 132); the saved count of an item sits at index itemID - 100.
/// </summary>
[System.Serializable]
public class Item
{
    public int itemID;
    [Tooltip("UseItem picks the effect by this exact name")]
    public string itemName;
    public Sprite itemIcon;
    public ItemType itemType;
    public int maxStack;
    [Tooltip("Price in gold cubes at the store")]
    public int cubeCost;

    [Header("Use")]
    [Tooltip("Prefab spawned when the item is used; leave empty for a consumable")]
    public GameObject itemModel;
    public float pointsToGrant;
    public float duration;
    public AudioClip useItemSfx;
}
