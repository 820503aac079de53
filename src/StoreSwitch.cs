/*
 * Lets a UI event toggle the player's store through the Database object, and does nothing when no
 * Database-tagged object was found at Start.
 */
using UnityEngine;

public class StoreSwitch : MonoBehaviour
{
    private DatabaseComponents dataComps;

    // Use this for initialization
    void Start()
    {
        if (GameObject.FindGameObjectWithTag("Database"))
        {
            dataComps = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>();
        }
    }

    public void ToggleStore()
    {
        if (dataComps)
        {
               
                dataComps.playerInventory_ref.StoreSwitch();
            
        }
    }
}
