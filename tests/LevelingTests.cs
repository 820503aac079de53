/*
 * Checks that experience raises the level, carries the remainder over, applies the level's
 * attribute gain and keeps that gain through a reload.
 */
using UnityEngine;
using Xunit;

public class LevelingTests : GameTest
{
    /// <summary>
    /// Builds a level entry with one attribute gain.
    /// </summary>
    static PlayerLeveling.PlayerLevel Level(int xp, Attribute gain, float points) =>
        new PlayerLeveling.PlayerLevel { xpForNextLevel = xp, attributeToIncrease = new[] { gain }, pointsToIncrease = new[] { points } };

    [Fact]
    public void XpRaisesLevelsAppliesTheirGainsAndTheLastLevelKeepsSavingXp()
    {
        LevelScene level = LevelScene.Open();
        level.leveling.playerLevel = new[] { Level(10, Attribute.None, 0), Level(20, Attribute.HealthRegen, 2) };
        EngineHost.Run(2.5f);

        // Adding 15 xp against the 10 needed gives level 1 with 5 xp left and applies a regen rate
        // of 2.
        level.leveling.Xp += 15;
        Assert.Equal(1, level.leveling.Level);
        Assert.Equal(5, SaveSystem.GetPlayerXP());
        Assert.Equal(2f, level.player.healthRegenRate);

        // Adding 22 to the remaining 5 gives 27 against 20, which reaches level 2 with 7 xp still
        // saved.
        level.leveling.Xp += 22;
        Assert.Equal(2, level.leveling.Level);
        Assert.Equal(7, SaveSystem.GetPlayerXP());

        level = LevelScene.Open();
        Assert.Equal(2f, level.player.healthRegenRate);
    }
}
