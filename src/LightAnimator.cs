/*
 * Pulses a Light's intensity. A coroutine lerps from the intensity captured on first enable up to
 * intensityRange over rate seconds, back down over the same time, and then starts again while the
 * object stays active.
 */
using UnityEngine;
using System.Collections;

public class LightAnimator : MonoBehaviour {
    Light light;
    [SerializeField]     private float rate, timer, timer2;
    [SerializeField, Range(.1f, 10f)] private float intensityRange;
    float startingIntensity;

    // Use this for initialization, and again each time the object is enabled
    void OnEnable ()
    {
        if (light == null)
        {
            light = gameObject.GetComponent<Light>();
            // Captured only once, so a later enable starts from the original value and not from
            // wherever the last pulse stopped.
            startingIntensity = (light.intensity);
        }
        if (gameObject.activeSelf == true)
        {
            StartCoroutine(LightanimatorCo());
        }
	}
	
	//Starts the light intensity lerping at start
    IEnumerator LightanimatorCo()
    {
        timer = 0;
        while (timer < rate)
        {
            timer += Time.deltaTime;
            // Lerp clamps timer / rate to 1, so the last step lands exactly on intensityRange.
            light.intensity = Mathf.Lerp(startingIntensity , intensityRange, timer / rate);
                yield return null;


        }

        timer2 = 0;

        while (timer2 < rate)
        {
            timer2 += Time.deltaTime;
            light.intensity = Mathf.Lerp(intensityRange, startingIntensity, timer2 / rate);
            yield return null;
        }

        // Deactivating the object halts its coroutines, so OnEnable starts a fresh cycle.
        if (gameObject.activeSelf == true)
        {
            StartCoroutine(LightanimatorCo());
        }

    }
}
