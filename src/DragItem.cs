using UnityEngine;

/// <summary>
/// On the Resources/Prefabs/Item object: the item can be dragged out of its slot while this is
/// enabled. The store, recipe and craft result icons switch it off, which pins the item to the
/// centre of its slot.
/// </summary>
public class DragItem : MonoBehaviour
{
    void OnDisable()
    {
        transform.localPosition = Vector3.zero;
    }
}
