/*
 * Runs a round-robin pool of IconNavigation children. Start pairs each child's IconNavigation with
 * the ParticleSystem on that child's first child. CallNextIcon launches the icon at index with
 * this pool's destination and timeToDisappear, restarts its particles, and advances index. Every
 * child needs both components and at least one child of its own.
 */
using System.Collections.Generic;
using UnityEngine;

public class PickupIconsPool : MonoBehaviour {

    public Transform destination;
    public float amplitudeX = 8;
    public float omegaX = 1;
    public Vector3 startPos;
    public int index;
    public float x;
    public float speed;
    public float timeToDisappear = 0.45f;

    public List<IconNavigation> icons = new List<IconNavigation>();
    public List<ParticleSystem> icon_p = new List<ParticleSystem>();
    float startingAmplitude;

    void ResetPos()
    {
        amplitudeX = Random.Range(-startingAmplitude, startingAmplitude);
    }
    // Use this for initialization
    void Start () {
        for (int i = 0; i < transform.childCount; i++)
        {
            icons.Add(transform.GetChild(i).GetComponent<IconNavigation>());
            // icons and icon_p share indexes, which CallNextIcon relies on.
            icon_p.Add(transform.GetChild(i).transform.GetChild(0).GetComponent<ParticleSystem>());
        }
    }

    public void CallNextIcon()
    {
        icons[index].destination = destination;
        icons[index].timeToDisappear = timeToDisappear;
        icons[index].MoveIcon();

        // Stop then Play restarts the effect from the start even if it is still playing.
        icon_p[index].Stop();
        icon_p[index].Play();

        // Wraps to 0 after the last icon. With 3 icons, index 2 becomes 3, and then 3 + 1 > 3
        // resets it to 0.
        if (index + 1 <= icons.Count)
        {
            index++;
        }
        if (index + 1 > icons.Count)
        {
            index = 0;
        }
    }

}
