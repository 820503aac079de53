using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Missions of the island: a trigger entered shows its mission, completing it marks and saves it
/// for the reload, and the craft, exploration and specific-kill missions complete. The mission
/// under test is always the last one, number 2, so the manager's number-to-index shift shows.
/// </summary>
public class MissionTests : GameTest
{
    LevelScene level;
    MissionsManager missions;
    MissionTrigger[] triggers;

    static GameObject Obj(string name, Transform parent = null, Vector3 position = default)
    {
        GameObject g = new GameObject(name);
        if (parent) g.transform.SetParent(parent, false);
        g.transform.position = position;
        return g;
    }

    /// <summary>
    /// Opens the island with a MissionsManager holding mission 1 (collect 99 iron, never done) and
    /// second, and their triggers "1" and "2" (sphere colliders, the Inspector slot left empty) on
    /// the x axis, 10 m and 20 m from the player; setup fills trigger 2 and adds further objects.
    /// </summary>
    void Open(MissionsManager.Mission second, Action<MissionTrigger> setup = null)
    {
        level = LevelScene.Open();
        EngineHost.BuildScene(() =>
        {
            missions = level.AddMissions();
            missions.autoTurnoffCanvas = 5;
            missions.mission = new[] { new MissionsManager.Mission { mTitle = "Mine iron", mType = MissionsManager.missionType.Collect }, second };
            Transform parent = Obj("Triggers", missions.transform).transform;
            triggers = new MissionTrigger[2];
            for (int i = 0; i < 2; i++)
            {
                triggers[i] = Obj((i + 1).ToString(), parent, new Vector3(10 * (i + 1), 1, 0)).AddComponent<MissionTrigger>();
                triggers[i].gameObject.AddComponent<SphereCollider>().radius = 1;
            }
            triggers[0].collectItems = new[] { new MissionTrigger.CollectItems { cName = CollectName.Iron, cAmmount = 99 } };
            setup?.Invoke(triggers[1]);
        });
        EngineHost.Run(1.1f); // the triggers read their missions after a second
    }

    void WalkTo(Vector3 position)
    {
        level.player.transform.position = position;
        EngineHost.Run(0.1f);
    }

    void AssertOnlySecondComplete()
    {
        Assert.False(missions.mission[0].mStatus);
        Assert.True(missions.mission[1].mStatus);
        Assert.Equal(1, level.dataManager.levelMissionsCompleted);
    }

    [Fact]
    public void EnteredTriggerShowsItsMissionAndTheCompletedMissionIsSavedForTheReload()
    {
        Action<MissionTrigger> wood = t => t.collectItems = new[] { new MissionTrigger.CollectItems { cName = CollectName.Wood, cAmmount = 2 } };
        Open(new MissionsManager.Mission { mTitle = "Gather wood", mType = MissionsManager.missionType.Collect }, wood);
        Text banner = level.dataComps.OptionalMissionsUI[0].GetComponentInChildren<Text>();

        WalkTo(triggers[1].transform.position);
        Assert.Equal("Gather wood", banner.text);
        Assert.True(banner.enabled);

        level.inventory.Wood += 2;
        AssertOnlySecondComplete();
        Assert.False(SaveSystem.GetMissionComplete(0, 0));
        Assert.True(SaveSystem.GetMissionComplete(0, 1));

        // After a death the island loads again: the saved mission's trigger is done, the other not.
        Open(new MissionsManager.Mission { mTitle = "Gather wood", mType = MissionsManager.missionType.Collect }, wood);
        Assert.False(triggers[0].missionStatus);
        Assert.True(triggers[1].missionStatus);
        Assert.True(missions.mission[1].mStatus);
    }

