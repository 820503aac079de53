/*
 * Hides its hazard objects on Awake. During boss stages 1 to 3 it counts how long the player stays
 * inside its trigger, and after timerForPlayer seconds it turns all hazards on. HazardsTimer then
 * repeats while the player remains and turns the hazards off once the player has left.
 */
using UnityEngine;
using System.Collections;

public class HazardsFinalBossActivator : MonoBehaviour
{
    [SerializeField]
    [Header("Hazards to activate after timer")]
    private float timerForPlayer;
    float playerInsideCacheTime;
    bool playerInside;
    float hazardsDuration;
    WaitForSeconds waitForHazardDuration;
    bool timerStarted;

    [SerializeField]
    [Header("Hazards to activate after timer")]
    private GameObject[] hazards;

    [SerializeField]
    private FinalBossManager finalBossManager;

    void Awake()
    {
        for (int i = 0; i < hazards.Length; i++)
        {
            if (hazards[i] && hazards[i].activeSelf)
            {
                hazards[i].SetActive(false);
            }
        }
    }

    void Start()
    {
        waitForHazardDuration = new WaitForSeconds(hazardsDuration);

        if (!finalBossManager)
        {
            // Falls back to the scene object named "Final Boss Manager".
            finalBossManager = GameObject.Find("Final Boss Manager").GetComponent<FinalBossManager>();
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            // Cleared in any state, so a running HazardsTimer turns the hazards off.
            playerInside = false;
            if (finalBossManager.finalBossState == FinalBossState.Stage1 ||
            finalBossManager.finalBossState == FinalBossState.Stage2 ||
            finalBossManager.finalBossState == FinalBossState.Stage3)
            {
                // Leaving during a stage resets the count, so the player needs a fresh
                // timerForPlayer seconds inside.
                playerInsideCacheTime = 0;
                timerStarted = false;
            }

        }
    }

    void OnTriggerStay(Collider other)
    {
        if (other.tag == "Player")
        {
            if (finalBossManager.finalBossState == FinalBossState.Stage1 ||
            finalBossManager.finalBossState == FinalBossState.Stage2 ||
            finalBossManager.finalBossState == FinalBossState.Stage3)
            {
                playerInside = true;
                playerInsideCacheTime += Time.deltaTime;
                // timerStarted allows only one HazardsTimer chain at a time; for example,
                // timerForPlayer 3 turns the hazards on after 3 s inside.
                if (playerInsideCacheTime >= timerForPlayer && timerStarted == false)
                {
                    timerStarted = true;
                    StartCoroutine(HazardsTimer());
                }
            }
        }
    }

    IEnumerator HazardsTimer()
    {
        for(int i = 0; i < hazards.Length; i++)
        {
            if (hazards[i])
            {
                hazards[i].SetActive(true);
            }
        }
        
        yield return waitForHazardDuration;

        // While the player is still inside, the hazards stay on and the timer repeats. Otherwise
        // they are turned off and timerStarted is cleared, so a later stay can start the timer
        // again.
        if(playerInside)
        {
            StartCoroutine(HazardsTimer());
        }
        else
        {
            for (int i = 0; i < hazards.Length; i++)
            {
                if (hazards[i])
                {
                    hazards[i].SetActive(false);
                }
            }
            timerStarted = false;
        }
    }
}
