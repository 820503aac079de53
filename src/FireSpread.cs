/*
 * Runs a fire area that lowers its emission as remainingTime runs down in 0.1-second steps, and
 * destroys itself at zero. Any layer-13 object it touches is set burning for the remaining time,
 * either through its AI or through the AI linked from its LocationDamage.
 */
using UnityEngine;
using System.Collections;
public class FireSpread : MonoBehaviour
{
    public float remainingTime;
    void Start()
    {
        StartCoroutine(expireOverTime());
    }
    IEnumerator expireOverTime()
    {
        while (remainingTime > 0)
        {
            remainingTime -= 0.1f;
            yield return new WaitForSeconds(0.1f);
            // With 2 seconds left, the rate is 1 + 3 × 2 = 7.
            GetComponent<ParticleSystem>().emissionRate = 1 + (3 * remainingTime);
        }
        Destroy(gameObject);
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.layer == 13)
        {
            if (col.gameObject.GetComponent<AI>())
                col.gameObject.GetComponent<AI>().Burn(remainingTime);
            else if (col.gameObject.GetComponent<LocationDamage>())
                col.gameObject.GetComponent<LocationDamage>().AIComponent.Burn(remainingTime);
        }
    }
}
