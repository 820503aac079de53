using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the game's platform stats and achievements on the "PlatformManagers" object. No Steam
/// client runs, so the counters and unlocked achievements are only recorded here; CheckPointUpload
/// marks the current stats as stored.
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

    public HashSet<Achievement> unlockedAchievements = new HashSet<Achievement>();
    public HashSet<int> completedIslands = new HashSet<int>();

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

    public void IslandKingsBeaten(int count)
    {
        islandKingsBeaten = count;
        statsChanged = true;
    }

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
