using UnityEngine;

/// <summary>
/// Bounces the scale of its text up and down around the scale it had when enabled.
/// </summary>
public class TextBounce : MonoBehaviour
{
    [Header("Bounce animation")]
    [Tooltip("Extra scale at the top of a bounce: 0.1 grows the text by 10 %")]
    public float bounceAmount = 0.1f;
    [Tooltip("Bounces per second")]
    public float bounceSpeed = 2f;

    Vector3 initialScale;
    float startTime;

    void OnEnable()
    {
        initialScale = transform.localScale;
        startTime = Time.time;
    }

    void Update()
    {
        float bounce = Mathf.Abs(Mathf.Sin((Time.time - startTime) * bounceSpeed * Mathf.PI));
        transform.localScale = initialScale * (1f + bounceAmount * bounce);
    }

    void OnDisable()
    {
        // Restored so the next enable bounces from the true size.
        transform.localScale = initialScale;
    }
}
