/*
 * Drives the level scene through the engine host and checks the statistics kept by the data
 * manager. These are the playtime clock read from and written to the save system, the playtime
 * handed to the Steam stats component at each checkpoint, and the per-island counters sent as
 * analytics events when the exit portal is used. Each test opens the level first. It then adds
 * objects in BuildScene or in the Open callback, so they exist before the scene's start-up code
 * runs. Simulated time is advanced with Run, Frames or Step, and the results are read back from
 * the components, the save system and Analytics.events.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// DataBaseManager's statistics: the playtime clock, the Steam playtime stat sent at checkpoints, and
/// the per-island counters and totals carried through the level-exit portal and the analytics events.
/// </summary>
public class StatisticsTests : GameTest
{
    /// <summary>
    /// Makes a bare named object; the tag stays Untagged unless a test passes one, as the Steam
    /// stats objects do with PlatformManagers.
    /// </summary>
    static GameObject Obj(string name, string tag = "Untagged") => new GameObject(name) { tag = tag };

    [Fact]
    public void PlaytimeClockRunsWithTheGameIsSavedOnPauseAndShownRightAfterReload()
    {
        SaveSystem.SetSeconds(3725); // a saved game with 1h 2m 5s played
        LevelScene level = LevelScene.Open();
        // Unity's start-up call, before Start has loaded anything, saves nothing.
        level.dataManager.gameObject.SendMessage("OnApplicationPause", false);
        // The saved seconds are untouched, so the unpause message that arrives before anything is
        // loaded does not overwrite the save.
        Assert.Equal(3725, SaveSystem.GetSeconds());

        EngineHost.Frames(1);
        // The clock string has no zero padding and shows only after one frame, once the saved 3725
        // s have been loaded.
        Assert.Equal("1h:2m:5s", level.dataManager.playTime);
        EngineHost.Run(60);
        // Sixty simulated seconds move only the minutes: 3725 + 60 = 3785 s reads 1h:3m:5s.
        Assert.Equal("1h:3m:5s", level.dataManager.playTime);

        level.dataManager.gameObject.SendMessage("OnApplicationPause", true);
        // Pausing writes the total, and the range of 3784 to 3786 allows for the frame timing
        // around the 60 s run. The level counter is saved separately and holds only this session's
        // 60 s. A Playtime event carries the same display string.
        Assert.InRange(SaveSystem.GetSeconds(), 3784, 3786);
        Assert.InRange(SaveSystem.LoadStats().LevelSecondsCount, 59.9f, 60.1f);
        Assert.Contains(Analytics.events, e => e.name == "Playtime" && (string)e.data["is"] == "1h:3m:5s");

        // Reopening reads the paused total back, so the new clock resumes from 1h:3m:5s and not
        // from the earlier 3725 s.
        LevelScene again = LevelScene.Open();
        EngineHost.Frames(1);
        Assert.Equal("1h:3m:5s", again.dataManager.playTime);
    }

    [Fact]
    public void EveryAnnouncedCheckpointSendsThePlaytimeSinceTheLastOneToSteam()
    {
        // Steam counts as initialized before the scene opens, so reaching a checkpoint takes the
        // path that uploads stats.
        SteamManager.Initialized = true;
        LevelScene level = LevelScene.Open();
        SteamStatsAndAchievements steam = null;
        // The Steam component and the checkpoint are built before start-up, and the data
        // components get an explicit reference to the Steam component.
        EngineHost.BuildScene(() =>
        {
            steam = Obj("PlatformManagers", "PlatformManagers").AddComponent<SteamStatsAndAchievements>();
            level.dataComps.steamStatsAndAch_ref = steam;
            SphereCollider checkpoint = Obj("Checkpoint 1").AddComponent<SphereCollider>();
            checkpoint.isTrigger = true;
            checkpoint.transform.position = new Vector3(0, 1, 20);
            checkpoint.gameObject.AddComponent<CheckPoint>();
        });
        Transform player = level.player.transform;
        float[] sent = new float[2];
        // Each visit waits 10.5 s, steps onto the checkpoint at z = 20, stays 1 s, then moves off
        // so the next visit enters the trigger again.
        for (int visit = 0; visit < 2; visit++)
        {
            EngineHost.Run(10.5f);
            player.position = new Vector3(0, 1, 20);
            EngineHost.Run(1);
            sent[visit] = steam.playTime;
            player.position = new Vector3(0, 1, 0);
        }
        // Each visit uploads once. steam.playTime is a running total: the first value is about
        // 10.5 s, and the second is larger by the 1 s spent on the checkpoint plus the next 10.5
        // s, about 11.5 s.
        Assert.Equal(2, steam.statsUploads);
        Assert.InRange(sent[0], 10.4f, 10.6f);
        Assert.InRange(sent[1] - sent[0], 11.4f, 11.6f);
    }

    [Fact]
    public void StatsAndAchievementsStoredToSteamAtACheckpointOutliveTheDeathsReloadAndWithoutSteamNothingIsStored()
    {
        SteamStatsAndAchievements steam = null;
        LevelScene.Open(l =>
        {
            l.dataComps.steamStatsAndAch_ref = steam = Obj("PlatformManagers", "PlatformManagers").AddComponent<SteamStatsAndAchievements>();
            SphereCollider checkpoint = Obj("Checkpoint 1").AddComponent<SphereCollider>();
            checkpoint.isTrigger = true;
            checkpoint.transform.position = new Vector3(0, 1, 20);
            checkpoint.gameObject.AddComponent<CheckPoint>();
        });
        // The first pass has Steam off at the checkpoint and expects nothing stored. The second
        // has it on and expects both kills, one king, about 6 s of playtime and the first-king
        // achievement, all still there after the death reload.
        foreach (bool steamOn in new[] { false, true })
        {
            SteamManager.Initialized = steamOn;
            LevelScene.Current.player.transform.position = Vector3.up; // off the checkpoint it respawned at
            // Two raiders, the second an island king, beaten; then the checkpoint, then a death reloads the island.
            AI[] raiders = { LevelScene.HarmlessEnemy("Raider", new Vector3(0, 0, 100)), LevelScene.HarmlessEnemy("King", new Vector3(10, 0, 100), npc => npc.GetComponent<CharacterDamage>().isBosstype = true) };
            EngineHost.Step();
            foreach (AI raider in raiders) raider.CharacterDamageComponent.ApplyDamage(500, Vector3.forward, Vector3.zero, null, true, false);
            EngineHost.Run(5.5f);
            LevelScene.Current.player.transform.position = new Vector3(0, 1, 20);
            EngineHost.Run(1);
            // Steam is switched on before the reload in both passes. Any difference in what is
            // read back therefore comes from whether Steam was on when the checkpoint was reached.
            SteamManager.Initialized = true;
            EngineHost.LoadScene(LevelScene.Name);
            EngineHost.Step();
            Assert.Equal(steamOn ? (2, 1) : (0, 0), (steam.enemiesBeaten, steam.islandKingsBeaten));
            // 5.5 to 6.5 s covers the 5.5 s run after the kills plus the step onto the checkpoint.
            Assert.InRange(steam.playTime, steamOn ? 5.5f : 0, steamOn ? 6.5f : 0);
            Assert.Equal(steamOn, steam.unlockedAchievements.Contains(Achievement.ACH_KillFirstIslandKing));
        }
    }

    [Fact]
    public void LevelExitPortalSendsTheIslandCountersAndTheNextIslandStartsThemAtZeroWhileTotalsCarryOn()
    {
        // A second island is registered so the portal has a scene to load, and the data manager's
        // level list names the current island first and island_2 after it.
        LevelScene.AddIsland("island_2");
        LevelScene level = LevelScene.Open();
        DataBaseManager data = level.dataManager;
        data.levelName = new[] { LevelScene.Name, "island_2" };
        GameObject portal = null;
        EngineHost.BuildScene(() =>
        {
            GameObject flare = Obj("Flare");
            flare.AddComponent<LensFlare>();
            portal = Obj("Portal");
            portal.AddComponent<Portal>().flare_animator = flare.AddComponent<Animator>();
            portal.AddComponent<BoxCollider>().size = Vector3.one * 2;
            portal.transform.position = new Vector3(0, 1, 10);
        });
        // Five seconds of play give the level clock a value to send. The counters below are then
        // set directly, as if counted during play, with total and island deaths both at 1 so the
        // carry-over can be told apart afterwards.
        EngineHost.Run(5);
        // What the island counted while it was played.
        data.totalTimesDied = data.levelTimesDied = 1;
        data.levelEnemiesKilled = 3;
        data.treesHarvested = 2;
        data.checkPointReached = "Checkpoint 2";

        level.player.transform.position = portal.transform.position;
        // Standing inside the portal's 2-unit box starts the level change, and RunUntil allows up
        // to 10 s of simulated time for island_2 to become active.
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "island_2", 10f));
        // The analytics keys end with a space and must be matched exactly. Level playtime falls
        // between 5 and 8 s: the 5 s run plus the time the portal takes.
        var sent = Analytics.events.Single(e => e.name == "Player Level data").data;
        Assert.InRange((float)sent["level Playtime "], 5f, 8f);
        Assert.Equal(1, sent["Player times died "]);
        Assert.Equal(3, sent["Enemies killed "]);
        Assert.Equal(2, sent["Trees harvested "]);
        Assert.Equal("Checkpoint 2", sent["Last CheckPoint Reached "]);
        // The overall event counts this as the first island completed.
        Assert.Equal(1, Analytics.events.Single(e => e.name == "Player Overall data").data["Islands Completed "]);

        EngineHost.Frames(1);
        DataBaseManager next = LevelScene.Current.dataManager;
        // The next island brings its own data manager. Totals such as islands completed and deaths
        // carry on, while the island deaths, kills, trees, checkpoint name and level seconds
        // restart at zero or empty.
        Assert.NotSame(data, next);
        Assert.Contains(Analytics.events, e => e.name == "Level started" && (string)e.data["is"] == "island_2");
        Assert.Equal((1, 1), (next.totalIslandsCompleted, next.totalTimesDied));
        Assert.Equal((0, 0, 0, ""), (next.levelTimesDied, next.levelEnemiesKilled, next.treesHarvested, next.checkPointReached));
        Assert.InRange(next.levelSecondsCount, 0f, 0.1f);
    }
}
