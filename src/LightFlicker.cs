using System.Collections;
using UnityEngine;

public class LightFlicker : MonoBehaviour
{
    //private variable to hold the new light 
    private Light light;

    // TooltipAttribute makes a tooltip pop up when hovering over the variable within the inspector
    [Tooltip("Interval at which the light flickers, in seconds")]
    public float interval = 1f;

    void Start()
    {
        // get the lights attached to the gameobject
        light = GetComponent<Light>();

        // toggle the flicker on/off at the specified interval
        if (light)
        {
            StartCoroutine(flickering());
        }
        else
        {
            Debug.LogError("There was no light in the gameobject");
        }
    }

    //Flickering courotuine
    IEnumerator flickering()
    {
        // Each pass toggles the light, so a full on-off cycle lasts twice the interval.
        while (true)
        {
            light.enabled = !light.enabled;

            // interval is read on every wait, so inspector edits apply from the next toggle.
            yield return new WaitForSeconds(interval);
        }
    }
}
