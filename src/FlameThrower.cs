using UnityEngine;

public class FlameThrower : MonoBehaviour
{
    public WeaponBehavior WB; //Weapon Behavior Script (To determine if gun is firing)
    public ParticleSystem flame; //Attach our particle system to this

    // Use this for initialization
    void Start()
    {
        WB = gameObject.GetComponent<WeaponBehavior>();
    }

    // Update is called once per frame
    void Update()
    {
        // While firing, the flame is dense, long-lived and large. Otherwise it is a small idle
        // flame. The values are reapplied every frame, so they override inspector settings.
        if (WB.shooting) //No ammo will get rid of this
        {
            flame.emissionRate = 300;
            flame.startSpeed = -100;
            flame.startLifetime = .8f;
            flame.startSize = 2;
        }
        else
        {
            flame.emissionRate = 70;
            flame.startSpeed = 0;
            flame.startLifetime = .4f;
            flame.startSize = .7f;
        }


    }
}
