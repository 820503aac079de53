/*
 * Deactivates both assigned objects each time this component is enabled.
 */
using UnityEngine;

public class deactivateStuff : MonoBehaviour {
    public GameObject gameObject1;
    public GameObject gameObject2;

    void OnEnable() {
        gameObject1.SetActive(false);
        gameObject2.SetActive(false);
    }
	
}
