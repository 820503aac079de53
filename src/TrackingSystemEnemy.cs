using UnityEngine;

/// <summary>
/// Turns this object toward the target at a capped angular speed.
/// </summary>
public class TrackingSystemEnemy : MonoBehaviour
{
    // default _target is obtained by accessing the camera to determine if the player is on camera
    public GameObject m_target;
    // the rotation that the tracker needs to accomplish
    private Quaternion m_lookAtRotation;

    // store the last known position of the target to reduce computing power used
    private Vector3 m_lastKnownPosition = Vector3.zero;

    // an offset of the position to look at (at, above the target)
    public Vector3 offset;

    // speed of rotation toward the target
    public float speed = 3.0f;

    void Start()
    {
        // acquire the target from the camera script
        m_target = Camera.main.transform.GetComponent<CameraControl>().playerObj;
    }

    void Update()
    {
       
            if (m_target)
            {
                // check if the player has moved since the last known position
                if (m_lastKnownPosition != m_target.transform.position)
                {
                    // update the last known position of the object tracked
                    m_lastKnownPosition = m_target.transform.position + offset;

                    // compute the rotation needed to look at the target
                    m_lookAtRotation = Quaternion.LookRotation(m_lastKnownPosition - transform.position);
                }

                // if the object is not currently looking at the target, rotate the object
                if (transform.rotation != m_lookAtRotation)
                {
                    // smoothly rotate the object toward the target
                    transform.rotation = Quaternion.RotateTowards(transform.rotation, m_lookAtRotation, speed * Time.deltaTime);
                }
            }
        
    }
    void OnTriggerEnter(Collider other)
    {
        // Any collider tagged Player that enters the trigger becomes the new target.
        if (other.gameObject.tag == "Player")
        {
            m_target = other.gameObject;

        }
    }
    // manually assign a new target
    bool SetTarget(GameObject target)
    {
        // A null target is rejected and the current one is kept.
        if (!target)
        {
            return false;
        }

        m_target = target;
        return true;
    }
}