    [Fact]
    public void CraftMissionCountsTheCraftedAmountOfItsItemNotTheLastPickup()
    {
        Open(new MissionsManager.Mission { mType = MissionsManager.missionType.Craft },
            t => t.craftedItems = new[] { new MissionTrigger.CraftedItems { cName = craftItem.Grenade, cAmmount = 2 } });

        level.inventory.Wood += 5;
        level.inventory.CallCraftedEvent(craftItem.Grenade, 1);
        level.inventory.CallCraftedEvent(craftItem.Flare, 3);
        Assert.False(missions.mission[1].mStatus);

        level.inventory.CallCraftedEvent(craftItem.Grenade, 1);
        AssertOnlySecondComplete();
    }

    [Fact]
    public void ACompletedMissionPaysItsXpOnceWithTheLevelUpItBrings()
    {
        Open(new MissionsManager.Mission { mType = MissionsManager.missionType.Craft, xpToAward = 75 },
            t => t.craftedItems = new[] { new MissionTrigger.CraftedItems { cName = craftItem.Grenade, cAmmount = 1 } });
        level.leveling.playerLevel = new[] { new PlayerLeveling.PlayerLevel { xpForNextLevel = 50, attributeToIncrease = new[] { Attribute.None }, pointsToIncrease = new[] { 0f } } };

        level.inventory.CallCraftedEvent(craftItem.Grenade, 1);
        level.inventory.CallCraftedEvent(craftItem.Grenade, 1); // past the goal, the trigger reports it again
        Assert.Equal((1, 25), (level.leveling.Level, level.leveling.Xp));
    }

    [Fact]
    public void LinearExplorationCompletesWhenItsSpotsAreReachedInOrder()
    {
        ExplorationMission exploration = null;
        Vector3[] spots = { new Vector3(0, 1, 10), new Vector3(0, 1, 20), new Vector3(0, 1, 30) };
        Open(new MissionsManager.Mission { mType = MissionsManager.missionType.Exploration }, t =>
        {
            exploration = t.gameObject.AddComponent<ExplorationMission>();
            exploration.isLinear = true;
            exploration.exploreSpots = new ExplorationMission.ExplorationSpots[3];
            for (int i = 0; i < 3; i++)
            {
                exploration.exploreSpots[i] = new ExplorationMission.ExplorationSpots();
                Obj(i.ToString(), t.transform, spots[i]).AddComponent<SphereCollider>().gameObject.AddComponent<ExplorationTrigger>();
            }
        });

        // The last spot is not on yet.
        WalkTo(spots[2]);
        Assert.False(exploration.exploreSpots[2].reached);

        WalkTo(spots[0]);
        WalkTo(spots[1]);
        Assert.False(missions.mission[1].mStatus);
        WalkTo(spots[2]);
        Assert.True(exploration.exploreSpots[2].reached);
        AssertOnlySecondComplete();
    }

    [Fact]
    public void SpecificKillMissionCompletesWhenItsListedEnemiesDie()
    {
        Open(new MissionsManager.Mission { mType = MissionsManager.missionType.Kill, enemType = MissionsManager.killType.Specific });
        // Far out of sight and hearing, so they stay where they are.
        CharacterDamage[] enemies = new CharacterDamage[3];
        for (int i = 0; i < 3; i++) enemies[i] = LevelScene.AddEnemy("Raider", new Vector3(10 * i, 0, 100)).GetComponent<CharacterDamage>();
        EngineHost.BuildScene(() => Obj("Specific enemies").AddComponent<SpecificEnemyKillMission>().specificEnems = new[]
        {
            new SpecificEnemyKillMission.SpecificEnemies { missionNum = 2, specificEnemies = new[] { enemies[1], enemies[2] } }
        });
        EngineHost.Run(0.6f);

        Transform player = level.player.transform;
        foreach (CharacterDamage enemy in enemies)
        {
            Assert.False(missions.mission[1].mStatus);
            enemy.ApplyDamage(1000, Vector3.forward, player.position, player, true, false);
            EngineHost.Run(0.1f);
        }
        AssertOnlySecondComplete();
    }
}
