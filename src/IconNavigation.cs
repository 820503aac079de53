/*
 * Flies one pickup icon from its start toward a destination transform with a horizontal sway, then
 * hides it and snaps it back after a delay. MoveIcon starts two coroutines. One is a stepping
 * chain that moves the icon about every 0.01 s. The other is a timer that, after timeToDisappear,
 * clears activeTicket, which ends the chain at its next check.
 */
using UnityEngine;
using UnityEngine.UI;


public class IconNavigation : MonoBehaviour {

    public Transform destination;
    public float amplitudeX = 8;
    public float omegaX = 1;
    [HideInInspector]
    public float timeToDisappear;

    float startingAmplitude;
    public float index;
    public float x;
    public float speed;
    public Vector3 startPosition;

    [SerializeField]
    bool activeTicket;
    void Start () {
        // This world position is where StartPos returns the icon after each run.
        startPosition = transform.position;
        HideAll();
    }

    public void MoveIcon()
    {
        // A run still going is stopped, so its chain and reset timer do not run beside the new one.
        StopAllCoroutines();
        activeTicket = true;
        DisplayAll();
        StartCoroutine(MoveIconCo());
        StartCoroutine(ResetCo());
    }


    private System.Collections.IEnumerator MoveIconCo()
    {
        // Each run moves one step and then starts a fresh copy of itself. The chain ends once
        // activeTicket is false or the icon sits on the destination.
        if (activeTicket == true && gameObject.transform.localPosition != destination.localPosition)
        {
            // index is never reset, so the cosine sway carries its phase into later runs.
            index += Time.deltaTime;
            if (this.gameObject.transform.position.y < destination.position.y)
            {
                // The sway is recomputed only while the icon is below the destination; above it,
                // the last value keeps being added.
                x = amplitudeX * Mathf.Cos(omegaX * index);
            }

            // speed is a distance per step and is not scaled by frame time.
            gameObject.transform.localPosition = Vector3.MoveTowards(gameObject.transform.localPosition, destination.localPosition, speed);
            if (gameObject.transform.localPosition != destination.localPosition)
                gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x + x, gameObject.transform.localPosition.y, 0);


            yield return new WaitForSeconds(0.01f);
            StartCoroutine(MoveIconCo());
        }

    }

    private System.Collections.IEnumerator ResetCo()
    {
        yield return new WaitForSeconds(timeToDisappear);
        activeTicket = false;
        HideAll();
        StartPos();
    }

    private void DisplayAll()
    {
        GetComponent<Image>().enabled = true;
    }

    private void HideAll()
    {
        GetComponent<Image>().enabled = false;
    }

    private void StartPos()
    {
        transform.position = startPosition;
    }
}
