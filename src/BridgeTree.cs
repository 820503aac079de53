using UnityEngine;
using EasyEditor;

/// <summary>
/// Meshed tree that needs to be knocked down, its initial position is the place it's found in the scene
/// and its final position and rotation is determined by a gameObject position and rotation in the scene
/// </summary>
///  
public class BridgeTree : MonoBehaviour
{
    [Header("The final position the tree will end up in")]
    public Vector3 finalPosition;
    public Vector3 finalRotation;
    private Vector3 initialPosition;
    private Vector3 initialRotation;

    [Tooltip("Initial speed at which the tree starts falling")]
    public float fallingSpeed = 0.1f;
    [Tooltip("Acceleration of the tree falling movement")]
    public float fallingAcceleration = 0.1f;
    [Tooltip("Health the tree has before breaking and falling")]
    public float health = 100;

    /// <summary>
    /// Lerp factor from 0 to 1; falling speed itself grows each step, so the fall accelerates.
    /// </summary>
    private float progress;
    private bool falling;

    [SerializeField]
    private AudioClip startTreeFall_sfx;

    [SerializeField]
    private AudioClip finishTreeFall_sfx;

    private bool startSoundOnce;
    private bool finishSoundOnce;

    private DatabaseComponents dataComps;

    // Use this for initialization
    void Start()
    {
        falling = false;
        progress = 0;
        initialPosition = transform.position;
        initialRotation = transform.rotation.eulerAngles;

        dataComps = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>();
    }

    void FixedUpdate()
    {
        if (falling)
        {
            // progress can overshoot 1 in the last step, so the else branch snaps to the exact
            // final pose.
            if (progress <= 1)
            {
                if(!startSoundOnce && startTreeFall_sfx)
                {
                    // Flags keep each sound to a single play even though FixedUpdate keeps running
                    // until the component disables itself.
                    startSoundOnce = true;
                    dataComps.playerSpeaker_ref.PlayUISfx(startTreeFall_sfx);
                }

                transform.position = Vector3.Lerp(initialPosition, finalPosition, progress);
                transform.rotation = Quaternion.Lerp(Quaternion.Euler(initialRotation), Quaternion.Euler(finalRotation), progress);
                progress += fallingSpeed * Time.deltaTime;
                fallingSpeed += fallingAcceleration * Time.deltaTime;
            }
            else
            {
                if (!finishSoundOnce && finishTreeFall_sfx)
                {
                    finishSoundOnce = true;
                    dataComps.playerSpeaker_ref.PlayUISfx(finishTreeFall_sfx);
                }

                transform.position = finalPosition;
                transform.rotation = Quaternion.Euler(finalRotation);
                // Disabling stops FixedUpdate, so further damage has no visible effect once the
                // fall has finished.
                this.enabled = false;
            }
        }
    }

    public void ApplyDamage(float damage)
    {
        health -= damage;

        // Any hit after health is at or below zero just sets falling again, which changes nothing.
        if (health <= 0)
        {
            falling = true;
        }
    }

    // Changes falling bool to true so the animation can start
    void startFalling()
    {
        falling = true;
    }

    // Sets the point and rotation of vector3.final as the object's location has been set in the scene
    //  avoid editing objects position during run time. Function call in editor via EasyEditor
    [Inspector]
    public void SetEndingPositionAndRotation()
    {
        finalPosition = transform.position;
        finalRotation = transform.rotation.eulerAngles;
        Debug.Log("Ending position and rotation set");
    }
}
