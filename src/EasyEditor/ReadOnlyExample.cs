/*
 * On start, collects each Weapon on this object and its active children into a read-only
 * serialized array, then moves each to the world origin.
 */
using UnityEngine;
using EasyEditor;

namespace EasyEditor
{
public class ReadOnlyExample : MonoBehaviour {

    [Message("The weapon list is initialized at start with weapon under this game object.")]
    [SerializeField , ReadOnly]
    private Weapon[] weaponList;
	
    void Start () {
        weaponList = GetComponentsInChildren<Weapon>();
        foreach (var weapon in weaponList)
        {
            // Sets the world position, so each weapon lands at world zero whatever its parent.
            weapon.transform.position = Vector3.zero;
        }
	}
}
public class Weapon : MonoBehaviour
{

}
}
