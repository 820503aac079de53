/*
 * Confirmation panel for starting a new game. It opens with focus on its cancel button and closes
 * on the Cancel input or a call to Cancel(), which moves focus back to the main menu's
 * NewGameButton. OnValidate fills empty references in the editor, taking the cancel button to be
 * this object's second child.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class NewGamePanel : MonoBehaviour
{

    public GameObject cancelButton;
    public GameObject newGameMainMenuButton;

    public EventSystem eventSystem;

    void OnValidate()
    {
        if (!eventSystem)
        {
            eventSystem = GameObject.Find("EventSystem").GetComponent<EventSystem>();
        }

        if (!cancelButton)
        {
            cancelButton = transform.GetChild(1).gameObject;
        }
        if (!newGameMainMenuButton)
        {
            newGameMainMenuButton = GameObject.Find("NewGameButton");
        }
    }

    private void Update()
    {
        if (Input.GetButtonDown("Cancel"))
        {
            Cancel();
        }
    }

    public void Cancel()
    {
        // Focus is moved before the panel is deactivated. Update runs only while the panel is
        // active, so Cancel input is handled only while it is shown.
        eventSystem.SetSelectedGameObject(newGameMainMenuButton);
        gameObject.SetActive(false);
    }


    public void ConfirmationMenuSetFirstSelected()
    {
        eventSystem.SetSelectedGameObject(cancelButton);
    }
}
