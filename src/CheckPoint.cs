/*
 * Records a checkpoint when the Player stays in this trigger. It writes the position, scene name
 * and a status flag into the loaded save data, then stores the object's name in the database's
 * checkPointReached. Outside cooldown, and for any checkpoint other than "Level Start Checkpoint",
 * it also notifies the player, saves weapon stats and analytics, and uploads stats.
 * isCurrentTrigger limits saving to once per entry, and OnTriggerExit resets it. Cooldown starts
 * true and is cleared after 5 seconds from Start and after 10 seconds from each notification.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CheckPoint : MonoBehaviour
{
    [SerializeField] private Color triggerColour;

    /// <summary>
    /// Set on the Player's first stay frame and cleared when the Player exits, so each visit saves
    /// once.
    /// </summary>
    public bool isCurrentTrigger;

    /// <summary>
    /// While true, only the save data and checkPointReached are updated; the notification and the
    /// extra saves are skipped.
    /// </summary>
    private bool cooldown = true;

    private WaitForSeconds halfSecWait;

    private SphereCollider sphereCol;
    private BoxCollider boxCol;
    private DatabaseComponents dataComps;
    private SteamStatsAndAchievements steamStatsAndAch_ref;

    private void Start()
    {
        cooldown = true;
        StartCoroutine(SetCooldown(5.0f)); // Start any checkpoint to prevent sometimes being cutoff mid dialogue

        halfSecWait = new WaitForSeconds(0.5f);

        dataComps = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>();
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = triggerColour;

        // Editor-only gizmo that draws every collider present, centred on the transform position
        // using the radius or size field.
        if (gameObject.GetComponent<SphereCollider>())
        {
            sphereCol = gameObject.GetComponent<SphereCollider>();
            Gizmos.DrawSphere(transform.position, sphereCol.radius);
        }

        if (gameObject.GetComponent<BoxCollider>())
        {
            boxCol = gameObject.GetComponent<BoxCollider>();
            Gizmos.DrawCube(transform.position, boxCol.size);
        }
    }


    private void OnTriggerStay(Collider other)
    {
        if (!isCurrentTrigger && other.gameObject.tag == "Player")
        {
            isCurrentTrigger = true;

            // Loads the existing status first, so only the checkpoint fields change and the rest
            // of the save is kept.
            StatusData save = SaveSystem.LoadStatus();
            save.checkpointX = transform.position.x;
            save.checkpointY = transform.position.y;
            save.checkpointZ = transform.position.z;
            save.CurrentLevelName = SceneManager.GetActiveScene().name;
            save.CheckpointStatus = 1;

            PlayerPrefs.SetInt ("CheckPointStatus", 1);

            SaveSystem.SaveStatusNow(save);

            DataBaseManager dataBase;

            // Without a Database-tagged object, only the save data is written.
            if (GameObject.FindGameObjectWithTag("Database"))
            {
                dataBase = GameObject.FindGameObjectWithTag("Database").GetComponent<DataBaseManager>();
                // This is updated even during cooldown.
                dataBase.checkPointReached = gameObject.name;

                if (gameObject.name != "Level Start Checkpoint" && !cooldown)
                {
                    cooldown = true;
                    // A 10-second cooldown stops a repeat notification if the player leaves and
                    // re-enters quickly.
                    StartCoroutine(SetCooldown(10.0f));

                    GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>().notificationSystem_ref.Notification("Checkpoint reached");

                    SaveAnalyticsAndInventory();
                    StatsAndAchievements();
                }
            }                
        }
    }


    private void StatsAndAchievements()
    {
        // Playtime is reported immediately, while the stats upload waits half a second in
        // UpdateStats.
        dataComps.GetComponent<DataBaseManager>().PlaytimeCommunicator();
        StartCoroutine(UpdateStats());
    }

    private IEnumerator UpdateStats()
    {
        yield return halfSecWait;

        dataComps.steamStatsAndAch_ref.CheckPointUpload();
    }

    private IEnumerator SetCooldown (float timer)
    {
        yield return new WaitForSeconds(timer);
        cooldown = false;
    }

    private void OnTriggerExit(Collider other)
    {
        if (isCurrentTrigger && other.gameObject.tag == "Player")
        {
            isCurrentTrigger = false;
        }
    }

    private void SaveAnalyticsAndInventory()
    {
        // Looks up the Database again if the reference from Start is missing.
        if (!dataComps)
            dataComps = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>();

        if (dataComps)
        {
            dataComps.invItems_ref.SaveAllWeaponsStats();

            if (dataComps.GetComponent<DataBaseManager>())
            {
                dataComps.GetComponent<DataBaseManager>().SaveAnalytics();
            }
        }
    }
}
