/*
 * Closes this menu object on a Pause or Cancel press and returns any assigned UIComps from
 * settings.
 */
using UnityEngine;
using EasyEditor;

public class CloseMenu : MonoBehaviour 
{

	public UIContainerComps UIComps;

    void Update()
    {
		if ( (Input.GetButtonDown("Pause")) || (Input.GetButtonDown("Cancel")) )
        {
            // An object that also carries a CancelBttn is left active here.
            if ( (this.gameObject.activeSelf) && (!this.gameObject.GetComponent<CancelBttn>()))
            {
                this.gameObject.SetActive(false);
            }

			if (UIComps)
			{
				UIComps.ReturnFromSettings ();
			}
        }
    }

}
