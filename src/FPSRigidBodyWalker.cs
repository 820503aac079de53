using UnityEngine;
using System.Collections;

/// <summary>
/// Moves the player's Rigidbody from InputControl: walk or sprint relative to where the camera looks,
/// and jump when standing on something.
/// </summary>
public class FPSRigidBodyWalker : MonoBehaviour
{
    [Header("Speeds")]
    public float walkSpeed = 4f;
    public float sprintSpeed = 7f;
    public float jumpSpeed = 5f;
    [Tooltip("Added to the standing capsule height; mounts raise it")]
    public float playerHeightMod;

    [Header("Components")]
    public CapsuleCollider capsule;
    public Rigidbody RigidbodyComponent;

    [Header("Speed tree sap")]
    public bool isSpeedTreeSap;

    [SerializeField]
    [Tooltip("Layers the player can jump off; the player (layer 11) is left out")]
    private LayerMask groundMask = Physics.DefaultRaycastLayers & ~(1 << 11);

    private InputControl input;
    private float standingHeight;
    private float sapSpeedBonus;
    private bool jumpQueued;

    void Awake()
    {
        if (!capsule)
        {
            capsule = GetComponent<CapsuleCollider>();
        }
        if (!RigidbodyComponent)
        {
            RigidbodyComponent = GetComponent<Rigidbody>();
        }
        input = GetComponent<InputControl>();
        standingHeight = capsule.height;
    }

    void Update()
    {
        // The press lasts one frame, so it is kept until the next physics step uses it.
        if (input.jumpPress)
        {
            jumpQueued = true;
        }
    }

    void FixedUpdate()
    {
        // A taller capsule (a mount) lifts the player off the ground it would sink into, as the
        // physics would push it out.
        float height = standingHeight + playerHeightMod;
        if (height > capsule.height)
        {
            transform.position += Vector3.up * ((height - capsule.height) * 0.5f);
        }
        capsule.height = height;

        Transform cam = Camera.main.transform;
        Vector3 forward = cam.forward;
        forward.y = 0f;
        forward.Normalize();
        Vector3 right = cam.right;
        right.y = 0f;
        right.Normalize();

        Vector3 move = Vector3.zero;
        if (input.forwardHold) move += forward;
        if (input.backHold) move -= forward;
        if (input.rightHold) move += right;
        if (input.leftHold) move -= right;

        float speed = (input.sprintHold ? sprintSpeed : walkSpeed) + sapSpeedBonus;
        Vector3 velocity = move.normalized * speed;
        velocity.y = RigidbodyComponent.velocity.y;

        if (jumpQueued)
        {
            jumpQueued = false;
            if (Physics.Raycast(transform.position, Vector3.down, capsule.height * 0.5f + 0.2f, groundMask))
            {
                velocity.y = jumpSpeed;
            }
        }
        RigidbodyComponent.velocity = velocity;
    }

    /// <summary>
    /// Adds points to both speeds for duration seconds; isSpeedTreeSap is true meanwhile.
    /// </summary>
    public void SpeedTreeSap(float points, float duration)
    {
        StartCoroutine(SpeedTreeSapCo(points, duration));
    }

    IEnumerator SpeedTreeSapCo(float points, float duration)
    {
        isSpeedTreeSap = true;
        sapSpeedBonus = points;
        yield return new WaitForSeconds(duration);
        sapSpeedBonus = 0f;
        isSpeedTreeSap = false;
    }
}
