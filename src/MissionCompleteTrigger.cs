/*
 * Activates every object in objectsToEnable and then deactivates every object in objectsToDisable;
 * because disabling runs second, an object listed in both ends inactive.
 */
using UnityEngine;
using EasyEditor;

public class MissionCompleteTrigger : MonoBehaviour {

    [Inspector(group = "Objects to Enable when mission completed")]
    public GameObject[] objectsToEnable;

    public GameObject[] objectsToDisable;

    public void MissionCompletedActivator()
    {
        // Enable objects needed after completion.  
        for (int i = 0; i < objectsToEnable.Length; i++)
        {
            objectsToEnable[i].SetActive(true);
        }

        // Disable objects needed after completion.  
        for (int i = 0; i < objectsToDisable.Length; i++)
        {
            objectsToDisable[i].SetActive(false);
        }

    }
}
