using UnityEngine;

/// <summary>
/// On the main camera: keeps the camera rig (its parent, which turns with SmoothMouseLook) at the
/// player's eyes, so the view rises with the capsule when the player rides a mount.
/// </summary>
public class CameraControl : MonoBehaviour
{
    [Tooltip("The player; found by the Player tag when empty")]
    public GameObject playerObj;
    [Tooltip("The object carrying PlayerWeapons; found by name when empty")]
    public GameObject weaponObj;
    [Tooltip("Eye distance below the top of the player's capsule")]
    public float eyeOffset = 0.1f;
    [Tooltip("How fast kicks and shakes of the camera itself ease back to the rig's view")]
    public float kickReturnSpeed = 5f;

    private FPSRigidBodyWalker walker;

    void Awake()
    {
        // Filled here because mounts and turrets read both in their Start.
        if (!playerObj)
        {
            playerObj = GameObject.FindGameObjectWithTag("Player");
        }
        if (!weaponObj)
        {
            weaponObj = GameObject.Find("FPS Weapons");
        }
    }

    void Start()
    {
        walker = playerObj.GetComponent<FPSRigidBodyWalker>();
    }

    void LateUpdate()
    {
        Transform rig = transform.parent ? transform.parent : transform;
        // A rig that is the player itself already moves with it.
        if (rig != playerObj.transform)
        {
            rig.position = playerObj.transform.position + Vector3.up * (walker.capsule.height * 0.5f - eyeOffset);
        }
        // Mount sways and slams and camera shakes turn the camera itself; it settles back level.
        transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.identity, Time.deltaTime * kickReturnSpeed);
    }
}
