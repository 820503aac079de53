/*
 * Adds a random offset of up to shakeAmount degrees per axis to this object's rotation each frame
 * and shrinks the amount, while Shake sets a new starting amount.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    public float shakeAmount;
    public bool enableCameraShake = true;

    void Update()
    {
        if (enableCameraShake && shakeAmount > 0)
        {
            Quaternion camRotation = Quaternion.Euler(new Vector3(transform.rotation.eulerAngles.x + Random.Range(-shakeAmount, shakeAmount), transform.rotation.eulerAngles.y + Random.Range(-shakeAmount, shakeAmount), transform.rotation.eulerAngles.z + Random.Range(-shakeAmount, shakeAmount)));
            transform.rotation = camRotation;

            // Scales by 0.9 and then subtracts frame time, so 1.0 becomes about 0.88 at 60 fps.
            shakeAmount *= .9f;
            shakeAmount -= Time.deltaTime;
        }
    }

    public void Shake(float amount)
    {
        shakeAmount = amount;
    }
}
