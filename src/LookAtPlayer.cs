/*
 * Turns this object toward the object tagged MainCamera every frame. It snaps fully when neutral_Y
 * is off, and with neutral_Y on it turns smoothly about the vertical axis only.
 */
using UnityEngine;

public class LookAtPlayer : MonoBehaviour
{
    [SerializeField, Header("Player reference")] private GameObject cam;
    [SerializeField, Header("Allign Y rotation to 0")] private bool neutral_Y;
    [SerializeField, Header("Look at speed when Y rotation is active")] private float damping;

	// Use this for initialization
	void Start ()
    {
        cam = GameObject.FindGameObjectWithTag("MainCamera");
    }
	
	// Update is called once per frame
	void Update ()
    {
        if(cam != null)
        {
            if(neutral_Y == true)
            {
                var lookPos = cam.transform.position - transform.position;
                // Dropping the height difference keeps the rotation level, so the object turns
                // without tilting.
                lookPos.y = 0;
                var rotation = Quaternion.LookRotation(lookPos);
                // Covers a fraction of the remaining angle each frame; with damping 5 at 60 fps
                // that is about 8%.
                transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * damping);
            }
            else
            {
                 transform.LookAt(cam.transform);
            }
           
        }
	}
}
