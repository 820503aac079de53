/*
 * Each time it is enabled, deactivates whichever of its two objects are assigned and skips any
 * that are unassigned.
 */
using UnityEngine;

public class destroyStuff : MonoBehaviour {
    public GameObject gameObject1;
    public GameObject gameObject2;

    void OnEnable() {
        if(gameObject1)
        gameObject1.SetActive(false);
        
        if(gameObject2)
        gameObject2.SetActive(false);
    }
	
}
