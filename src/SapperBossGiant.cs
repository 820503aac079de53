/*
 * Runs a three-phase ranged attack for a boss driven by an AI component on the same object. Start
 * stores the starting hit points and launches two coroutines sharing the phase field: one samples
 * health each second and moves phase from 1 to 2 to 3, the other fires grenade and rocket volleys
 * at the AI's target whenever it exists and is visible. The height and forward fields place only
 * the phase 2 rocket spawn point; the other patterns use fixed offsets. A volley keeps the pattern
 * of the phase read when it begins.
 */
using UnityEngine;
using System.Collections;
using System;


public class SapperBossGiant : MonoBehaviour
{
    /// <summary>
    /// Needs a Rigidbody on each spawned copy, which receives an impulse and random spin.
    /// </summary>
    public GameObject grenade;
    /// <summary>
    /// Needs a Rigidbody; copies spawn rotated toward their flight direction.
    /// </summary>
    public GameObject rocket;
    private AI AIComponent;    

    /// <summary>
    /// Starting hit points, divisor of every health fraction checked below.
    /// </summary>
    private float InitialHP;

    /// <summary>
    /// Only CheckThreshold changes it and it never goes back down.
    /// </summary>
    private int phase;
    [Tooltip("Speed at which grenades are launched")]
    public float grenadeLaunchSpeed = 0.2f;
    [Tooltip("Speed at which rockets are launched")]
    public float rocketLaunchSpeed = 4.0f;
    [Tooltip("Time between sets of explosives")]
    public float interval = 2.0f;
    /// <summary>
    /// Strict comparison: 100 starting hit points with 60 left gives exactly 0.6, which already
    /// starts phase 2.
    /// </summary>
    [Tooltip("If health gets lower than this fraction, the boss starts phase 2"), Range(0, 1)]
    public float phase2Threshold = 0.6f;
    [Tooltip("If health gets lower than this fraction, the boss starts phase 3"), Range(0, 1)]
    public float phase3Threshold = 0.3f;
    /// <summary>
    /// Whole-unit up offset of the phase 2 rocket spawn; left at 0, rockets appear at the boss's
    /// own height.
    /// </summary>
    public int height;
    /// <summary>
    /// Whole-unit forward offset of the phase 2 rocket spawn; forward 2 with height 5 spawns
    /// rockets 2 ahead and 5 above the boss.
    /// </summary>
    public int forward;

    // Use this for initialization
    void Start()
    {
        phase = 1;
        AIComponent = GetComponent<AI>();
        // Read before either coroutine runs, since both health loops divide by it.
        InitialHP = AIComponent.CharacterDamageComponent.hitPoints;
        
        StartCoroutine(CheckThreshold());
        StartCoroutine(ShootExplosives());
    }

    IEnumerator CheckThreshold()
    {

        while (AIComponent.CharacterDamageComponent.hitPoints/InitialHP > phase2Threshold)
        {
            yield return new WaitForSeconds(1);
        }
        // Sapper has phase2Threshold of its health, so start phase 2

        phase = 2;

        // No wait follows setting phase 2, so heavy damage can carry the boss straight to phase 3
        // in the same step.
        while (AIComponent.CharacterDamageComponent.hitPoints/InitialHP > phase3Threshold)
        {
            yield return new WaitForSeconds(1);
        }
        // Sapper has phase3 Threshold hp, so start phase 3

        phase = 3;
    }

    IEnumerator ShootExplosives()
    {
        // Either a whole volley followed by interval seconds of rest, or a single frame wait when
        // the target is missing or hidden.
        while (true)
        {
            if (AIComponent.target && AIComponent.targetVisible)
            {
                if (phase == 1)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        // Grenade spawn point sits 1 unit ahead and 3 above the boss.
                        Vector3 initialPos = transform.position + transform.forward * 1 + transform.up * 3;
                        Vector3 direction = (AIComponent.target.position - initialPos);
                        // The upward part is 0.3 of the distance and the sum is scaled by
                        // grenadeLaunchSpeed: a target 20 units ahead gives (0, 6, 20) × 0.2 = (0,
                        // 1.2, 4).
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
                        Vector3 initialPos = transform.position + transform.forward * forward + transform.up * height;
                        // Normalized so rocket impulse is rocketLaunchSpeed at any range.
                        Vector3 direction = (AIComponent.target.position - initialPos).normalized ;
                        Vector3 launchDirection = direction * rocketLaunchSpeed;
                        GameObject newRocket = Instantiate(rocket, initialPos, Quaternion.LookRotation(launchDirection, transform.up)) as GameObject;
                        newRocket.GetComponent<Rigidbody>().AddForce(launchDirection, ForceMode.Impulse);
                        yield return new WaitForSeconds(0.5f);
                    }
                }
                else
                {
                    for (int i = 0; i < 3; i++)
                    {
                        // Phase 3 rockets ignore height and forward and spawn 3 ahead and 3 up.
                        Vector3 initialPos = transform.position + transform.forward * 3 + transform.up * 3;
                        Vector3 direction = (AIComponent.target.position - initialPos).normalized ;
                        Vector3 launchDirection = direction * rocketLaunchSpeed;
                        GameObject newRocket = Instantiate(rocket, initialPos, Quaternion.LookRotation(launchDirection, transform.up)) as GameObject;
                        newRocket.GetComponent<Rigidbody>().AddForce(launchDirection, ForceMode.Impulse);
                        yield return new WaitForSeconds(0.25f);
                        // All three grenades appear in one frame, with no wait inside this loop.
                        for (int j = 0; j < 3; j++)
                        {
                            float distance = (AIComponent.target.position - transform.position).magnitude;

                            // Random horizontal vector, components in [-1, 1], used as both spawn
                            // offset and throw direction, so these grenades scatter around the
                            // boss rather than at the target.
                            direction = new Vector3(UnityEngine.Random.Range(-1f, 1f), 0, UnityEngine.Random.Range(-1f, 1f));
                            initialPos = transform.position + transform.up * 3 + direction * 3;
                            // Still scaled by the distance to the target: at 10 units with offset
                            // (0, 0, -1), the impulse is (0, 0.3, -1) × 10 × 0.2 = (0, 0.6, -2).
                            launchDirection = (direction + new Vector3(0, 0.3f, 0)) * distance * grenadeLaunchSpeed;

                            GameObject newGrenade = Instantiate(grenade, initialPos, transform.rotation) as GameObject;
                            newGrenade.GetComponent<Rigidbody>().AddForce(launchDirection, ForceMode.Impulse);
                            newGrenade.GetComponent<Rigidbody>().angularVelocity = new Vector3(UnityEngine.Random.Range(-5000.0f, 5000f), UnityEngine.Random.Range(-5000f, 5000f), UnityEngine.Random.Range(-5000f, 5000f));
                        }
                        
                        // Two quarter-second waits per round make a phase 3 volley last 1.5 s.
                        yield return new WaitForSeconds(0.25f);

                    }
                }
                
                // With the default interval of 2, volleys start about every 3.5 s while the target
                // stays visible.
                yield return new WaitForSeconds(this.interval);
                
            }
            // Reached on every pass, adding a frame after a volley before the target is checked
            // again.
            yield return null;
        }
    }
    
}
