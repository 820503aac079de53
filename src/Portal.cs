using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;

/// <summary>
/// Ends the island on player contact: saves stats, records progress and loads the next entry in
/// levelName.
/// </summary>
public class Portal : MonoBehaviour
{
    [SerializeField]
    private DataBaseManager data_ref;

    [SerializeField]
    private DatabaseComponents dataComps;

    [SerializeField]
    private bool startCoOnce;

    [SerializeField]
    private bool isFirstPortal;

    [SerializeField]
    public Animator flare_animator;

    [Space(5)]
    [Header("Loading Bar Obj and Slider")]
    public GameObject loadingPanel;
    public Slider progressSlider;

    private DataBaseManager dataManager;

    // Use this for initialization
    void Start()
    {
        dataComps = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>();
        data_ref = dataComps.gameObject.GetComponent<DataBaseManager>();

        flare_animator.enabled = false;
        flare_animator.gameObject.GetComponent<LensFlare>().enabled = false;

        loadingPanel = dataComps.UIContainer_ref.loadingPanel;
        progressSlider = dataComps.UIContainer_ref.loadingSlider;
    }


    // Update is called once per frame
    void Update()
    {
        // Keeps the main camera aimed at the portal from first contact until the scene changes.
        if (startCoOnce)
        {
            Camera.main.transform.LookAt(transform.position);
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        // startCoOnce keeps repeated collisions from starting the coroutine again.
        if (collision.gameObject.tag == "Player" && !startCoOnce)
        {
            StartCoroutine(PortalCo());

            // Player shouldn't move after they've collided into the portal
            dataComps.playerRigid_ref.RigidbodyComponent.constraints = RigidbodyConstraints.FreezeAll;

            dataComps.player_ref.invulnerable = true;
            startCoOnce = true;
        }
    }

    IEnumerator PortalCo()// portal activation screen
    {
        // Saving Player Stats after island is complete
        dataComps.invItems_ref.SaveAllWeaponsStats();

        // Start LensFlare
        flare_animator.gameObject.GetComponent<LensFlare>().enabled = true;
        flare_animator.enabled = true;

        yield return new WaitForSeconds(2);
        StartCoroutine(TransportToNextIslandCo());
    }

    IEnumerator TransportToNextIslandCo()
    {
        if (loadingPanel)
        {
            loadingPanel.SetActive(true);
        }

        if (SteamManager.Initialized)
        {
            dataComps.steamStatsAndAch_ref.IslandCompleted(data_ref.currentLevelIndex);
        }

        // The current level must not be the last in levelName, or indexing at currentLevelIndex +
        // 1 throws.
        print(" Next level name is " + data_ref.levelName[data_ref.currentLevelIndex + 1]);

        PortalAnalyticsTrigger();

        SaveSystem.SetCurrentLevelName(data_ref.levelName[data_ref.currentLevelIndex + 1]);

        // Checkpoint and king status are reset to 0 so the next island starts fresh.
        ResetSaveSystem();

        yield return new WaitForSeconds(0.5f);

        float progress = 0f;

        AsyncOperation scene = SceneManager.LoadSceneAsync(data_ref.levelName[data_ref.currentLevelIndex + 1]);

        // Activates scene only when LoadingPanel is up and loaded
        if (progressSlider)
        {
            // Without a slider activation is never held back, so the scene switches as soon as it
            // has loaded.
            scene.allowSceneActivation = false;
        }

        while (!scene.isDone)
        {
            if (progressSlider)
            {
                // Unity reports at most 0.9 while activation is held, so dividing by 0.9 maps the
                // loading phase to 0..1; the added 0.005 keeps the bar moving smoothly.
                progress = Mathf.Lerp(0, scene.progress / 0.9f, progress + 0.005f);
                progressSlider.value = progress;

                if (progress >= 0.99f)
                {
                    scene.allowSceneActivation = true;
                }
            }

            Debug.Log("scene progress: " + scene.progress);
            yield return null;
        }
    }

    void ResetSaveSystem()
    {
        SaveSystem.SetCheckpointStatus(0);
        SaveSystem.SetKingStatus(0);
    }

    void PortalAnalyticsTrigger()
    {
        // This function is triggered when player enters portal
        // All analytics are saved and then also reset to 0
        if (!dataManager)
        {
            dataManager = dataComps.GetComponent<DataBaseManager>();
        }

        if (dataManager)
        {
            dataManager.totalIslandsCompleted++;
            dataManager.OverallAnalytics(); // Please note that overall analytics are NOT nulled with ResetLevelVariables
            dataManager.SaveAnalytics();// Saved before the stored level values are nulled, so ALL totals are kept
            dataManager.LevelCompleteAnalytics(); // Please note that level analytics ARE nulled with ResetLevelVariables
            dataManager.ResetLevelVariables();
        }
    }
}
