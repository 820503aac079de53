/*
 * Applies BannerBuff(0.5f) every frame to its own AI and to each AI on layer 13 staying in its
 * trigger, reached directly or through a LocationDamage body part.
 */
using UnityEngine;

public class NightTrollBuff : MonoBehaviour {
    public AI AIComponent;
    // Update is called once per frame
    void Update () {
        AIComponent.BannerBuff(0.5f);
    }

    void OnTriggerStay(Collider col)
    {
        if (col.gameObject.layer == 13)
        {
            if (col.gameObject.GetComponent<AI>())
            {
                col.gameObject.GetComponent<AI>().BannerBuff(0.5f);
            }
            else if (col.gameObject.GetComponent<LocationDamage>())
            {
                col.gameObject.GetComponent<LocationDamage>().AIComponent.BannerBuff(0.5f);
            }
            
        }
    }



}
