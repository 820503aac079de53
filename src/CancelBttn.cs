using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using EasyEditor;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class CancelBttn : MonoBehaviour 
{
	// Menu Management
	public GameObject Currentpanel;
	public GameObject NewFirstSelected;  
	public GameObject CurrentButton;
	public EventSystem eventSystem;

	// Pause Menu Dependency
	public GameObject settingsPanel;

	void Start()
	{
		// This code is specific to the settings one
		if (this.gameObject.name == "Settings Button")
		{
			StartCoroutine (LoadSettings ());
		}
	}

    void Update()
    {
		if ( (Input.GetButtonDown("Cancel")) || (Input.GetButtonDown("Pause")) )
        {
            ClosePanel();
        }
    }

	public void ClosePanel()
	{
		if (Currentpanel) 
		{
			// Panel names must match exactly, and the settings panel also needs a SettingsCanvas
			// component.
			if (Currentpanel.gameObject.name == "Panel - Settings") 
			{
				eventSystem.SetSelectedGameObject(CurrentButton);
				Currentpanel.GetComponent<SettingsCanvas>().SaveSettings ();
			}
			if (Currentpanel.gameObject.name == "Panel - Credits") 
			{
				eventSystem.SetSelectedGameObject(CurrentButton);
			}
			if (Currentpanel.gameObject.name == "Panel - Graphics") 
			{
				eventSystem.SetSelectedGameObject(CurrentButton);
			}
			// Every panel is hidden, but only the three named panels move the selection back to
			// CurrentButton.
			Currentpanel.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Selects NewFirstSelected so keyboard and gamepad navigation start there.
	/// </summary>
	public void SettingsSetFirstSelected() {
		// sets first selected to the assigned NewFirstSelect 
		eventSystem.SetSelectedGameObject(NewFirstSelected);
	}


	// settings system fix
	IEnumerator LoadSettings ()
	{
		// initializes the settings panel so all the corresponding panels can load their data
		settingsPanel.SetActive (true);
		// Waiting one frame lets the panel's components run Start before the panel is hidden
		// again.
		yield return null;
		settingsPanel.SetActive (false);
	}
}
