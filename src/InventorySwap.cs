/*
 * Routes three inventory tab buttons to the playerInventory_ref of the DatabaseComponents on the
 * scene object named "Database". Start looks that object up once and caches it.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventorySwap : MonoBehaviour {

    DatabaseComponents dataComps;

    private void Start()
    {
        dataComps = GameObject.Find("Database").GetComponent<DatabaseComponents>();
    }
    public void SwitchToMaterials ()
    {
        dataComps.playerInventory_ref.MaterialsSwitch();
    }

    public void SwitchToItems()
    {
        dataComps.playerInventory_ref.ItemsSwitch();
    }

    public void SwitchToWeapons()
    {
        dataComps.playerInventory_ref.WeaponsSwitch();
    }
}
