/*
 * Gameplay code reports events through the add and set methods, which change a stat field and
 * raise statsChanged. CheckPointUpload sends the whole set only while that flag is up, so repeated
 * calls between changes do nothing. The flag is cleared before the Steam calls, and statsUploads
 * counts uploads whether or not Steam is initialized. Achievements are matched to Steam by their
 * enum member names, both when read in Awake and when set on upload.
 */
using UnityEngine;
using System.Collections.Generic;
using Steamworks;

/// <summary>
/// Keeps the game's platform stats and achievements on the "PlatformManagers" object. With Steam
/// initialized, CheckPointUpload stores the stats and unlocked achievements to Steam and Awake reads
/// them back, so they carry across scene loads; without Steam they are only recorded here.
/// </summary>
public class SteamStatsAndAchievements : MonoBehaviour
{
    [Header("Stats")]
    public int enemiesBeaten;
    public int enemiesKilledOnFire;
    public int islandKingsBeaten;
    public int chestsOpened;
    public int lootCratesDestroyed;
    public int goldCubes;
    public float playTime;

    [Header("Upload")]
    [Tooltip("True while some stat changed since the last upload")]
    public bool statsChanged;
    public int statsUploads;

    /// <summary>
    /// A set, so unlocking the same achievement twice keeps one entry; each upload sets every entry
    /// again.
    /// </summary>
    public HashSet<Achievement> unlockedAchievements = new HashSet<Achievement>();
    public HashSet<int> completedIslands = new HashSet<int>();

    void Awake()
    {
        // Without Steam the stat fields keep their inspector values and the achievement set starts
        // empty.
        if (SteamManager.Initialized)
        {
            SteamUserStats.GetStat("enemiesBeaten", out enemiesBeaten);
            SteamUserStats.GetStat("enemiesKilledOnFire", out enemiesKilledOnFire);
            SteamUserStats.GetStat("islandKingsBeaten", out islandKingsBeaten);
            SteamUserStats.GetStat("chestsOpened", out chestsOpened);
            SteamUserStats.GetStat("lootCratesDestroyed", out lootCratesDestroyed);
            SteamUserStats.GetStat("goldCubes", out goldCubes);
            SteamUserStats.GetStat("playTime", out playTime);
            // Every Achievement member is queried, and only those Steam reports as achieved are
            // added.
            foreach (Achievement achievement in System.Enum.GetValues(typeof(Achievement)))
            {
                bool achieved;
                SteamUserStats.GetAchievement(achievement.ToString(), out achieved);
                if (achieved)
                {
                    unlockedAchievements.Add(achievement);
                }
            }
        }
    }

    public void AddEnemyBeaten()
    {
        enemiesBeaten++;
        statsChanged = true;
    }

    public void AddEnemyKilledOnFire()
    {
        enemiesKilledOnFire++;
        statsChanged = true;
    }

    /// <summary>
    /// Sets the total rather than adding one, so the caller passes the full count.
    /// </summary>
    public void IslandKingsBeaten(int count)
    {
        islandKingsBeaten = count;
        statsChanged = true;
    }

    /// <summary>
    /// Does not raise statsChanged, so the unlock reaches Steam with the first upload that follows
    /// a stat change.
    /// </summary>
    public void UnlockAchievement(Achievement achievement)
    {
        unlockedAchievements.Add(achievement);
    }

    public void AddPlaytime(float seconds)
    {
        playTime += seconds;
        statsChanged = true;
    }

    public void CheckPointUpload()
    {
        if (statsChanged)
        {
            statsUploads++;
            statsChanged = false;
            if (SteamManager.Initialized)
            {
                SteamUserStats.SetStat("enemiesBeaten", enemiesBeaten);
                SteamUserStats.SetStat("enemiesKilledOnFire", enemiesKilledOnFire);
                SteamUserStats.SetStat("islandKingsBeaten", islandKingsBeaten);
                SteamUserStats.SetStat("chestsOpened", chestsOpened);
                SteamUserStats.SetStat("lootCratesDestroyed", lootCratesDestroyed);
                SteamUserStats.SetStat("goldCubes", goldCubes);
                SteamUserStats.SetStat("playTime", playTime);
                foreach (Achievement achievement in unlockedAchievements)
                {
                    SteamUserStats.SetAchievement(achievement.ToString());
                }
                // SetStat and SetAchievement only change the values held by the local Steam
                // client; StoreStats sends them.
                SteamUserStats.StoreStats();
            }
        }
    }

    public void ChestOpened()
    {
        chestsOpened++;
        statsChanged = true;
    }

    public void LootCrateDestroyed()
    {
        lootCratesDestroyed++;
        statsChanged = true;
    }

    /// <summary>
    /// Adding an index already in the set changes nothing but still raises statsChanged.
    /// </summary>
    public void IslandCompleted(int levelIndex)
    {
        completedIslands.Add(levelIndex);
        statsChanged = true;
    }

    public void SetGoldCubes(int total)
    {
        goldCubes = total;
        statsChanged = true;
    }
}
