/*
 * Mirrors this object's active state onto other objects. Enabling it activates one list and
 * deactivates another, and disabling it does the same with a second pair of lists.
 */
using EasyEditor;
using UnityEngine;

public class GameObjectsSwitch : MonoBehaviour
{
    [Inspector(group = "When Obj is Enabled")]
    public GameObject[] objectsToEnable;
    public GameObject[] objectsToDisable;

    [Inspector(group = "When Obj is Disabled")]
    public GameObject[] objectsToEnable2;
    public GameObject[] objectsToDisable2;

    //Switches the listed objects on and off when this object is enabled
    void OnEnable()
    {
        for (int i = 0; i < objectsToEnable.Length; i++)
        {
            // Empty array entries are skipped, and SetActive(true) is called even on objects that
            // are already active.
            if (objectsToEnable[i])
            {
                objectsToEnable[i].SetActive(true);
            }
        }

        for (int i = 0; i < objectsToDisable.Length; i++)
        {
            // Null entries are skipped, and an object is switched off only if its own active flag
            // is set.
            if (objectsToDisable[i] && objectsToDisable[i].activeSelf)
            {
                objectsToDisable[i].SetActive(false);
            }
        }
    }

    //Switches the second lists on and off when this object is disabled
    void OnDisable()
    {
        // Runs whenever this component is disabled or its object is deactivated, which includes
        // just before destruction.
        for (int i = 0; i < objectsToEnable2.Length; i++)
        {
            if (objectsToEnable2[i])
            {
                objectsToEnable2[i].SetActive(true);
            }
        }

        for (int i = 0; i < objectsToDisable2.Length; i++)
        {
            if (objectsToDisable2[i] && objectsToDisable2[i].activeSelf)
            {
                objectsToDisable2[i].SetActive(false);
            }
        }
    }
}
