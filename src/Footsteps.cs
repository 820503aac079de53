/*
 * Steps play while the Rigidbody moves horizontally faster than 0.5 with vertical speed under 1,
 * one random clip per interval; SetDinoSteps and SetHumanSteps swap both the clip set and the
 * interval.
 */
using UnityEngine;

/// <summary>
/// Plays a step sound at a steady pace while the player moves on the ground. Mounts switch to the
/// heavier dino steps and back.
/// </summary>
public class Footsteps : MonoBehaviour
{
    [Header("Human")]
    public AudioClip[] humanSteps = new AudioClip[0];
    public float humanStepInterval = 0.45f;

    [Header("Dino")]
    public AudioClip[] dinoSteps = new AudioClip[0];
    public float dinoStepInterval = 0.8f;

    [Range(0f, 1f)]
    public float volume = 0.6f;

    private bool dinoMode;
    private float stepTimer;
    private AudioSource audioSource;
    private Rigidbody body;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        // Added when missing, so PlayOneShot below always has a source.
        if (!audioSource)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
        }
        body = GetComponent<Rigidbody>();
    }

    public void SetDinoSteps()
    {
        dinoMode = true;
    }

    public void SetHumanSteps()
    {
        dinoMode = false;
    }

    void Update()
    {
        AudioClip[] steps = dinoMode ? dinoSteps : humanSteps;
        Vector3 velocity = body.velocity;
        // Example: velocity (3, 0.2, 0) counts as walking; (3, -4, 0), a fall or jump, does not.
        bool walking = Mathf.Abs(velocity.y) < 1f && new Vector3(velocity.x, 0f, velocity.z).magnitude > 0.5f;
        if (!walking || steps.Length == 0)
        {
            // Resetting makes the first step after a stop come a full interval later.
            stepTimer = 0f;
            return;
        }

        stepTimer += Time.deltaTime;
        if (stepTimer >= (dinoMode ? dinoStepInterval : humanStepInterval))
        {
            stepTimer = 0f;
            // The integer Random.Range excludes its upper bound, so the index stays within the
            // array.
            audioSource.PlayOneShot(steps[Random.Range(0, steps.Length)], volume);
        }
    }
}
