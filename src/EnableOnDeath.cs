using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// This script should be applied to bosses in BGs, which makes NPCs spawn when the boss is beaten.
public class EnableOnDeath : MonoBehaviour
{
    /// <summary>
    /// Each entry must be assigned. A null slot throws here and in ActivateAfterDelay, because
    /// neither loop checks for null.
    /// </summary>
    public GameObject[] objectsToActivate;
    public float delay;
    
    /// <summary>
    /// Hides the minions at load so that they first appear only when ActivateOnDeath runs.
    /// </summary>
    void Start ()
    {
        for(int i=0;i<objectsToActivate.Length;i++){
          if(objectsToActivate[i].activeSelf){
            objectsToActivate[i].SetActive(false);
          }
        }
    }

    public void ActivateOnDeath()
    {
      StartCoroutine(ActivateAfterDelay());
    }

    /// <summary>
    /// Waits delay seconds and then shows every listed object. A delay of zero still waits until at
    /// least the next frame.
    /// </summary>
    IEnumerator ActivateAfterDelay()
    {
      yield return new WaitForSeconds(delay);
      for(int i=0;i<objectsToActivate.Length;i++){
        objectsToActivate[i].SetActive(true);
      }
    }
}
