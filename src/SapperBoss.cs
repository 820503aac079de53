/*
 * Runs a three-phase ranged attack for a boss that depends on an AI component on the same object.
 * Start records the starting hit points and launches two coroutines that share the phase field:
 * one polls health once a second and advances phase, the other fires volleys of grenade and rocket
 * prefabs at the AI's target while it is set and visible. Phase only rises, and each volley's
 * pattern is fixed by the phase read when the volley starts.
 */
using UnityEngine;
using System.Collections;
using System;


public class SapperBoss : MonoBehaviour
{
    /// <summary>
    /// Each spawned copy must carry a Rigidbody, since force and spin are applied to it right after
    /// Instantiate.
    /// </summary>
    public GameObject grenade;
    /// <summary>
    /// Also needs a Rigidbody; each copy is spawned already facing its launch direction.
    /// </summary>
    public GameObject rocket;
    private AI AIComponent;    

    /// <summary>
    /// Hit points at Start, the denominator of the health fractions compared with the thresholds.
    /// </summary>
    private float InitialHP;

    /// <summary>
    /// 1, 2 or 3; written only by CheckThreshold and read by ShootExplosives to choose the attack
    /// pattern.
    /// </summary>
    private int phase;
    [Tooltip("Speed at which grenades are launched")]
    public float grenadeLaunchSpeed = 0.2f;
    [Tooltip("Speed at which rockets are launched")]
    public float rocketLaunchSpeed = 4.0f;
    [Tooltip("Time between sets of explosives")]
    public float interval = 2.0f;
    /// <summary>
    /// Compared with a strict greater-than, so a fraction equal to the threshold already triggers
    /// the phase: with 100 starting hit points, 60 left gives 0.6 and moves to phase 2.
    /// </summary>
    [Tooltip("If health gets lower than this fraction, the boss starts phase 2"), Range(0, 1)]
    public float phase2Threshold = 0.6f;
    [Range(0, 1), Tooltip("If health gets lower than this fraction, the boss starts phase 3")]
    public float phase3Threshold = 0.3f;

    // Use this for initialization
    void Start()
    {
        phase = 1;
        AIComponent = GetComponent<AI>();
        // Must be set before the coroutines start, because both health loops divide by it.
        InitialHP = AIComponent.CharacterDamageComponent.hitPoints;
        
        StartCoroutine(CheckThreshold());
        StartCoroutine(ShootExplosives());
    }

    IEnumerator CheckThreshold()
    {

        // Polling once a second means a phase change can lag the damage that caused it by up to a
        // second.
        while (AIComponent.CharacterDamageComponent.hitPoints/InitialHP > phase2Threshold)
        {
            yield return new WaitForSeconds(1);
        }
        // Sapper has 60% hp, so start phase 2

        phase = 2;

        // Checked at once with no wait after phase 2 is set, so health already below both
        // thresholds reaches phase 3 in the same step.
        while (AIComponent.CharacterDamageComponent.hitPoints/InitialHP > phase3Threshold)
        {
            yield return new WaitForSeconds(1);
        }
        // Sapper has 30% hp, so start phase 3

        phase = 3;
    }

