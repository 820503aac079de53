/*
 * Plays one full death on the island. It checks that DatabaseComponents points at the scene's own
 * objects, that an enemy placed 18 units away approaches and shoots, and that the hearts follow
 * the hit points. The death must be recorded in DataBaseManager and as an analytics event, and the
 * reloaded island must start at full health with the death counts read back. HeartSprites turns
 * each heart Image into its index in hudSprites, so the HUD state can be compared as numbers.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

public class LevelCoreTests : GameTest
{
    /// <summary>
    /// An icon whose sprite is not in hudSprites gives -1.
    /// </summary>
    static int[] HeartSprites(LevelScene level) => level.hearts.Select(h => Array.IndexOf(level.hudSprites, h.sprite)).ToArray();

    [Fact]
    public void AnEnemyShootsThePlayerDeadThroughTheHudAndTheDeathIsRecordedBeforeTheIslandReloads()
    {
        LevelScene level = LevelScene.Open();
        DatabaseComponents data = level.dataComps;
        Assert.Same(level.player, data.player_ref);
        Assert.Same(level.player.GetComponent<FPSRigidBodyWalker>(), data.playerRigid_ref);
        Assert.Same(level.player.GetComponent<PlayerInventory>(), data.playerInventory_ref);
        Assert.Same(level.weapons, data.playerWeapons_ref);
        Assert.Same(level.leveling, data.playerLev_ref);
        Assert.Same(level.hud, data.hpAndHungerUI_ref);
        Assert.Same(level.store, data.store);
        Assert.Same(level.inventory, data.inv_ref);
        EngineHost.Frames(10);
        // After ten frames the first four icons show sprite 0, a full heart, and the fifth shows
        // sprite 17.
        Assert.Equal(new[] { 0, 0, 0, 0, 17 }, HeartSprites(level));

        // A raider out of shooting range hears the player, walks up and opens fire.
        AI raider = LevelScene.AddEnemy("Raider", new Vector3(0, 0, 18));
        // RunUntil gives false if the 10 s limit passes without a hit.
        Assert.True(EngineHost.RunUntil(() => level.player.hitPoints < 100, 10));
        // The raider fired from between 10 units and its shootRange, so it had walked in from its
        // start 18 units away.
        Assert.InRange(Vector3.Distance(raider.transform.position, level.player.transform.position), 10, raider.shootRange);
        // One shot costs 10 of the 100 hit points and moves the fourth heart to sprite 1.
        Assert.Equal(90, level.player.hitPoints);
        Assert.Equal(new[] { 0, 0, 0, 1, 17 }, HeartSprites(level));

        Assert.True(EngineHost.RunUntil(() => level.player.hitPoints <= 0, 30));
        // At death, all four hearts show sprite 4, an empty heart.
        Assert.Equal(new[] { 4, 4, 4, 4, 17 }, HeartSprites(level));
        Assert.Equal(1, level.dataManager.totalTimesDied);
        Assert.Equal("Raider", level.dataManager.killedBy);
        Assert.Contains(Analytics.events, e => e.name == "Player Killed by" && (string)e.data["enemy: "] == "Raider");

        // The island reloads with the player whole, and the saved death count is read back.
        Assert.True(EngineHost.RunUntil(() => LevelScene.Current != level, 5));
        LevelScene again = LevelScene.Current;
        EngineHost.Frames(10);
        Assert.Equal(100, again.player.hitPoints);
        Assert.Equal(new[] { 0, 0, 0, 0, 17 }, HeartSprites(again));
        Assert.Equal(1, again.dataManager.totalTimesDied);
        Assert.Equal(1, again.dataManager.levelTimesDied);
    }
}
