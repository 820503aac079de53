/*
 * Runs a timed bonfire that heals the player inside its trigger area and then burns out. Awake
 * finds the player through the object tagged "Database" and stores the starting burn time.
 * OnEnable resets the burn time, the flags and the timer image, so a copy that is enabled again
 * starts fresh. Update counts down, drains the image and plays a warning clip once near the end.
 * When time runs out, Update calls DestroyBonfire a single time. OnTriggerStay starts one heal
 * coroutine at a time, gated by canHeal.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bonfire : MonoBehaviour
{
    [SerializeField] float healing;
    [SerializeField] float healRate;
    [SerializeField] float duration;
    float startingDuration;

    [SerializeField] [Space(15)] UnityEngine.UI.Image timerImage;

    [SerializeField] GameObject logs;
    [SerializeField] GameObject flameParticles;
    [SerializeField] GameObject fireEndParticles;
    [SerializeField] GameObject charcoalPrefab;
    [SerializeField] GameObject fireLight;

    [SerializeField] AudioClip alarmAboutToFinish_sfx;
    [Range(10, 40)]
    [SerializeField] float secondsToSoundAlarm_sfx;
    [SerializeField] AudioSource audioS;

    bool soundOnce;

    SphereCollider col;
    bool deactivated;

    DatabaseComponents dataComps;
    FPSPlayer player;

    [SerializeField] Color areaColor = Color.red;

    void Awake()
    {
        dataComps = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>();
        player = dataComps.player_ref;
        startingDuration = duration;

        // If no AudioSource is assigned, the code reuses the one on this object or adds one that
        // does not play on start, so the alarm always has a source.
        if (!audioS)
        {
            if (GetComponent<AudioSource>())
                audioS = GetComponent<AudioSource>();
            else
            {
                audioS = gameObject.AddComponent<AudioSource>();
                audioS.playOnAwake = false;
            }
        }
    }

    void OnEnable()
    {
        // A copy taken again from the pool starts lit, with its full burn time.
        duration = startingDuration;
        deactivated = false;
        soundOnce = false;
        canHeal = true;
        timerImage.fillAmount = 1f;
    }

    bool canHeal = true;

    void Update()
    {
        if (duration > 0f)
        {
            duration -= Time.deltaTime;
            
            // The image drains over startingDuration seconds: with 60 seconds of burn time, the
            // fill drops by 1/60 each second and reaches zero as duration does.
            timerImage.fillAmount -= (1.0f / startingDuration) * Time.deltaTime;

            // The warning plays once, when the remaining time falls to the threshold; with a
            // 20-second threshold, it plays as duration crosses 20.
            if (!soundOnce && secondsToSoundAlarm_sfx >= duration)
            {
                soundOnce = true;
                audioS.PlayOneShot(alarmAboutToFinish_sfx);
            }
        }
        else
        {
            // deactivated stops the burn-out work from repeating on every frame after duration
            // reaches zero, and it also blocks further healing.
            if (!deactivated)
            {
                deactivated = true;
                DestroyBonfire();
            }
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (other.tag == "Player" && canHeal && player && !deactivated)
        {
            // canHeal stays false until the coroutine has waited healRate seconds, so a player
            // standing in the area is healed once per healRate seconds.
            canHeal = false;
            if (gameObject.activeSelf)
                StartCoroutine(HealPlayerCo());
        }
    }

    IEnumerator HealPlayerCo()
    {
        player.HealPlayer(healing, false);

        yield return new WaitForSeconds(healRate);
        
        canHeal = true;
    }

    void DestroyBonfire()
    {
        if (charcoalPrefab)
            Instantiate(charcoalPrefab, new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z), Quaternion.identity);

        if (fireEndParticles)
            Instantiate(fireEndParticles, transform.position, Quaternion.identity);

        // Turning looping off lets the flames die out, so they do not cut off abruptly.
        if (flameParticles.GetComponent<ParticleSystem>())
            flameParticles.GetComponent<ParticleSystem>().loop = false;

        if (flameParticles.GetComponent<AudioSource>())
            flameParticles.GetComponent<AudioSource>().Pause();

        for (int i = 0; i < flameParticles.transform.childCount; i++)
        {
            if (flameParticles.transform.GetChild(i) && flameParticles.transform.GetChild(i).GetComponent<ParticleSystem>())
                flameParticles.transform.GetChild(i).GetComponent<ParticleSystem>().loop = false;
        }

        if (fireLight)
            Destroy(fireLight);

        if (logs)
            Destroy(logs);

    }

    void OnDrawGizmos()
    {
        // The collider is read on every draw, so the editor sphere matches its current radius.
        col = GetComponent<SphereCollider>();

        Gizmos.color = areaColor;
        Gizmos.DrawSphere(transform.position, (col.radius));
    }

}
