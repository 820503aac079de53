/*
 * Keeps the session's save-backed state and analytics for the active scene. On Start it reads the
 * first-time flags, king status, stored stats and total playtime from SaveSystem, records the
 * scene name and its index, and checks joystick names for an Xbox controller. Each frame it
 * advances the total and per-level playtime clocks and switches the UI between controller and
 * keyboard modes, raising a static event so listeners can refresh. When the app quits, loses focus
 * or pauses, it uploads overall analytics and writes the in-memory stats back through SaveSystem.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

public class DataBaseManager : MonoBehaviour
{

    /// <summary>
    /// Raised by JoystickDetect each time it sets isXboxUI, so subscribed UI can swap its button
    /// prompts.
    /// </summary>
    public delegate void UpdateControllersUI();
    public static event UpdateControllersUI UpdateControllersUIEvent;


    /// <summary>
    /// Read in GetSaveSystemData before the saved first-time flag is cleared, so it keeps the value
    /// from session start.
    /// </summary>
    [EasyEditor.ReadOnly]
    [Header("1rst Time playing bool")]
    public bool firstTimePlaying;

    [Header("Current Level Name for saving")]
    public string currentLevelName;
    /// <summary>
    /// Position of the active scene in levelName; stays at its default 0 when no entry matches.
    /// </summary>
    [EasyEditor.ReadOnly]
    public int currentLevelIndex;

    [Header("Current Level First Time?")]
    public string currentLevelFirstTime;

    [Header("Controllers detect and UI status")]
    public string[] controllerNames;
    /// <summary>
    /// Set only in Start from the joystick names present then, and never cleared afterwards.
    /// </summary>
    public bool isXbox360ControllerConected;
    public bool isXboxUI;

    [Header("Moved Past the 1rs Island")]
    public bool playerPastFirstIsland;
    public int pastFirstIsland_check;

    [Header("Non Level Scenes")]
    public string[] sceneName;

    [Header("LevelNames")]
    public string[] levelName;

    [Header("Random Spawning Values")]
    public bool SavedfirstTimeMission;
    public int kingStatus;

    [Header("Playtime Variables")]
    [EasyEditor.ReadOnly]
    public string playTime;
    public float saveTimeRateInSeconds;
    private float tempTime;
    /// <summary>
    /// Seconds gathered since the last PlaytimeCommunicator call; handed to Steam stats there and
    /// then zeroed.
    /// </summary>
    private float statPlayTime;
    [EasyEditor.ReadOnly]
    public float secondsCount;
    private int minuteCount;
    private int hourCount;

    [Header("Overall Analytics")]
    [EasyEditor.ReadOnly]
    public int totalTimesDied;
    [EasyEditor.ReadOnly]
    public int totalIslandsCompleted;
    [EasyEditor.ReadOnly]
    public int totalItemsCrafted;
    [EasyEditor.ReadOnly]
    public int totalRecipesUnlocked;
    [EasyEditor.ReadOnly]
    public string mostUsedWeapon;
    [EasyEditor.ReadOnly]
    public int currentPlayerLevel;
    [EasyEditor.ReadOnly]
    public int totalGoldCubes;

    [Header("Per Level Analytics (called from portal)")]
    public string levelPlayTime;
    /// <summary>
    /// Raw seconds spent in the current level, loaded from and saved to the stats record and zeroed
    /// by ResetLevelVariables.
    /// </summary>
    public float levelSecondsCount;
    [EasyEditor.ReadOnly]
    public int levelTimesDied;
    [EasyEditor.ReadOnly]
    public string killedBy;
    [EasyEditor.ReadOnly]
    public int timesLeveledUp;
    [EasyEditor.ReadOnly]
    public string checkPointReached;
    [EasyEditor.ReadOnly]
    public int stonesHarvested;
    [EasyEditor.ReadOnly]
    public int treesHarvested;
    [EasyEditor.ReadOnly]
    public int chestsHarvested;
    [EasyEditor.ReadOnly]
    public int levelPickedUp;
    [EasyEditor.ReadOnly]
    public int levelMissionsCompleted;
    [EasyEditor.ReadOnly]
    public int levelEnemiesKilled;
    [EasyEditor.ReadOnly]
    public int levelRecipesUnlocked;
    [EasyEditor.ReadOnly]
    public int levelWeaponsCrafted;
    [EasyEditor.ReadOnly]
    public int levelGoldCubes;


    [HideInInspector]
    public SteamStatsAndAchievements m_StatsAndAchievements;

    /// <summary>
    /// Fetched in Start; CheckMostUsedWeapon fetches it again if it is still missing.
    /// </summary>
    DatabaseComponents dataComps;
    InventoriesItems invItems_ref;


    void Start()
    {
        dataComps = GetComponent<DatabaseComponents>();
        //1rst Time Playing Status
        SavedfirstTimeMission = SaveSystem.IsFirstTime();

        // A stored 0 marks that the level flag has not been set yet, so it is set to 1 here.
        if (SaveSystem.GetCurrentLevelFirstTime() == 0)
        {
            SaveSystem.SetCurrentLevelFirstTime(1);
        }

        // Runs as a coroutine because clearing the first-time flag waits two seconds.
        StartCoroutine(GetSaveSystemData());

        //Save the current level name
        SaveSystem.SetCurrentLevelName(SceneManager.GetActiveScene().name);

        //Analytics Stuff (Get Values from SaveSystem)
        LoadAnalytics();
        // Restores the total playtime clock so the timer continues from the saved total instead of
        // zero.
        LoadPlayTime();

        //Analytics Events
        StartLevelAnalytic();

        AutoSetUpLevelNameAndIndex();

        controllerNames = Input.GetJoystickNames();
        if (controllerNames.Length > 0)
        {
            for (int i = 0; i < controllerNames.Length; i++)
            {
                // Exact string match on the reported joystick names; any match sets the flag for
                // the session.
                if(controllerNames[i] ==  "Controller (XBOX 360 For Windows)" || controllerNames[i] == "Controller (Xbox One For Windows)")
                {
                    isXbox360ControllerConected = true;
                }
            }
        }
      
    }

    void Update()
    {
        PlaytimeTimer();
        JoystickDetect();
    }

    /// <summary>
    /// Reads king status and the first-time flag right away, then clears the saved flag after two
    /// seconds, so both this field and SavedfirstTimeMission keep the value from before it was
    /// cleared.
    /// </summary>
    IEnumerator GetSaveSystemData()
    {
        kingStatus = SaveSystem.GetKingStatus();
        firstTimePlaying = SaveSystem.IsFirstTime();

        yield return new WaitForSeconds(2);

        SaveSystem.SetFirstTime(false); 
    }

    [EasyEditor.Inspector]
    public void LoadDataBaseReferences()
    {
        // This local shadows the field, so the call loads the components without assigning
        // dataComps.
        DatabaseComponents dataComps = GetComponent<DatabaseComponents>();
        dataComps.LoadDataComps();
    }

    [EasyEditor.Inspector]
    public void DeleteSaveData()
    {
        SaveSystem.DeleteSaveData();
        Debug.Log("SaveDataDeleted");
    }


    [EasyEditor.Inspector]
    public void DeletePlayerPrefs()
    {
        // Clears every PlayerPrefs key, then also removes the SaveSystem save data.
        PlayerPrefs.DeleteAll();
        SaveSystem.DeleteSaveData();
        Debug.Log("PlayerPrefs Deleted");
    }

    void AutoSetUpLevelNameAndIndex()
    {
        Scene scene = SceneManager.GetActiveScene();

        // The first matching name wins, so duplicate names resolve to the lowest index.
        for (int i = 0; i < levelName.Length; i++)
        {
            if (scene.name == levelName[i])
            {
                currentLevelIndex = i;
                break;
            }
        }
    }

    void StartLevelAnalytic()
    {
        Scene scene = SceneManager.GetActiveScene();

        // Sends the scene name so level starts can be counted per scene.
        Analytics.CustomEvent("Level started", new Dictionary<string, object>
        {
            {"is",scene.name }

        });
    }

    void PlaytimeTimer()
    {
        // Example: secondsCount 59.99 plus a 0.02 frame gives 60.01, so minuteCount rises by one
        // and seconds reset to 0, dropping the 0.01. The string is built before the rollover, so
        // it can show 60s for one frame, and the hour rollover only runs on a frame where the
        // seconds check did not fire.
        secondsCount += Time.deltaTime;

        playTime = (hourCount) + "h" + ":" + (minuteCount) + "m" + ":" + ((int)(secondsCount)) + "s";

        if (secondsCount >= 60f)
        {
            minuteCount += 1;
            secondsCount = 0;
        }
        else if (minuteCount >= 60)
        {
            hourCount += 1;
            minuteCount = 0;
        }
        statPlayTime += Time.deltaTime;

        levelSecondsCount += Time.deltaTime;
        // Example: levelSecondsCount 3725.4 gives 1h (3725.4/3600), 2m (125.4/60) and 5s (3725 %
        // 60).
        levelPlayTime = ((int)(levelSecondsCount / 3600f)) + "h" + ":" + ((int)(levelSecondsCount % 3600f / 60f)) + "m" + ":" + ((int)levelSecondsCount % 60) + "s";
    }

    /// <summary>
    /// Passes the accumulated time to Steam only when the reference exists; statPlayTime is zeroed
    /// either way, so time is dropped when no reference is set.
    /// </summary>
    public void PlaytimeCommunicator()
    {        
                if (dataComps.steamStatsAndAch_ref)
                {
                    m_StatsAndAchievements = dataComps.steamStatsAndAch_ref;
                    m_StatsAndAchievements.AddPlaytime(statPlayTime);
                }
          
        statPlayTime = 0;
    }

    void LoadPlayTime()
    {
        // Splits the stored total seconds. Example: 3725 gives minutes (3725 % 3600)/60 = 2, hours
        // 3725/3600 = 1 and seconds 3725 % 60 = 5.
        secondsCount = SaveSystem.GetSeconds();
        minuteCount = (int)(secondsCount % 3600) / 60;
        hourCount = (int)secondsCount / 3600;
        secondsCount %= 60;
    }

    /// <summary>
    /// Folds hours, minutes and seconds back into one total, e.g. 1h 2m 5.5s gives 3725.5, the form
    /// LoadPlayTime splits apart, then uploads the formatted playTime string.
    /// </summary>
    void SaveAndUploadTime()
    {
       //uploading the playTime stat into Analytics
        SaveSystem.SetSeconds(hourCount * 3600 + minuteCount * 60 + secondsCount);
        Analytics.CustomEvent("Playtime", new Dictionary<string, object>
        {
            {"is",playTime}


        });
    }

    public void LoadEndGameScene()
    {
        // The last entry of levelName is treated as the end-game scene; the returned operation is
        // not awaited here.
        AsyncOperation async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(levelName[levelName.Length-1]);    
    }

    public  void OverallAnalytics()
    {
        // Saves playtime and refreshes mostUsedWeapon first, so the event carries the current
        // values.
        SaveAndUploadTime();
        CheckMostUsedWeapon();

        // Event info
        Analytics.CustomEvent("Player Overall data", new Dictionary<string, object>
        {
            {"Player total times died ",totalTimesDied },
            {"Islands Completed ", totalIslandsCompleted},
            {"Items crafted ", totalItemsCrafted},
            {"Recipes Unlocked ", totalRecipesUnlocked},
            {"Most used weapon ", mostUsedWeapon}
        });
    }

    /// <summary>
    /// Scans the weapon playtimes of the first weapon save inventory for the highest value. A
    /// strict comparison means ties keep the lower index, and all-zero times leave index 0. The
    /// winning index is then looked up as an item ID in the item database.
    /// </summary>
    void CheckMostUsedWeapon()
    {
        Item mostUsedWeaponItem = null;
        int weaponID = 0;
        float highestPlayTime = 0;

        if (!dataComps)
        {
            dataComps = GetComponent<DatabaseComponents>();
        }
                     
            if (!invItems_ref)
            {
                invItems_ref = dataComps.invItems_ref;
            }

        if (invItems_ref && dataComps)
        {
            for (int i = 0; i < invItems_ref.weaponsSaveInventory[0].weaponPlayTime.Length; i++)
            {
                if (highestPlayTime < invItems_ref.weaponsSaveInventory[0].weaponPlayTime[i])
                {
                    highestPlayTime = invItems_ref.weaponsSaveInventory[0].weaponPlayTime[i];
                    weaponID = i;
                }

            }
        }

        // When either reference is missing, the loop is skipped and weaponID stays 0.
        mostUsedWeaponItem = dataComps.itemDataBaseList_ref.getItemByID(weaponID);
        mostUsedWeapon = mostUsedWeaponItem.itemName;

    }

    /// <summary>
    /// Sends the per-level counters; the playtime goes out as raw seconds, not the formatted
    /// string.
    /// </summary>
    public void LevelCompleteAnalytics()
    {
        SaveAndUploadTime();
        // Event info
        Analytics.CustomEvent("Player Level data", new Dictionary<string, object>
        {
            {"level Playtime ",levelSecondsCount },
            {"Player times died ",levelTimesDied },
            {"Last CheckPoint Reached ", checkPointReached},
            {"Times leveled up ", timesLeveledUp},
            {"Enemies killed ", levelEnemiesKilled},
            {"Missions Completed ", levelMissionsCompleted},
            {"Trees harvested ", treesHarvested},
            {"Stone harvested", stonesHarvested},
            {"Chests harvested", chestsHarvested},



        });

        // The stored level stats are reset, and the in-memory level fields are read back from them.
        ResetLevelVariables();
    }

    public void CraftingAnalyticEvent(Item item)
    {
        // Reports the crafted item by name, one event per call.
        Analytics.CustomEvent("Crafted item is", new Dictionary<string, object>
        {
            {"Item name ",item.itemName }

        });
    }

    public void UploadKilledByAnalytic()
    {
        // Sends whatever killedBy and checkPointReached hold at the moment of the call.
        Analytics.CustomEvent("Player Killed by", new Dictionary<string, object>
        {
            { "enemy: ",killedBy },
            { "last checkpoint: ",checkPointReached }

        });
    }

    /// <summary>
    /// Zeroes only the per-level stats in the stored record; the overall totals are left as saved.
    /// </summary>
    public void ResetLevelVariables()
    {
        StatsData dataToLoad = SaveSystem.LoadStats();

        dataToLoad.LevelSecondsCount = 0;
        dataToLoad.LevelTimesDied = 0;
        dataToLoad.TimesLeveledUp = 0;
        dataToLoad.CheckPointReached = string.Empty;
        dataToLoad.StonesHarvested = 0;
        dataToLoad.TreesHarvested = 0;
        dataToLoad.ChestsCollected = 0;
        dataToLoad.LevelMissionsCompleted = 0;
        dataToLoad.LevelEnemiesKilled = 0;
        dataToLoad.LevelRecipesUnlocked = 0;
        dataToLoad.LevelWeaponsCrafted = 0;
        dataToLoad.LevelGoldCubes = 0;

        SaveSystem.SaveStats(dataToLoad);
        // Read back, so a later SaveAnalytics does not write the old level values again.
        LoadAnalytics();

    }

    /// <summary>
    /// Uploads overall data, then writes the in-memory stats so the next session loads them.
    /// </summary>
    void OnApplicationQuit()
    {
        OverallAnalytics();
        SaveAnalytics();
    }

    void OnApplicationFocus(bool hasFocus)
    {
        //Application.Quit has been called or the game has been alt-tabbed
        if (!hasFocus)
        {
            OverallAnalytics();
            SaveAnalytics();
        }
    }

    /// <summary>
    /// The same upload and save as on quit, run when the app is paused.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            OverallAnalytics();
            SaveAnalytics();
        }

    }

    /// <summary>
    /// Copies the stored totals and per-level values into the inspector fields; the stored
    /// ChestsCollected maps to chestsHarvested.
    /// </summary>
    void LoadAnalytics()
    {
        StatsData dataToLoad = SaveSystem.LoadStats();

        totalTimesDied = dataToLoad.TotalTimesDied;
        totalIslandsCompleted = dataToLoad.TotalIslandsCompleted;
        totalItemsCrafted = dataToLoad.TotalItemsCrafted;
        totalRecipesUnlocked = dataToLoad.TotalRecipesUnlocked;
        mostUsedWeapon = dataToLoad.MostUsedWeapon;
        currentPlayerLevel = dataToLoad.CurrentPlayerLevel;
        totalGoldCubes = dataToLoad.TotalGoldCubes;

        levelSecondsCount = dataToLoad.LevelSecondsCount;
        levelTimesDied = dataToLoad.LevelTimesDied;
        timesLeveledUp = dataToLoad.TimesLeveledUp;
        checkPointReached = dataToLoad.CheckPointReached;
        stonesHarvested = dataToLoad.StonesHarvested ;
        treesHarvested = dataToLoad.TreesHarvested;
        chestsHarvested = dataToLoad.ChestsCollected;
        levelMissionsCompleted = dataToLoad.LevelMissionsCompleted;
        levelEnemiesKilled = dataToLoad.LevelEnemiesKilled;
        levelRecipesUnlocked = dataToLoad.LevelRecipesUnlocked;
        levelWeaponsCrafted = dataToLoad.LevelWeaponsCrafted;
        levelGoldCubes = dataToLoad.LevelGoldCubes;
    }

    /// <summary>
    /// Loads the existing record first, so any field this method does not set keeps its stored
    /// value, then overwrites the fields with the in-memory values.
    /// </summary>
    public void SaveAnalytics()
    {
        StatsData dataToSave = SaveSystem.LoadStats();
 
        dataToSave.TotalTimesDied = totalTimesDied;
        dataToSave.TotalIslandsCompleted = totalIslandsCompleted;
        dataToSave.TotalIslandsCompleted = totalIslandsCompleted;
        dataToSave.TotalItemsCrafted = totalItemsCrafted;
        dataToSave.TotalRecipesUnlocked = totalRecipesUnlocked;
        dataToSave.MostUsedWeapon = mostUsedWeapon;
        dataToSave.CurrentPlayerLevel = currentPlayerLevel;

        dataToSave.TotalGoldCubes = totalGoldCubes;
        dataToSave.LevelSecondsCount = levelSecondsCount;
        dataToSave.LevelTimesDied = levelTimesDied;
        dataToSave.TimesLeveledUp = timesLeveledUp;
        dataToSave.CheckPointReached = checkPointReached;
        dataToSave.StonesHarvested = stonesHarvested;
        dataToSave.TreesHarvested = treesHarvested;
        dataToSave.ChestsCollected = chestsHarvested;
        dataToSave.LevelMissionsCompleted = levelMissionsCompleted;
        dataToSave.LevelEnemiesKilled = levelEnemiesKilled;
        dataToSave.LevelRecipesUnlocked = levelRecipesUnlocked;
        dataToSave.LevelWeaponsCrafted = levelWeaponsCrafted;
        dataToSave.LevelGoldCubes = levelGoldCubes;

        SaveSystem.SaveStats(dataToSave);
    }

    /// <summary>
    /// A stick push past 0.75 in either direction switches to the Xbox UI when a controller was
    /// found at start, and the "Forward" button switches back.
    /// </summary>
    void JoystickDetect()
    {
        if (!isXboxUI && Input.GetAxis("Xbox360stickDetect") > 0.75 || Input.GetAxis("Xbox360stickDetect") < -0.75)
        {
            if (isXbox360ControllerConected)
            {
                isXboxUI = true;
                UpdateControllersUIEvent();

            }
        }


        // With no controller detected, the UI is forced to non-Xbox and the event is raised on
        // every frame.
        if (!isXbox360ControllerConected)
        {
            isXboxUI = false;
            UpdateControllersUIEvent();
        }


        if (isXbox360ControllerConected)
        {
            if (Input.GetButton("Forward"))
            {
                isXboxUI = false;
                UpdateControllersUIEvent();
            }
        }
    }
}
