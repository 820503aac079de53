/*
 * Drives the main menu scene through its buttons and save state: whether Continue is shown and
 * focused, the loading bar, the new-game confirmation, wiping the save while keeping the volume
 * settings, and new game plus. OpenMenu registers and loads the menu, then lets two frames pass so
 * that the manager and the EventSystem exist before the tests read them. SaveAt marks a saved
 * level and clears the first-time flag, which takes the menu out of its first-run state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MainMenuTests : GameTest
{
    MainMenuManager menu;
    EventSystem events;

    void OpenMenu()
    {
        MainMenuScene.Register();
        EngineHost.LoadScene(MainMenuScene.Menu);
        EngineHost.Frames(2);
        menu = Object.FindObjectOfType<MainMenuManager>();
        events = EventSystem.current;
    }

    /// <summary>
    /// Finds a button by its object name under "Canvas".
    /// </summary>
    Button MenuButton(string name) => GameObject.Find("Canvas").transform.Find(name).GetComponent<Button>();

    void SaveAt(string level)
    {
        SaveSystem.SetCurrentLevelName(level);
        SaveSystem.SetFirstTime(false);
    }

    /// <summary>
    /// Returns false if the scene is not active within 20 s.
    /// </summary>
    bool RunUntilLoaded(string scene) => EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == scene, 20f);

    [Fact]
    public void FirstRunHidesContinueAndPlayFillsTheBarThenLoadsTheFirstLevelOnce()
    {
        OpenMenu();
        Assert.False(menu.continueButton.activeSelf);

        float highest = 0;
        // Records the highest value the progress bar reaches.
        menu.progressSlider.onValueChanged.AddListener(v => highest = Mathf.Max(highest, v));
        // The button is pressed twice, three frames apart. Twenty frames after the level loads, no
        // further load may still be pending.
        MenuButton("ContinueButton").onClick.Invoke();
        EngineHost.Frames(3);
        MenuButton("ContinueButton").onClick.Invoke();
        Assert.True(menu.loadingPanel.activeSelf);

        Assert.True(RunUntilLoaded(MainMenuScene.FirstLevel));
        // The bar must reach about 1 before the level replaces the menu.
        Assert.True(highest >= 0.99f);
        Assert.Null(Object.FindObjectOfType<MainMenuManager>());
        EngineHost.Frames(20);
        Assert.Equal(0, EngineHost.PendingSceneLoads);
    }

    [Fact]
    public void ContinueWithASaveIsSelectedAndLoadsTheSavedLevel()
    {
        SaveAt("island_2");
        OpenMenu();
        Assert.True(menu.continueButton.activeSelf);
        // With a save present, Continue is shown and starts out selected.
        Assert.Same(menu.continueButton, events.currentSelectedGameObject);

        menu.PlayButton();
        Assert.True(RunUntilLoaded("island_2"));
        // Continuing a normal save does not start new game plus.
        Assert.False(SaveSystem.GetNewGamePlusStarted());
    }

    [Fact]
    public void NewGameAsksFirstAndCancelGivesFocusBack()
    {
        SaveAt("island_2");
        OpenMenu();
        MenuButton("NewGameButton").onClick.Invoke();
        Assert.True(menu.confirmPanel.activeSelf);
        Assert.Equal("CancelButton", events.currentSelectedGameObject.name);

        // The Cancel input closes the panel, and after two frames focus is back on NewGameButton.
        EngineHost.Press("Cancel");
        EngineHost.Frames(2);
        Assert.False(menu.confirmPanel.activeSelf);
        Assert.Equal("NewGameButton", events.currentSelectedGameObject.name);

        menu.NewGameButton();
        // Cancelling leaves the saved level as it was.
        menu.confirmPanel.transform.Find("CancelButton").GetComponent<Button>().onClick.Invoke();
        Assert.False(menu.confirmPanel.activeSelf);
        Assert.Equal("island_2", SaveSystem.GetCurrentLevelName());
    }

    [Fact]
    public void StartNewGameWipesTheSaveButKeepsVolumesAndSensitivity()
    {
        SaveAt("island_2");
        SaveSystem.SetMasterVolume(0.4f);
        SaveSystem.SetTrackVolume(0.3f);
        SaveSystem.SetSfxVolume(0.2f);
        // Sensitivity, bullet time and hit points are set away from their new-game values. After
        // the wipe, sensitivity is back to 3 and bullet time is on, while the three volumes keep
        // their values.
        SaveSystem.SetLookSensibility(0);
        SaveSystem.SetBulletTime(false);
        SaveSystem.SetHitPoints(12);
        OpenMenu();

        menu.NewGameButton();
        menu.confirmPanel.transform.Find("ConfirmButton").GetComponent<Button>().onClick.Invoke();

        Assert.True(RunUntilLoaded(MainMenuScene.FirstLevel));
        Assert.False(System.IO.File.Exists(SaveFile("Player.sav")));
        Assert.True(SaveSystem.IsFirstTime());
        Assert.Equal(0.4f, SaveSystem.GetMasterVolume());
        Assert.Equal(0.3f, SaveSystem.GetTrackVolume());
        Assert.Equal(0.2f, SaveSystem.GetSfxVolume());
        Assert.Equal(3f, SaveSystem.GetLookSensibility());
        Assert.True(SaveSystem.GetBulletTime());
    }

    [Fact]
    public void NewGameOnAFirstRunStartsAtOnce()
    {
        OpenMenu();
        MenuButton("NewGameButton").onClick.Invoke();
        // Without a save there is nothing to confirm, so the first level loads directly.
        Assert.False(menu.confirmPanel.activeSelf);
        Assert.True(RunUntilLoaded(MainMenuScene.FirstLevel));
    }

    [Fact]
    public void CompletedGameWithNoSaveStartsNewGamePlus()
    {
        // A completed game with no saved level still shows Continue. Pressing it sets the
        // new-game-plus flag and loads CompletedFirstLevel.
        SaveSystem.SetGameCompleted(true);
        OpenMenu();
        Assert.True(menu.continueButton.activeSelf);

        menu.PlayButton();
        Assert.True(SaveSystem.GetNewGamePlusStarted());
        Assert.True(RunUntilLoaded(MainMenuScene.CompletedFirstLevel));
    }
}
