using UnityEngine;

public class FireLightScript : MonoBehaviour {

    public Light fireLight;
    float random;
    public float minIntensity = 0.25f;
    public float maxIntensity = 0.5f;

    void Update () {
        //generate random number
        random = Random.Range(0.0f, 150f);

        //get the perlin number up until a random range is reached from previous function call
        float  noise = Mathf.PerlinNoise(random, Time.time);

        //component refrence to the directional fireLight, get the lighting component, intensity is given a linear color space value
        fireLight.GetComponent<Light>().intensity = Mathf.Lerp(minIntensity, maxIntensity,noise); 
    }
}
