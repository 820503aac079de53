using UnityEngine;

/// <summary>
/// Opens the store while the player is inside and closes it on exit.
/// </summary>
public class StoreTrigger : MonoBehaviour
{
    private Collider col;

    private Store store;

    [SerializeField]
    private GameObject storePopUp;

    DatabaseComponents dataComps;

    // Use this for initialization
    void Start()
    {
        dataComps = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>();

        store = dataComps.store;

        col = GetComponent<Collider>();

        if (storePopUp.activeSelf)
        {
            storePopUp.SetActive(false);
        }
    }

	void OnTriggerStay(Collider other)
	{
		if(other.tag == "Player")
		{
			// Set every physics step while inside, so the flag follows the player's presence.
			dataComps.store.canOpenStore = true;
            if (!storePopUp.activeSelf)
            {
                storePopUp.SetActive(true);
            }
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (other.tag == "Player")
		{
			dataComps.store.canOpenStore = false;
            if (storePopUp.activeSelf)
            {
                storePopUp.SetActive(false);
            }

            //here we check if the store panel is currently active if the
            //player is performing an upgrade in the store, the store should remain open
           
            if(dataComps.storePanel.activeSelf && dataComps.store.upgradePopUpStatus == UpgradePopUpStatus.Closed)
            {
                dataComps.playerInventory_ref.StoreSwitch();
            }
		}
	}
}
