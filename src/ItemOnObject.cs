using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On the Resources/Prefabs/Item object: the item it shows. Child 0 is the icon, child 1 the amount
/// text. The icon follows item.itemIcon, so code that only sets the item (or its fields) is shown.
/// </summary>
public class ItemOnObject : MonoBehaviour
{
    public Item item = new Item();

    private Image icon;

    void Awake()
    {
        icon = transform.GetChild(0).GetComponent<Image>();
    }

    void Update()
    {
        icon.sprite = item.itemIcon;
    }
}
