/*
 * Counts time from the first update. After timer seconds it shrinks each listed transform toward
 * zero scale, and at timeToDeactivate it deactivates its own object.
 */
using UnityEngine;

public class Shrinker : MonoBehaviour
{
    [SerializeField, Header("Start after seconds")] private float timer;
    [SerializeField, Range(0f, 10f)] private float shrinkRate;
    [SerializeField, Header("Time to deactivate gameObject")] private float timeToDeactivate;
    [SerializeField, Header("Game objects to shrink")] private Transform[] Objs;

    private float time;
    private bool shrinking;

    void Update()
    {
        time += Time.deltaTime;

        if (time >= timer)
        {
            shrinking = true;
        }

        //Scale every object down towards zero
        if (shrinking)
        {
            for (int i = 0; i < Objs.Length; i++)
            {
                if (Objs[i])
                {
                    // Takes a fixed fraction of the remaining scale per frame: shrinkRate 2 at 60
                    // fps gives about 0.8%, so scale approaches zero without exactly reaching it.
                    Objs[i].localScale = Vector3.Lerp(Objs[i].localScale, Vector3.zero, 1f / shrinkRate * Time.deltaTime);
                }
            }
        }

        if (time >= timeToDeactivate)
        {
            gameObject.SetActive(false);
        }
    }
}