    IEnumerator ShootExplosives()
    {
        // Each pass either fires a full volley and rests for interval seconds, or, with no visible
        // target, waits one frame and checks again.
        while (true)
        {
            if (AIComponent.target && AIComponent.targetVisible)
            {
                if (phase == 1)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        // Recomputed per grenade, 3 units ahead and 3 up, so it follows the boss
                        // between throws.
                        Vector3 initialPos = transform.position + transform.forward * 3 + transform.up * 3;
                        Vector3 direction = (AIComponent.target.position - initialPos);
                        // Adds an upward part equal to 0.3 of the distance, then scales by
                        // grenadeLaunchSpeed, so the impulse grows with range: a target 10 units
                        // straight ahead gives (0, 3, 10) × 0.2 = (0, 0.6, 2).
                        Vector3 launchDirection = (direction + new Vector3(0, 0.3f, 0) * direction.magnitude) * grenadeLaunchSpeed;

                        GameObject newGrenade = Instantiate(grenade, initialPos, transform.rotation) as GameObject;
                        newGrenade.GetComponent<Rigidbody>().AddForce(launchDirection, ForceMode.Impulse);
                        newGrenade.GetComponent<Rigidbody>().angularVelocity = new Vector3(UnityEngine.Random.Range(-5000.0f, 5000f), UnityEngine.Random.Range(-5000f, 5000f), UnityEngine.Random.Range(-5000f, 5000f));
                        yield return new WaitForSeconds(0.5f);
                    }
                    
                }
                else if (phase == 2)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        Vector3 initialPos = transform.position + transform.forward * 3 + transform.up * 3;
                        // Normalized, so every rocket gets the same impulse, rocketLaunchSpeed,
                        // whatever the range.
                        Vector3 direction = (AIComponent.target.position - initialPos).normalized ;
                        Vector3 launchDirection = direction * rocketLaunchSpeed;
                        // LookRotation turns the rocket's forward axis along its flight path, with
                        // the boss's up as roll reference.
                        GameObject newRocket = Instantiate(rocket, initialPos, Quaternion.LookRotation(launchDirection, transform.up)) as GameObject;
                        newRocket.GetComponent<Rigidbody>().AddForce(launchDirection, ForceMode.Impulse);
                        yield return new WaitForSeconds(0.5f);
                    }
                }
                else
                {
                    for (int i = 0; i < 3; i++)
                    {
                        Vector3 initialPos = transform.position + transform.forward * 3 + transform.up * 3;
                        Vector3 direction = (AIComponent.target.position - initialPos).normalized ;
                        Vector3 launchDirection = direction * rocketLaunchSpeed;
                        GameObject newRocket = Instantiate(rocket, initialPos, Quaternion.LookRotation(launchDirection, transform.up)) as GameObject;
                        newRocket.GetComponent<Rigidbody>().AddForce(launchDirection, ForceMode.Impulse);
                        yield return new WaitForSeconds(0.25f);
                        // Three grenades per rocket, all spawned in the same frame with no wait
                        // between them.
                        for (int j = 0; j < 3; j++)
                        {
                            float distance = (AIComponent.target.position - transform.position).magnitude;

                            // Random horizontal offset with each component in [-1, 1]; it sets
                            // both where the grenade appears around the boss and which way it
                            // flies, so these grenades scatter around the boss instead of aiming
                            // at the target.
                            direction = new Vector3(UnityEngine.Random.Range(-1f, 1f), 0, UnityEngine.Random.Range(-1f, 1f));
                            initialPos = transform.position + transform.up * 3 + direction * 3;
                            // Boss-to-target distance still scales the throw: at 10 units with
                            // offset (1, 0, 0), the impulse is (1, 0.3, 0) × 10 × 0.2 = (2, 0.6,
                            // 0).
                            launchDirection = (direction + new Vector3(0, 0.3f, 0)) * distance * grenadeLaunchSpeed;

                            GameObject newGrenade = Instantiate(grenade, initialPos, transform.rotation) as GameObject;
                            newGrenade.GetComponent<Rigidbody>().AddForce(launchDirection, ForceMode.Impulse);
                            newGrenade.GetComponent<Rigidbody>().angularVelocity = new Vector3(UnityEngine.Random.Range(-5000.0f, 5000f), UnityEngine.Random.Range(-5000f, 5000f), UnityEngine.Random.Range(-5000f, 5000f));
                        }
                        
                        // With the two quarter-second waits each round takes 0.5 s, so a phase 3
                        // volley lasts 1.5 s, like phases 1 and 2.
                        yield return new WaitForSeconds(0.25f);

                    }
                }
                
                // Every volley takes 1.5 s, so with the default interval of 2 a new one starts
                // about every 3.5 s while the target stays visible.
                yield return new WaitForSeconds(this.interval);
                
            }
            // Runs on every pass; after a volley it adds one more frame before the next visibility
            // check.
            yield return null;
        }
    }
    
}
