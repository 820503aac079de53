using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// A panel of item slots: the weapons, items and materials inventories, the two hotbars and the
/// crafting panel. Each child of slotsParent is a slot, and a slot holds at most one item object
/// (an instance of Resources/Prefabs/Item), so slot i holds an item when it has a child.
/// The methods can be called while the panel is hidden, before its Awake has run.
/// </summary>
public class Inventory : MonoBehaviour
{
    [Tooltip("Parent of the slot objects. When empty, the first child named \"Slots - ...\" is used.")]
    public Transform slotsParent;
    [Tooltip("Scale of the item icons in this panel's slots")]
    public float iconScale = 1f;

    [EasyEditor.ReadOnly]
    public List<Item> itemsInInventory = new List<Item>(); //What the slots hold, in slot order

    private DatabaseComponents dataComps;

    void Awake()
    {
        LoadReferences();
    }

    void LoadReferences()
    {
        dataComps = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>();

        if (slotsParent == null)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                if (transform.GetChild(i).name.StartsWith("Slots"))
                {
                    slotsParent = transform.GetChild(i);
                    break;
                }
            }
        }
    }

    //Puts the item into the first empty slot; a full panel takes nothing
    public void addItemToInventory(int id)
    {
        if (!dataComps)
        {
            LoadReferences();
        }

        for (int i = 0; i < slotsParent.childCount; i++)
        {
            if (slotsParent.GetChild(i).childCount == 0)
            {
                AddItemToSlot(i, id);
                return;
            }
        }
    }

    public void AddItemToSlot(int slot, int id)
    {
        if (!dataComps)
        {
            LoadReferences();
        }

        GameObject itemGameObject = (GameObject)Instantiate(Resources.Load("Prefabs/Item"));
        itemGameObject.transform.SetParent(slotsParent.GetChild(slot));
        itemGameObject.GetComponent<RectTransform>().localPosition = Vector3.zero;
        itemGameObject.GetComponent<RectTransform>().localScale = Vector3.one;
        itemGameObject.GetComponent<ItemOnObject>().item = dataComps.itemDataBaseList_ref.getItemByID(id);

        updateItemList();
        stackableSettings();
        updateIconSize();
    }

    public bool CheckIfItemAlreadyExistsWithoutAdding(int id)
    {
        updateItemList();

        for (int i = 0; i < itemsInInventory.Count; i++)
        {
            if (itemsInInventory[i].itemID == id)
            {
                return true;
            }
        }
        return false;
    }

    public void deleteAllItems()
    {
        if (!dataComps)
        {
            LoadReferences();
        }

        for (int i = 0; i < slotsParent.childCount; i++)
        {
            Transform slot = slotsParent.GetChild(i);
            for (int j = slot.childCount - 1; j >= 0; j--)
            {
                // Taken out of the slot first, so the slot reads empty before Destroy takes
                // effect at the end of the frame.
                Transform item = slot.GetChild(j);
                item.SetParent(null);
                Destroy(item.gameObject);
            }
        }

        updateItemList();
    }

    //Scales the icon (child 0) of every item in the panel
    public void updateIconSize()
    {
        if (!dataComps)
        {
            LoadReferences();
        }

        for (int i = 0; i < slotsParent.childCount; i++)
        {
            if (slotsParent.GetChild(i).childCount > 0)
            {
                slotsParent.GetChild(i).GetChild(0).GetChild(0).localScale = Vector3.one * iconScale;
            }
        }
    }

    /// <summary>
    /// Writes the owned amount of every counted item (id 100 and up) into its amount text
    /// (child 1); weapons, which are not counted, get an empty text, but on the weapon hotbar,
    /// whose labels show the ammo (SelectedInvSlot.MeleeWeaponValueDisplay), they keep theirs.
    /// </summary>
    public void stackableSettings()
    {
        if (!dataComps)
        {
            LoadReferences();
        }

        for (int i = 0; i < slotsParent.childCount; i++)
        {
            if (slotsParent.GetChild(i).childCount > 0)
            {
                Transform itemObj = slotsParent.GetChild(i).GetChild(0);
                Item item = itemObj.GetComponent<ItemOnObject>().item;

                if (item.itemID >= 100)
                {
                    itemObj.GetChild(1).GetComponent<Text>().text = string.Empty + dataComps.invItems_ref.itemsSaveInventory[0].value[item.itemID - 100];
                }
                else if (this != dataComps.hotbarWeapons_ref)
                {
                    itemObj.GetChild(1).GetComponent<Text>().text = string.Empty;
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds itemsInInventory from the slots, and sets the itemID of every slot that carries
    /// a SelectedInvSlot (0 for an empty slot).
    /// </summary>
    public void updateItemList()
    {
        if (!dataComps)
        {
            LoadReferences();
        }

        itemsInInventory.Clear();

        for (int i = 0; i < slotsParent.childCount; i++)
        {
            Transform slot = slotsParent.GetChild(i);
            int id = 0;

            if (slot.childCount > 0)
            {
                Item item = slot.GetChild(0).GetComponent<ItemOnObject>().item;
                itemsInInventory.Add(item);
                id = item.itemID;
            }

            SelectedInvSlot selectedSlot = slot.GetComponent<SelectedInvSlot>();
            if (selectedSlot)
            {
                selectedSlot.itemID = id;
            }
        }
    }
}
