using UnityEngine;

public class SpinItem : MonoBehaviour
{
    public Quaternion originalRotationValue;
    public float m_RotationSpeed = 0.45f;

    void Awake()
    {
        originalRotationValue = transform.rotation;
    }

    //Spins the item around its Y axis
    void FixedUpdate()
    {
        float rotationY = transform.eulerAngles.y;
        // Adds m_RotationSpeed degrees per physics step, so speed follows the fixed timestep. For
        // example, 0.45 at 50 steps per second is 22.5 degrees per second.
        transform.eulerAngles = new Vector3(transform.eulerAngles.x, rotationY + m_RotationSpeed, transform.eulerAngles.z);
    }

    //Resets the rotation whenever the item is enabled
    void OnEnable()
    {
        // Restores the Awake rotation so every enable starts from the same facing.
        transform.rotation = originalRotationValue;
    }
}
