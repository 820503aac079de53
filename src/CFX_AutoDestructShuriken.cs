/*
 * Checks every half second after enabling whether the particle system, including its children, has
 * finished. Once it has, the object is deactivated or destroyed, depending on OnlyDeactivate.
 */
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;
[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour
{
    public bool OnlyDeactivate;

    void OnEnable()
    {
        StartCoroutine("CheckIfAlive");
    }

    IEnumerator CheckIfAlive ()
    {
        while(true) {
            yield return new WaitForSeconds(0.5f);
            if(!GetComponent<ParticleSystem>().IsAlive(true))
            {
                if (OnlyDeactivate)
                    gameObject.SetActive(false);
                else
                    GameObject.Destroy(gameObject);
                break;
            }
        }
    }
}
