using UnityEngine;

/// <summary>
/// On the parent of the main camera: turns with the mouse axes. The settings menu writes the
/// sensitivity and the vertical inversion; weapons kick the view up when they fire.
/// </summary>
public class SmoothMouseLook : MonoBehaviour
{
    [Tooltip("Degrees turned per unit of mouse axis")]
    public float sensitivity = 4f;
    public bool invertVerticalLook;

    [SerializeField]
    private float maxPitch = 85f;

    private float yaw;
    private float pitch;

    void Start()
    {
        yaw = transform.localEulerAngles.y;
        pitch = transform.localEulerAngles.x;
        if (pitch > 180f)
        {
            pitch -= 360f;
        }
    }

    void Update()
    {
        // No looking around behind the pause menu.
        if (Time.timeScale == 0f)
        {
            return;
        }
        float up = Input.GetAxis("Mouse Y") * sensitivity;
        yaw += Input.GetAxis("Mouse X") * sensitivity;
        pitch = Mathf.Clamp(pitch + (invertVerticalLook ? up : -up), -maxPitch, maxPitch);
        transform.localRotation = Quaternion.Euler(pitch, yaw, 0f);
    }

    /// <summary>
    /// Recoil: raises the view by up degrees and turns it by side degrees.
    /// </summary>
    public void Kick(float up, float side)
    {
        pitch = Mathf.Clamp(pitch - up, -maxPitch, maxPitch);
        yaw += side;
    }
}
