using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class UIRefocus : MonoBehaviour 
{
    //Used to remember last selected gameobject 
    public GameObject lastSelected;

    /// <summary>
    /// Mouse clicks on empty space clear the selection, which leaves keyboard or gamepad navigation
    /// with nothing to move from; this restores the last selected object.
    /// </summary>
    void Update()
    {
        //If there's no current selected objects(Which mouse click causes, unselecting)
        if (EventSystem.current)
        {
            if (EventSystem.current.currentSelectedGameObject == null)
            {
                StartCoroutine(UnselectedTimeout());
            }
            //Remember last selected object
            else
            {
                lastSelected = EventSystem.current.currentSelectedGameObject;
            }
        }
    }

    IEnumerator UnselectedTimeout()
    {
        // We wait a few frames for whatever user input or other events to finish processing.
        // This also prevents trying to 'focus' something as it's in process of being destroyed.
        // A single frame wait will yield to the end of the current frame, but user input events
        // can fire multiple times per frame, so let's wait a few. 3 may not be enough on slow
        // systems, so you may have to play with that number.
        yield return null;
        yield return null;
        yield return null;

        // Check again after the wait, because input during those frames may already have selected
        // something that should not be overridden.
        if (EventSystem.current && EventSystem.current.currentSelectedGameObject == null)
        {
            EventSystem.current.SetSelectedGameObject(lastSelected);
        }
    }
}
