/*
 * Hides the assigned panel when the "Use" button is pressed; if no panel is assigned, nothing
 * happens.
 */
using UnityEngine;
using UnityEngine.UI;

public class CloseBttnTutorial : MonoBehaviour
{
    public GameObject panel;
    // Update is called once per frame
    void Update()
    {
        if (Input.GetButtonDown("Use"))
        {
            if (panel)
            {

                panel.gameObject.SetActive(false);
            }
        }
    }
}
