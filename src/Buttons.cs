/*
 * Finds the DatabaseComponents on the object tagged Database at Start, and opens the store's
 * weapon upgrade pop-up only while it is closed.
 */
using UnityEngine;
using UnityEngine.UI;
public class Buttons : MonoBehaviour
{
    DatabaseComponents dataComps;

    void Start()
    {
        dataComps = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>();
    }

    public void OpenStoreUpgrades()
    {
        if (dataComps.store.upgradePopUpStatus == UpgradePopUpStatus.Closed)
        {
            dataComps.store.OpenWeaponUpgrade();
        }
    }
}
