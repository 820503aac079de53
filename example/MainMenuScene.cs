/*
 * Builds the main menu scene in code and registers it with EngineHost under the menu scene name.
 * Build creates the canvas, the two menu buttons and two hidden panels, hands them to a
 * NewGamePanel and a MainMenuManager, and wires each button's click to its handler. Register must
 * run before the menu scene is loaded, as Program does. Each build makes a fresh set of objects.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The main menu scene as the engine would load it: the objects that MainMenuManager and
/// NewGamePanel find or are given, with the buttons' handlers wired as the scene wires them.
/// </summary>
public static class MainMenuScene
{
    /// <summary>
    /// Program treats the menu as left once the active scene's name differs from Menu. The two
    /// first-level names also go to MainMenuManager.
    /// </summary>
    public const string Menu = "menu_test", FirstLevel = "island_1", CompletedFirstLevel = "island_1_plus";
    public static readonly string[] BuildScenes = { "logos", Menu, FirstLevel, CompletedFirstLevel, "island_2" };

    public static void Register()
    {
        EngineHost.SetScenes(BuildScenes);
        EngineHost.RegisterScene(Menu, () => Build());
    }

    public static MainMenuManager Build()
    {
        EventSystem events = new GameObject("EventSystem").AddComponent<EventSystem>();
        Transform canvas = new GameObject("Canvas").transform;
        Button continueButton = Child<Button>(canvas, "ContinueButton");
        Button newGameButton = Child<Button>(canvas, "NewGameButton");

        GameObject loadingPanel = new GameObject("LoadingPanel");
        loadingPanel.transform.SetParent(canvas);
        // An inactive panel keeps its children inactive in the hierarchy too, so the slider and
        // the confirm buttons start hidden along with it.
        loadingPanel.SetActive(false);
        Slider slider = Child<Slider>(loadingPanel.transform, "ProgressSlider");

        GameObject confirmPanel = new GameObject("ConfirmPanel");
        confirmPanel.transform.SetParent(canvas);
        confirmPanel.SetActive(false);
        Child<Text>(confirmPanel.transform, "Question").text = "Start a new game? Your progress will be lost.";
        Button cancel = Child<Button>(confirmPanel.transform, "CancelButton");
        Button confirm = Child<Button>(confirmPanel.transform, "ConfirmButton");
        NewGamePanel panel = confirmPanel.AddComponent<NewGamePanel>();
        panel.eventSystem = events;
        panel.cancelButton = cancel.gameObject;
        panel.newGameMainMenuButton = newGameButton.gameObject;

        MainMenuManager menu = new GameObject("MainMenuManager").AddComponent<MainMenuManager>();
        menu.newGameFirstLevel = FirstLevel;
        menu.newGameCompletedFirstLevel = CompletedFirstLevel;
        menu.loadingPanel = loadingPanel;
        menu.progressSlider = slider;
        menu.continueButton = continueButton.gameObject;
        menu.confirmPanel = confirmPanel;

        // Program presses a button by invoking its onClick, so these listeners are its only path
        // into the menu code.
        continueButton.onClick.AddListener(menu.PlayButton);
        newGameButton.onClick.AddListener(menu.NewGameButton);
        cancel.onClick.AddListener(panel.Cancel);
        confirm.onClick.AddListener(menu.StartNewGame);
        return menu;
    }

    /// <summary>
    /// The names matter: Program finds the buttons under "Canvas" by these names with
    /// transform.Find.
    /// </summary>
    static T Child<T>(Transform parent, string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        return go.AddComponent<T>();
    }
}
