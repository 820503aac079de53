/*
 * Drives the game's UI scripts through EngineHost. Each test either opens the island core with
 * LevelScene.Open or loads the main menu scene, then builds the extra objects its script needs in
 * a callback. The extras are built before the opening frames, so their start-up code already sees
 * them. Input is simulated by pressing named buttons for one frame, by calling click handlers
 * directly, or by setting the selection and pressing Submit. Private fields are filled by
 * reflection, and assertions read saved values, mixer parameters, the event system's selection and
 * object state.
 */
using System;
using System.Linq;
using System.Reflection;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The settings, menus and UI scripts: the pause menu and its settings, graphics and restart panels,
/// the main menu's settings button, the quest menu, the store buttons, the combat music and the xp
/// notice, the device prompts, and controller navigation in a list. The island tests open the island
/// core (LevelScene) and add what their job needs; the others open the main menu scene.
/// </summary>
public class SettingsAndUiTests : GameTest
{
    /// <summary>
    /// The island under test. A restart loads a new one, and the restart test reassigns this field
    /// so dc and ui follow it.
    /// </summary>
    LevelScene level;
    /// <summary>
    /// Both shortcuts go through level on every read, so they point at the current island's objects
    /// after a reload.
    /// </summary>
    DatabaseComponents dc => level.dataComps;
    UIContainerComps ui => level.dataComps.UIContainer_ref;

    /// <summary>
    /// The extras are optional. The two frames let every script run its start-up before the test
    /// asserts anything.
    /// </summary>
    void Open(Action extras = null)
    {
        level = LevelScene.Open();
        if (extras != null) EngineHost.BuildScene(extras);
        EngineHost.Frames(2);
    }

    /// <summary>
    /// The scene is registered before it is loaded, and the extras are then built inside it.
    /// </summary>
    static void OpenMenu(Action extras)
    {
        MainMenuScene.Register();
        EngineHost.LoadScene(MainMenuScene.Menu);
        EngineHost.BuildScene(extras);
        EngineHost.Frames(2);
    }

