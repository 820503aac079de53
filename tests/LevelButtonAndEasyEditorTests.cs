/*
 * Checks that the menu and next-level buttons load scenes by build index or by name, that the exit
 * button quits, that the logo screen loads the menu only after its delay, and that the EasyEditor
 * example components' inspector methods play animations, log text and move weapons. Each test
 * builds its objects directly, then advances the engine host by frames or seconds so that deferred
 * scene loads and Start can run.
 */
using EasyEditor;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelButtonAndEasyEditorTests : GameTest
{
    [Fact]
    public void LevelButtonsLoadByIndexAndByNameAndExitQuits()
    {
        // Registers the build scene list so that both indexes and names resolve.
        EngineHost.SetScenes(MainMenuScene.BuildScenes);
        MainMenuJC menu = new GameObject("Menu").AddComponent<MainMenuJC>();
        ButtonNextLevel next = new GameObject("Next").AddComponent<ButtonNextLevel>();

        // Build index 2 must be the scene named MainMenuScene.FirstLevel, and loading it destroys
        // the menu object that was created in the old scene.
        menu.PlayButton(2);
        EngineHost.Step();
        Assert.Equal(MainMenuScene.FirstLevel, SceneManager.GetActiveScene().name);
        Assert.Null(GameObject.Find("Menu"));

        // A fresh button is needed because the previous one went away with the scene it lived in.
        next = new GameObject("Next").AddComponent<ButtonNextLevel>();
        next.NextLevelButton("island_2");
        EngineHost.Step();
        // In this build list, "island_2" sits at build index 4.
        Assert.Equal(4, SceneManager.GetActiveScene().buildIndex);

        // Two loads are requested in one frame, first by index and then by name. After one step
        // the named scene is active.
        next = new GameObject("Next").AddComponent<ButtonNextLevel>();
        next.NextLevelButton(1);
        menu = new GameObject("Menu").AddComponent<MainMenuJC>();
        menu.PlayButton("island_1_plus");
        EngineHost.Step();
        Assert.Equal(MainMenuScene.CompletedFirstLevel, SceneManager.GetActiveScene().name);

        new GameObject("Menu").AddComponent<MainMenuJC>().ExitButton();
        // Quitting takes effect at once, without a step.
        Assert.True(Application.isQuitting);
    }

    [Fact]
    public void LogosLoadTheMenuAfterTheirDelay()
    {
        EngineHost.SetScenes(MainMenuScene.BuildScenes);
        GameObject logos = new GameObject("Logos");
        // The object starts inactive so that the delay is already 2 when the component wakes.
        logos.SetActive(false);
        logos.AddComponent<LogosEnd>().delay = 2f;
        logos.SetActive(true);

        EngineHost.Run(1.5f);
        // At 1.5 s, short of the 2 s delay, no scene has been loaded yet.
        Assert.Equal("", SceneManager.GetActiveScene().name);
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == MainMenuScene.Menu, 2f));
        Assert.True(Time.time >= 2f);
    }

    [Fact]
    public void InspectorMethodsOfTheExamplesDoWhatTheySay()
    {
        GameObject enemy = new GameObject("Enemy");
        Animation animation = enemy.AddComponent<Animation>();
        animation.clip = new AnimationClip { name = "fury", length = 1f };
        // The clip lasts 1 s, so after 1.2 s the Animation has stopped.
        enemy.AddComponent<EasyEditorEnemy>().GetIntoFuryState();
        Assert.Contains("Here starts the fury state !!!", EngineHost.Logs);
        Assert.True(animation.IsPlaying("fury"));
        EngineHost.Run(1.2f);
        Assert.False(animation.isPlaying);

        // The second example plays the same "fury" clip on the shared Animation.
        enemy.AddComponent<EasyEditorEnemy3>().GetIntoFuryState();
        Assert.True(animation.IsPlaying("fury"));

        // Clearing the log leaves only the armour messages, which are compared in order.
        EngineHost.Logs.Clear();
        // The component is held through its base type. HighlightArmor still logs the subclass
        // text, while DisplayBaseClassName logs the base name.
        ArmorBaseClass1 armor = enemy.AddComponent<SublimeArmor1>();
        armor.HighlightArmor();
        armor.DisplayBaseClassName();
        enemy.AddComponent<SublimeArmor2>().HighlightArmor();
        Assert.Equal(new[] { "SublimeArmor Highlight Armor", "ArmorBaseClass", "SublimeArmor Highlight Armor" }, EngineHost.Logs);
    }

    [Fact]
    public void ReadOnlyExampleGathersItsWeaponsAtStartAndMovesThemToTheOrigin()
    {
        GameObject holder = new GameObject("Holder");
        // The holder is at x = 5 and the sword at local (1, 2, 3), so the sword's world position
        // is (6, 2, 3) before the step. After Start, both the sword and the holder are at the
        // world origin.
        holder.transform.position = new Vector3(5, 0, 0);
        GameObject sword = new GameObject("Sword");
        sword.transform.SetParent(holder.transform);
        sword.transform.localPosition = new Vector3(1, 2, 3);
        sword.AddComponent<Weapon>();
        holder.AddComponent<Weapon>();
        holder.AddComponent<ReadOnlyExample>();

        EngineHost.Step();
        Assert.Equal(Vector3.zero, sword.transform.position);
        Assert.Equal(Vector3.zero, holder.transform.position);
    }
}
