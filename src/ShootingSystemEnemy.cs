using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Fires at whatever the tracker targets. Beams keep their projectiles alive while the target stays
/// in view; other weapons fire on a timer.
/// </summary>
public class ShootingSystemEnemy : MonoBehaviour
{
    public float fireRate;						// how many times per second the shooter can shoot
    public int damage;								// how much damage each bullet does
    public int ammoCapacity;					// total number of projectiles
    public float fieldOfView;					// the weapon will only fire if the target is within this angle
    public bool beam;							// if true, the weapon is a beam (fires constantly)

    public GameObject projectile;
    public GameObject target;					// the object being targeted by the shooter
            // the sourec(s) of the projectile(s)

    public List<GameObject> projectileSpawns;
    // timer for tracking when the gun can fire (used for non-beam weapons)
    private float m_fireTimer;

    // an instance of the projectile that is firing
    private List<GameObject> m_lastProjectiles = new List<GameObject>();

    // tracking system will keep the weapon pointed toward the target
    public TrackingSystemEnemy tracker;

    // sounds to play when a weapon is fired
    public float shootAnimSpeed;
    public AudioClip firesnd;
    public float fireSndRandPitch = 0.86f;

    void Start()
    {

    }

    void Update()
    {
        // use the tracking system to assign a new target
       
            target = tracker.m_target;

        if (target != null)
        {
            // and if the weapon is a beam, the beam should operate if within the target...
            if (beam == true && m_lastProjectiles.Count <= 0)
            {
                // Angle in degrees between the current facing and the direction to the target; a
                // target straight ahead gives 0.
                float targetAngle = Quaternion.Angle(transform.rotation, Quaternion.LookRotation(target.transform.position - transform.position));

                if (targetAngle < fieldOfView && ammoCapacity > 0)
                {
                    SpawnProjectiles();
                }
            }

            // but if the beam is not within the field of view, "cut" the beam(s)
            else if (beam == true && m_lastProjectiles.Count > 0)
            {
                float targetAngle = Quaternion.Angle(transform.rotation, Quaternion.LookRotation(target.transform.position - transform.position));

                // Beams are cut only when the target leaves the field of view. Entries are
                // destroyed and removed from the front until the list is empty.
                if (targetAngle > fieldOfView)
                {
                    while (m_lastProjectiles.Count > 0)
                    {
                        Destroy(m_lastProjectiles[0]);
                        m_lastProjectiles.RemoveAt(0);
                    }
                }
            }

            // otherwise, fire normally (increment the fire timer toward the fireRate until a shot is fireable)
            else
            {
                m_fireTimer += Time.deltaTime;

                // fireRate acts as the number of seconds between shots here: with fireRate 0.5, a
                // shot is possible every half second.
                if (m_fireTimer >= fireRate)
                {
                    float targetAngle = Quaternion.Angle(transform.rotation, Quaternion.LookRotation(target.transform.position - transform.position));
                    if (targetAngle < fieldOfView && ammoCapacity > 0)
                    {

                        SpawnProjectiles();
                        // The timer resets only after a shot, so a target that was out of view is
                        // fired at as soon as it comes into view.
                        m_fireTimer = 0.0f;
                    }
                }
            }
        }

        // if ammo runs out, destroy the gun
        if (ammoCapacity == 0)
        {
            Destroy(gameObject);
        }
    }

    void SpawnProjectiles()
    {
        // do not spawn a projectile if no projectile was assigned
        if (!projectile)
        {
            return;
        }

        // default behavior: spawn a projectile at every projectile spawn,
        // then apply projectile behavior inherited by BaseProjectile to the projectile
        target.GetComponent<FPSPlayer>().ApplyDamage(damage, null, false);
        // Only the newest volley is kept, so beam cutting destroys just these projectiles.
        m_lastProjectiles.Clear();
        for (int spawnNumber = 0; spawnNumber < projectileSpawns.Count; spawnNumber++)
        {
            // Null spawn entries, and spawns left once the ammo runs out, are skipped and use no ammo.
            if (projectileSpawns[spawnNumber] && ammoCapacity > 0)
            {
                GameObject bullet = Instantiate(projectile, projectileSpawns[spawnNumber].transform.position, projectileSpawns[spawnNumber].transform.rotation) as GameObject;
                bullet.GetComponent<BaseProjectile>().FireProjectile(projectileSpawns[spawnNumber], target, damage);
                // Each spawn point uses one ammo, so a volley costs as many rounds as there are
                // non-null spawns, or the rounds left if fewer.
                ammoCapacity--;
                // play fire sound
                this.gameObject.GetComponent<AudioSource>().clip= firesnd;
                // Pitch is random between fireSndRandPitch and 1; with the default, 0.86 to 1.
                this.gameObject.GetComponent<AudioSource>().pitch = Random.Range(fireSndRandPitch, 1.0f);
                // Dividing by the source volume keeps the effective loudness at 0.9; a source
                // volume of 0.5 gives a scale of 1.8.
                this.gameObject.GetComponent<AudioSource>().PlayOneShot(this.gameObject.GetComponent<AudioSource>().clip, 0.9f / this.gameObject.GetComponent<AudioSource>().volume);

                // keep track of the last projectile shot
                m_lastProjectiles.Add(bullet);
            }
        }
    }
}