    /// <summary>
    /// Only private instance fields are found. GetField returns null for a wrong name, so a typo
    /// fails here with a NullReferenceException.
    /// </summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// Parents without keeping world position, so the child's local layout starts at its defaults.
    /// A RectTransform is already on the new object, so it is returned rather than added a second
    /// time.
    /// </summary>
    static T Child<T>(string name, Transform parent) where T : Component
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        return typeof(T) == typeof(RectTransform) ? go.transform as T : go.AddComponent<T>();
    }

    /// <summary>
    /// The button is held for exactly one step and released on the next, so code reading a press
    /// this frame sees it once.
    /// </summary>
    static void Tap(string button)
    {
        EngineHost.Press(button);
        EngineHost.Step();
        EngineHost.Release(button);
        EngineHost.Step();
    }

    static void Click(Component control)
    {
        // Calls every click handler on the control directly, with no raycast, so the control need
        // not be visible or hit by a pointer.
        foreach (IPointerClickHandler h in control.GetComponents<IPointerClickHandler>()) h.OnPointerClick(new PointerEventData(EventSystem.current));
    }

    /// <summary>
    /// Routed through the transform so the component overload does the work.
    /// </summary>
    static void Click(GameObject control) => Click(control.transform);

    /// <summary>Opens the dropdown's list and clicks its option.</summary>
    static void Pick(Dropdown dropdown, int option)
    {
        // The first click opens the list. The option is then taken as a child of the "Dropdown
        // List" object, by index.
        Click(dropdown);
        Click(dropdown.transform.Find("Dropdown List").GetChild(option));
    }

    /// <summary>A controller selects the control and presses Submit.</summary>
    static void Submit(Component control)
    {
        // Moves the selection as a controller would, then taps Submit for one frame.
        EventSystem.current.SetSelectedGameObject(control.gameObject);
        Tap("Submit");
    }

    /// <summary>
    /// Panels opened over a menu make that menu's buttons non-interactable; tests use this to see
    /// which layer has control.
    /// </summary>
    static bool Usable(GameObject button) => button.GetComponent<Button>().interactable;

    static float Volume(AudioMixer mixer, string parameter)
    {
        // The success result is ignored, so a parameter the mixer does not expose reads as 0.
        mixer.GetFloat(parameter, out float value);
        return value;
    }

    /// <summary>The scene's AudioHandler with the game mixer: its snapshots and its three exposed volumes.</summary>
    static AudioHandler Audio()
    {
        AudioHandler handler = new GameObject("AudioHandler") { tag = "AudioHandler" }.AddComponent<AudioHandler>();
        handler.mixer = new AudioMixer("Mixer", new[] { "Music", "Sfx" }, new[] { "Default", "Menu", "Tropical" }, "masterVol", "trackVol", "sfxVol");
        return handler;
    }

    /// <summary>
    /// The settings controls on panel, each with its label (an Outline on it) and its SettingsSlider:
    /// volumes in dB from -40 to 0, the look sensitivity from 1 to 10, and the two toggles.
    /// </summary>
    static SettingsCanvas Settings(GameObject panel)
    {
        // The loop builds six controls. Indices 0 to 2 are volume sliders from -40 to 0, index 3
        // is the sensitivity slider from 1 to 10, and indices 4 and 5 are toggles.
        SettingsCanvas settings = panel.AddComponent<SettingsCanvas>();
        settings.textSelected = Color.yellow;
        settings.textUnselected = Color.white;
        string[] names = { "masterVol", "trackVol", "sfxVol", "lookSensibility", "invertAxis", "bulletTime" };
        for (int i = 0; i < 6; i++)
        {
            Selectable control = i < 4 ? Child<Slider>(names[i], panel.transform) : Child<Toggle>(names[i], panel.transform);
            if (control is Slider slider)
            {
                slider.minValue = i < 3 ? -40 : 1;
                slider.maxValue = i < 3 ? 0 : 10;
            }
            // Public fields are found by name plus "_Slider" or "_Toggle", so the names array must
            // match SettingsCanvas's field names exactly.
            typeof(SettingsCanvas).GetField(names[i] + (i < 4 ? "_Slider" : "_Toggle")).SetValue(settings, control);
            Text label = Child<Text>("Label", control.transform);
            label.gameObject.AddComponent<Outline>();
            typeof(SettingsCanvas).GetField(names[i] + "_text").SetValue(settings, label);
            SettingsSlider selection = control.gameObject.AddComponent<SettingsSlider>();
            // The element is the loop index cast to SettingsElement, so the order of the names
            // array has to match that enum's order.
            Set(selection, "sliderElement", (SettingsElement)i);
            Set(selection, "settingsCanvas_ref", settings);
        }
        return settings;
    }

    [Fact]
    public void PauseSettingsApplyTheSavedValuesAtTheStartAndOnCloseSaveAndApplyTheNewOnes()
    {
        // Saved before the island opens, so the values can only reach the mixer, the look script
        // and the player through what the settings panel applies at start-up.
        SaveSystem.SetMasterVolume(-20);
        SaveSystem.SetLookSensibility(5);
        SaveSystem.SetBulletTime(false);
        SettingsCanvas settings = null;
        SmoothMouseLook look = null;
        AudioMixer mixer = null;
        Open(() =>
        {
            mixer = Audio().mixer;
            look = level.player.gameObject.AddComponent<SmoothMouseLook>(); // on the camera's parent
            settings = Settings(ui.panelSettings);
            Set(settings, "uiComps", ui);
            // The pause menu's reference to the settings' first slider.
            ui.masterVolumeSlider = settings.masterVol_Slider.gameObject;
        });
        // The panel woke for a frame at the start and applied what was saved.
        Assert.False(ui.panelSettings.activeSelf);
        // -20 reached the mixer, 5 reached the look script and the saved false turned off the
        // player's bullet time, all with the panel closed again.
        Assert.Equal(-20f, Volume(mixer, "masterVol"));
        Assert.Equal(5f, look.sensitivity);
        Assert.False(level.player.allowBulletTime);

        // Pause, open the settings, then wait two frames for the panel to take the selection.
        Tap("Pause");
        Click(ui.settingsButton);
        EngineHost.Frames(2);
        Assert.True(ui.panelSettings.activeSelf);
        // The resume button is disabled while the panel is open. Focus is on the first slider and
        // its label carries the selected colour.
        Assert.False(Usable(ui.resumeButton));
        Assert.Same(settings.masterVol_Slider.gameObject, EventSystem.current.currentSelectedGameObject);
        Assert.Equal(Color.yellow, settings.masterVol_text.color);

        // The player moves down to the sensitivity, then changes every setting and closes.
        EventSystem.current.SetSelectedGameObject(settings.lookSensibility_Slider.gameObject);
        // Moving the selection repaints the old label unselected and moves the Outline highlight
        // to the new one.
        Assert.Equal(Color.white, settings.masterVol_text.color);
        Assert.False(settings.masterVol_text.GetComponent<Outline>().enabled);
        Assert.True(settings.lookSensibility_text.GetComponent<Outline>().enabled);
        settings.masterVol_Slider.value = -40;
        settings.lookSensibility_Slider.value = 8;
        // Each click flips its toggle. invertAxis goes from unset to true, and bulletTime from the
        // saved false to true.
        Click(settings.invertAxis_Toggle);
        Click(settings.bulletTime_Toggle);
        // Cancel closes the panel, saves and applies every value, and hands control and focus back
        // to the resume button.
        Tap("Cancel");
        Assert.False(ui.panelSettings.activeSelf);
        Assert.True(Usable(ui.resumeButton));
        Assert.Same(ui.resumeButton, EventSystem.current.currentSelectedGameObject);
        Assert.Equal(-80f, Volume(mixer, "masterVol")); // the bottom of the slider mutes
        // The saved value is the slider's -40, even though the mixer was set to -80.
        Assert.Equal(-40f, SaveSystem.GetMasterVolume());
        Assert.Equal(8f, SaveSystem.GetLookSensibility());
        Assert.True(SaveSystem.GetInvertAxis());
        Assert.True(SaveSystem.GetBulletTime());
        Assert.True(level.player.allowBulletTime);

        // No looking round behind the pause menu; resumed, the mouse turns the view 8 degrees a unit,
        // and up looks down.
        EngineHost.SetAxis("Mouse X", 1);
        EngineHost.SetAxis("Mouse Y", 1);
        EngineHost.Step();
        // While paused, the mouse axes leave the view untouched.
        Assert.Equal(Vector3.zero, look.transform.localEulerAngles);
        Click(ui.resumeButton);
        EngineHost.Step();
        // Sensitivity 8 times an axis value of 1 gives 8 degrees on each axis, compared to three
        // decimal places.
        Assert.Equal(8f, look.transform.localEulerAngles.x, 3);
        Assert.Equal(8f, look.transform.localEulerAngles.y, 3);
    }

    [Fact]
    public void PauseSettingsWithoutTheTogglesApplyAndSaveTheSliders()
    {
        SettingsCanvas settings = null;
        Open(() =>
        {
            Audio();
            level.player.gameObject.AddComponent<SmoothMouseLook>();
            settings = Settings(ui.panelSettings);
            // With both toggle fields null, closing must still save the sliders.
            settings.invertAxis_Toggle = settings.bulletTime_Toggle = null;
        });
        Tap("Pause");
        Click(ui.settingsButton);
        settings.masterVol_Slider.value = -30;
        Tap("Cancel");
        // The slider's -30 reached the save despite the missing toggles.
        Assert.Equal(-30f, SaveSystem.GetMasterVolume());
    }

    [Fact]
    public void GraphicsPanelShowsTheScreenAndQualityAndItsChoicesReachThem()
    {
        GraphicsSettings graphics = null;
        Dropdown quality = null;
        Open(() =>
        {
            // The panel starts hidden and is shown by the pause menu's graphics button.
            GameObject panel = Child<RectTransform>("Panel - Graphics", ui.transform).gameObject;
            panel.SetActive(false);
            graphics = panel.AddComponent<GraphicsSettings>();
            graphics.uiComps = ui;
            graphics.displayDropdown = Child<Dropdown>("Display", panel.transform);
            graphics.resolutionDropdown = Child<Dropdown>("Resolution", panel.transform);
            graphics.antialiasingDropdown = Child<Dropdown>("Antialiasing", panel.transform);
            graphics.antialiasingDropdown.AddOptions(new[] { "Off", "2x", "4x", "8x" }.ToList());
            quality = Child<Dropdown>("Quality", panel.transform);
            quality.AddOptions(new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }.ToList());
            // Quality starts on index 5, "Fantastic".
            quality.value = 5;
            graphics.fullscreenToggle = Child<Toggle>("Fullscreen", panel.transform);
            graphics.fullscreenToggle.isOn = true; // as the scene holds it
            graphics.vSyncToggle = Child<Toggle>("VSync", panel.transform);
            // These handlers take no argument, so the lambdas drop the option index. ChangeQuality
            // takes the index directly.
            graphics.displayDropdown.onValueChanged.AddListener(_ => graphics.DisplayChanged());
            graphics.resolutionDropdown.onValueChanged.AddListener(_ => graphics.ResolutionChanged());
            graphics.antialiasingDropdown.onValueChanged.AddListener(_ => graphics.AntialiasingChanged());
            quality.onValueChanged.AddListener(graphics.ChangeQuality);
            graphics.fullscreenToggle.onValueChanged.AddListener(_ => graphics.FullscreenChanged());
            graphics.vSyncToggle.onValueChanged.AddListener(_ => graphics.VsyncChanged());
            ui.panelGraphics = panel;
            ui.displayDropdown = graphics.displayDropdown.gameObject;
        });

        Tap("Pause");
        Click(ui.graphicsButton);
        // The display, resolution and vSync values are read from the engine host's screen when the
        // panel opens. The antialiasing value 3 is the "8x" option.
        Assert.Equal(new[] { "Display 1" }, graphics.displayDropdown.options.Select(o => o.text));
        Assert.Equal(6, graphics.resolutionDropdown.options.Count);
        Assert.Equal("1920 x 1080 @ 60Hz", graphics.resolutionDropdown.options[graphics.resolutionDropdown.value].text);
        Assert.True(graphics.fullscreenToggle.isOn);
        Assert.True(graphics.vSyncToggle.isOn);
        Assert.Equal(3, graphics.antialiasingDropdown.value);

        // Option 2 is 1280 x 720. Fullscreen stays true because the toggle is still on.
        Pick(graphics.resolutionDropdown, 2);
        Assert.Equal((1280, 720, true), (Screen.width, Screen.height, Screen.fullScreen));
        Pick(quality, 2); // Simple: vSync, no antialiasing
        // Choosing a quality level rewrites the antialiasing and vSync controls to match it.
        Assert.Equal(0, graphics.antialiasingDropdown.value);
        Assert.True(graphics.vSyncToggle.isOn);
        // Option 2 of Off, 2x, 4x, 8x is "4x", so QualitySettings gets 4 samples.
        Pick(graphics.antialiasingDropdown, 2);
        Assert.Equal(4, QualitySettings.antiAliasing);
        Click(graphics.vSyncToggle);
        Assert.Equal(0, QualitySettings.vSyncCount);
        Click(graphics.fullscreenToggle);
        Assert.False(Screen.fullScreen);

        Tap("Cancel");
        // Cancel hides the panel and makes the graphics button usable again.
        Assert.False(ui.panelGraphics.activeSelf);
        Assert.True(Usable(ui.graphicsButton));
    }

    [Fact]
    public void PauseMenuRestartsAtTheCheckpointOrTheIslandStartAndQuitsToTheMainMenu()
    {
        // The main menu is registered as an empty scene so quitting has a scene to load.
        EngineHost.RegisterScene(LevelScene.MainMenu, () => { });
        StatusData status = SaveSystem.LoadStatus();
        // The checkpoint is saved at x 5, z 5 on this island, and checkpoint status 1 marks it as
        // reached.
        status.checkpointX = status.checkpointZ = 5;
        status.CurrentLevelName = LevelScene.Name;
        SaveSystem.SaveStatusNow(status);
        SaveSystem.SetCheckpointStatus(1);
        Open();

        // Cancel on the restart question closes it and gives the pause menu back.
        Tap("Pause");
        Click(ui.restartButton);
        Assert.True(ui.panelRestart.activeSelf);
        Assert.False(Usable(ui.quitButton));
        // The first Cancel answers only the restart question; the pause menu stays open.
        Tap("Cancel");
        Assert.False(ui.panelRestart.activeSelf);
        Assert.True(Usable(ui.quitButton));

        Click(ui.restartButton);
        Click(ui.restartCheckpoint);
        // Restarting loads a new island within 5 seconds. The field is repointed so ui refers to
        // the new one.
        Assert.True(EngineHost.RunUntil(() => LevelScene.Current != level, 5));
        level = LevelScene.Current;
        EngineHost.Frames(2);
        // The restart undid the pause's time stop. The player stands on the saved checkpoint.
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(new Vector2(5, 5), new Vector2(level.player.transform.position.x, level.player.transform.position.z));

        Tap("Pause");
        Click(ui.restartButton);
        // The other restart button is found by its name under the restart panel.
        Click(ui.panelRestart.transform.Find("Restart Level"));
        Assert.True(EngineHost.RunUntil(() => LevelScene.Current != level, 5));
        level = LevelScene.Current;
        EngineHost.Frames(2);
        // Restarting the level ignores the checkpoint and starts at the origin.
        Assert.Equal(Vector2.zero, new Vector2(level.player.transform.position.x, level.player.transform.position.z));

        Tap("Pause");
        Click(ui.quitButton);
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == LevelScene.MainMenu, 5));
    }

    [Fact]
    public void QuittingTheGameSavesThePlayTimeTheStatisticsAndTheEnemiesPositions()
    {
        Button exit = null;
        Open(() =>
        {
            // The exit button goes under the scene's UI Container, with MainMenuJC's ExitButton as
            // its click handler.
            exit = Child<Button>("Exit", GameObject.Find("UI Container").transform);
            exit.onClick.AddListener(exit.gameObject.AddComponent<MainMenuJC>().ExitButton);
        });
        // Spawned 100 away so it stays out of the way. saveMe and savePos make the quit handler
        // record it and its position.
        EnemyID raider = LevelScene.HarmlessEnemy("Raider", new Vector3(0, 0, 100), npc => npc.AddComponent<EnemyID>().saveMe = true).GetComponent<EnemyID>();
        raider.savePos = true;
        // About 3 seconds of play, so the saved play time is checked between 2 and 4.
        EngineHost.Run(3);
        level.dataManager.treesHarvested = 2;
        raider.transform.position = new Vector3(5, 0, 7); // where it has walked to

        Click(exit);
        Assert.True(Application.isQuitting);
        // The enemy's x is stored under its id plus "x". The default of -1 would show it was never
        // written.
        Assert.Equal(5, PlayerPrefs.GetFloat(raider.enemyID + "x", -1));
        Assert.Equal(2, SaveSystem.LoadStats().TreesHarvested);
        Assert.InRange(SaveSystem.GetSeconds(), 2, 4);
    }

    [Fact]
    public void MainMenuSettingsButtonOpensTheSettingsOnTheirFirstSliderAndCancelSavesThemAndGivesFocusBack()
    {
        SaveSystem.SetSfxVolume(-10);
        AudioMixer mixer = null;
        GameObject button = null, panel = null;
        SettingsCanvas settings = null;
        OpenMenu(() =>
        {
            // The input module lets the simulated Submit and Cancel reach the selected control.
            GameObject.Find("EventSystem").AddComponent<StandaloneInputModule>();
            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>(); // the menu's camera
            mixer = Audio().mixer;
            panel = new GameObject("Panel - Settings");
            panel.SetActive(false);
            settings = Settings(panel);
            Button settingsButton = Child<Button>("Settings Button", GameObject.Find("Canvas").transform);
            button = settingsButton.gameObject;
            button.AddComponent<PlayUIButtonSounds>();
            CancelBttn cancel = button.AddComponent<CancelBttn>();
            // The same panel serves as the one currently open and the settings panel the script
            // closes.
            cancel.Currentpanel = cancel.settingsPanel = panel;
            cancel.CurrentButton = button;
            cancel.NewFirstSelected = settings.masterVol_Slider.gameObject;
            cancel.eventSystem = GameObject.Find("EventSystem").GetComponent<EventSystem>();
            // The panel is shown first, then the listener added after it moves focus to its first
            // slider.
            settingsButton.onClick.AddListener(() => panel.SetActive(true));
            settingsButton.onClick.AddListener(cancel.SettingsSetFirstSelected);
        });
        EventSystem events = EventSystem.current;
        AudioSource sounds = button.GetComponent<AudioSource>();
        Assert.False(panel.activeSelf);
        // The saved -10 was applied when the menu started, with the panel still closed.
        Assert.Equal(-10f, Volume(mixer, "sfxVol")); // loaded when the menu started

        events.SetSelectedGameObject(button);
        // Selecting the button plays the hover sound; Submit then plays the submit clip.
        Assert.Equal("menuButtonsHover", sounds.lastOneShotClip.name);
        Tap("Submit");
        Assert.True(panel.activeSelf);
        Assert.Same(settings.masterVol_Slider.gameObject, events.currentSelectedGameObject);
        Assert.Equal("menuButtonsSubmit", sounds.lastOneShotClip.name);

        // Cancel saves -25, applies it to the mixer, closes the panel and selects the button
        // again, which plays the hover sound.
        settings.sfxVol_Slider.value = -25;
        Tap("Cancel");
        Assert.False(panel.activeSelf);
        Assert.Equal(-25f, SaveSystem.GetSfxVolume());
        Assert.Equal(-25f, Volume(mixer, "sfxVol"));
        Assert.Same(button, events.currentSelectedGameObject);
        Assert.Equal("menuButtonsHover", sounds.lastOneShotClip.name);
    }

    [Fact]
    public void ASpottingShardTurnsTheMusicToCombatItsKillShowsAFadingXpNoticeAndExplorationReturnsAfterTheTimeout()
    {
        AudioHandler music = null;
        ShardEnemy shard = null;
        Open(() =>
        {
            music = Audio();
            music.snapshot = Snapshot.Tropical;
            dc.audioHandler_ref = music;
            // The notification prefab: held 1 s, then faded over 0.5 s.
            Transform prefabs = new GameObject("Prefabs").transform;
            // Kept under an inactive parent, so the template itself never runs or shows.
            prefabs.gameObject.SetActive(false);
            NotificationFade fade = Child<Text>("Notification", prefabs).gameObject.AddComponent<NotificationFade>();
            fade.duration = 1;
            fade.fadeDuration = 0.5f;
            dc.notificationSystem_ref.notificationPrefab = fade.gameObject;

            GameObject go = new GameObject("Shard");
            // 8 units along z from the origin, inside the shard's detection range of 10.
            go.transform.position = new Vector3(0, 1, 8);
            go.AddComponent<NavMeshAgent>();
            shard = go.AddComponent<ShardEnemy>();
            shard.detectionRange = 10;
            shard.atkSpeed = new[] { 1f, 2f };
            // 10 hit points, so one 10-point hit kills it and grants the 5 xp.
            shard.hp = 10;
            Set(shard, "xpToGrant", 5);
            Set(shard, "shardMain_rend", Child<MeshRenderer>("Main", go.transform));
            Set(shard, "shardCore_rend", Child<MeshRenderer>("Core", go.transform));
            Set(shard, "fireShards", Child<RectTransform>("Fire Shards", go.transform).gameObject);
        });
        Assert.Equal("Tropical", music.mixer.activeSnapshot.name);
        EngineHost.Run(1.1f); // the shard looks for the player once a second
        Assert.Equal("Combat", MasterAudio.CurrentPlaylistClip);

        shard.ApplyDamage(10);
        Text notice = dc.notificationSystem_ref.GetComponentInChildren<Text>();
        Assert.Equal("You got 5<color=blue> xp</color>", notice.text);
        // 1.2 s is 0.2 s into the 0.5 s fade, so the alpha is about 0.6.
        EngineHost.Run(1.2f);
        Assert.InRange(notice.canvasRenderer.GetAlpha(), 0.1f, 0.9f);
        EngineHost.Run(0.5f);
        // At 1.7 s the notice is past its 1.5 s life and destroyed, and Unity's bool test reads
        // the destroyed object as false.
        Assert.False(notice);
        Assert.Equal("Combat", MasterAudio.CurrentPlaylistClip);
        EngineHost.Run(3.5f); // 5 s after the last sighting
        Assert.Equal("Exploration", MasterAudio.CurrentPlaylistClip);
    }

    [Fact]
    public void QuestMenuListsTheIslandsQuestsAndMarksTheCompletedOnes()
    {
        SaveSystem.SetMissionComplete(0, 1, true);
        QuestDisplay quests = null;
        Open(() =>
        {
            MissionsManager missions = level.AddMissions();
            // Placed at x 100, away from the player.
            missions.transform.position = new Vector3(100, 0, 0);
            missions.mission = new[]
            {
                new MissionsManager.Mission { mTitle = "Gather wood", mType = MissionsManager.missionType.Collect },
                new MissionsManager.Mission { mTitle = "Mine iron", mType = MissionsManager.missionType.Collect },
            };
            Transform triggers = new GameObject("Triggers").transform;
            triggers.SetParent(missions.transform, false);
            for (int i = 0; i < 2; i++)
            {
                // The triggers are named "1" and "2" under a "Triggers" child of the missions
                // object; each asks for 2 wood or 2 iron.
                GameObject trigger = new GameObject((i + 1).ToString());
                trigger.transform.SetParent(triggers, false);
                MissionTrigger mission = trigger.AddComponent<MissionTrigger>();
                Set(mission, "triggerCol", trigger.AddComponent<SphereCollider>());
                mission.collectItems = new[] { new MissionTrigger.CollectItems { cName = i == 0 ? CollectName.Wood : CollectName.Iron, cAmmount = 2 } };
            }

            GameObject menu = new GameObject("Quest Menu");
            menu.SetActive(false);
            quests = menu.AddComponent<QuestDisplay>();
            // The private colour fields are Color32, so the colours are cast to match.
            Set(quests, "completedQuestColor", (Color32)Color.green);
            Set(quests, "unfinishedQuestColor", (Color32)Color.white);
            quests.uiQuest = new QuestDisplay.UIQuests[3];
            for (int i = 0; i < 3; i++)
            {
                Image row = Child<Image>("Quest " + i, menu.transform);
                row.gameObject.SetActive(false);
                Image done = Child<Image>("Done", row.transform);
                done.gameObject.SetActive(false);
                quests.uiQuest[i] = new QuestDisplay.UIQuests { questButton = row, QuestTxt = Child<Text>("Title", row.transform), completedImg = done };
            }
        });
        EngineHost.Run(1.1f); // the triggers read their missions after a second

        quests.gameObject.SetActive(true);
        // Two missions fill the first two rows and the third stays hidden. Only the second is
        // marked done, from the save made before the island opened.
        Assert.Equal(new[] { true, true, false }, quests.uiQuest.Select(q => q.questButton.gameObject.activeSelf));
        Assert.Equal(new[] { "Gather wood", "Mine iron" }, quests.uiQuest.Take(2).Select(q => q.QuestTxt.text));
        Assert.Equal(new[] { false, true }, quests.uiQuest.Take(2).Select(q => q.completedImg.gameObject.activeSelf));
        Assert.Equal(Color.green, quests.uiQuest[1].questButton.color);

        quests.gameObject.SetActive(false);
        // Adding the 2 wood completes the first mission. The menu is closed and reopened so its
        // rows are read again.
        level.inventory.Wood += 2;
        EngineHost.Run(0.1f);
        quests.gameObject.SetActive(true);
        Assert.True(quests.uiQuest[0].completedImg.gameObject.activeSelf);
        Assert.Equal(Color.green, quests.uiQuest[0].questButton.color);
    }

    [Fact]
    public void StoreButtonOpensTheStoreOnTheEquippedWeaponAndItsArrowCyclesOwnedWeaponsAndBouncesWhileSelected()
    {
        Button storeButton = null, arrow = null;
        SpriteBounce bounce = null;
        Open(() =>
        {
            storeButton = Child<Button>("Store Button", level.hud.transform);
            storeButton.onClick.AddListener(storeButton.gameObject.AddComponent<StoreSwitch>().ToggleStore);
            arrow = Child<Button>("Previous Weapon", dc.storePanel.transform);
            StoreArrows arrows = arrow.gameObject.AddComponent<StoreArrows>();
            arrow.onClick.AddListener(() => arrows.ToggleWeapon(0));
            bounce = arrow.gameObject.AddComponent<SpriteBounce>();
            Set(bounce, "animateScale", true);
            bounce.minScale = 0.8f;
            bounce.maxScale = 1.2f;
            bounce.animTime = 0.5f;
            // The bounce starts disabled. Selecting the arrow starts it, as the scale check after
            // 0.3 s shows.
            bounce.enabled = false;
        });
        // Only the pistol is owned besides the equipped broken sword, so one step of the arrow
        // reaches it.
        level.invItems.weaponsSaveInventory[0].haveWeapon[LevelScene.Pistol] = true;
        level.weapons.StartWeaponSelect(LevelScene.BrokenSword);
        // Half a second lets the weapon select finish before the store opens.
        EngineHost.Run(0.5f);
        int Shown() => dc.weaponStoreSlot.GetComponentInChildren<ItemOnObject>().item.itemID;

        Submit(storeButton);
        Assert.True(dc.storePanel.activeSelf);
        Assert.Equal(LevelScene.BrokenSword, Shown());
        EngineHost.Frames(2); // the store resets the event system's focus
        Submit(arrow);
        Assert.Equal(LevelScene.Pistol, Shown());
        EngineHost.Run(0.3f);
        // The scale swings between 0.8 and 1.2 over 0.5 s, so 0.3 s in it lies strictly between
        // them.
        Assert.InRange(arrow.transform.localScale.x, 0.85f, 1.15f);

        // Closing the store puts the arrow back at scale one and stops its bounce.
        Submit(storeButton);
        Assert.Equal(Vector3.one, arrow.transform.localScale);
        Assert.False(bounce.enabled);
        Assert.False(dc.storePanel.activeSelf);
    }

    [Fact]
    public void TutorialPromptsFollowTheLastKeyPressedTheControllerPromptBouncesAndUseClosesThePanel()
    {
        GameObject tutorial = null, pad = null, keys = null;
        OpenMenu(() =>
        {
            tutorial = new GameObject("Tutorial Panel");
            tutorial.AddComponent<CloseBttnTutorial>().panel = tutorial;
            SpriteObjToggler prompts = Child<SpriteObjToggler>("Prompts", tutorial.transform);
            pad = Child<Image>("A Button", prompts.transform).gameObject;
            keys = Child<Image>("E Key", prompts.transform).gameObject;
            Set(prompts, "xboxCtrlSpriteObjs", new[] { pad });
            Set(prompts, "pcSpritesObjs", new[] { keys });
            SpriteBounce bounce = pad.AddComponent<SpriteBounce>();
            Set(bounce, "animateScale", true);
            Set(bounce, "isFixedScale", true);
            Set(bounce, "fixedScale", Vector3.one);
            bounce.minScale = 0.5f;
            bounce.maxScale = 1.5f;
            bounce.animTime = 0.5f;
        });

        // A key press shows the keyboard prompts and hides the pad's; a pad button does the
        // opposite.
        Tap(nameof(KeyCode.E));
        Assert.True(keys.activeSelf);
        Assert.False(pad.activeSelf);
        Tap(nameof(KeyCode.JoystickButton0));
        Assert.True(pad.activeSelf);
        Assert.False(keys.activeSelf);
        // Between 0.5 and 1.5 over 0.5 s, the scale reaches each end within a second.
        Assert.True(EngineHost.RunUntil(() => pad.transform.localScale.x > 1.49f, 1));
        Assert.True(EngineHost.RunUntil(() => pad.transform.localScale.x < 0.51f, 1));

        // Use closes the tutorial panel.
        Tap("Use");
        Assert.False(tutorial.activeSelf);
    }

    [Fact]
    public void ControllerSelectionScrollsTheListToKeepTheToggleInViewAndAClickOnNothingGivesTheSelectionBack()
    {
        ScrollRect list = null;
        RectTransform[] items = new RectTransform[10];
        OpenMenu(() =>
        {
            // UIRefocus on the event system puts back the last selection when it is cleared.
            GameObject.Find("EventSystem").AddComponent<UIRefocus>();
            // A 100 high view on a column of ten 40 high toggles, scrolled to the top.
            list = new GameObject("Dropdown List", typeof(RectTransform)).AddComponent<ScrollRect>();
            // The view spans y -50 to 50. The content's top-pivot at y 50 puts its top on the
            // view's top edge, and each item's centre sits at -20 - 40i below that.
            list.viewport = Child<RectTransform>("Viewport", list.transform);
            list.viewport.sizeDelta = new Vector2(200, 100);
            list.content = Child<RectTransform>("Content", list.viewport);
            list.content.sizeDelta = new Vector2(200, 400);
            list.content.pivot = new Vector2(0.5f, 1);
            list.content.localPosition = new Vector3(0, 50, 0);
            for (int i = 0; i < 10; i++)
            {
                items[i] = Child<Toggle>("Item " + i, list.content).GetComponent<RectTransform>();
                items[i].sizeDelta = new Vector2(200, 40);
                items[i].localPosition = new Vector3(0, -20 - 40 * i, 0);
            }
            list.gameObject.AddComponent<ScrollDropdown>();
            // ScrollDropdown is added before the list is hidden, so it starts working when the
            // list is opened.
            list.gameObject.SetActive(false);
        });
        // The list opens on its first item.
        EventSystem events = EventSystem.current;
        list.gameObject.SetActive(true);
        events.SetSelectedGameObject(items[0].gameObject);
        EngineHost.Frames(2);
        // Normalized position 1 is the top, where item 0 is already in view.
        Assert.Equal(1f, list.verticalNormalizedPosition, 3);

        // Down to item 7: its bottom comes to 0.3 of its height (12) over the bottom of the view.
        events.SetSelectedGameObject(items[7].gameObject);
        EngineHost.Frames(2);
        // -50 is the view's bottom edge, 12 the margin and 20 half the item's height, so the
        // item's centre ends at -18.
        Assert.Equal(-50 + 12 + 20, list.viewport.InverseTransformPoint(items[7].position).y, 2);

        // A click on nothing clears the selection; within four frames item 7 is selected again.
        events.SetSelectedGameObject(null);
        EngineHost.Frames(4);
        Assert.Same(items[7].gameObject, events.currentSelectedGameObject);

        // Going back to the first item scrolls the list up to the top again.
        events.SetSelectedGameObject(items[0].gameObject);
        EngineHost.Frames(2);
        Assert.Equal(1f, list.verticalNormalizedPosition, 3);
    }
}
