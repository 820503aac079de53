/*
 * Places the camera at a start point on Awake and waits waitTime seconds in Start. After that, it
 * moves the camera at a constant speed toward the end point on each physics step.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class CameraPanning : MonoBehaviour
{
    bool start;

    public float waitTime;

    WaitForSeconds wait;

    [SerializeField] float speed;

    [SerializeField] Camera cam;

    [SerializeField] Transform startPos;
    [SerializeField] Transform endPos;

    Vector3 pos;
    void Awake()
    {
        wait = new WaitForSeconds(waitTime);

        pos = startPos.position;
        cam.transform.position = pos;
    }

    IEnumerator Start (){
        yield return wait;
        start = true;
    }

    void FixedUpdate()
    {
        if(start)
        {   
            // MoveTowards never overshoots, so the camera stops exactly at endPos.
            pos = Vector3.MoveTowards(pos, endPos.position, Time.deltaTime * speed);
            cam.transform.position = pos;
        }
    }
}
