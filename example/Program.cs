using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: loads the main menu scene, runs its frames, presses the menu button named on the
/// command line (continue or new), runs on until the next scene has loaded, and prints what the
/// game logged and the scene it reached.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string button = args.Length > 0 ? args[0].ToLowerInvariant() : "continue";
        if (button != "continue" && button != "new")
        {
            Console.Error.WriteLine("usage: Example [continue|new]");
            return 2;
        }

        MainMenuScene.Register();
        EngineHost.LoadScene(MainMenuScene.Menu);
        EngineHost.Frames(5);

        string name = button == "continue" ? "ContinueButton" : "NewGameButton";
        Button pressed = GameObject.Find("Canvas").transform.Find(name).GetComponent<Button>();
        Console.WriteLine("Pressing " + name + (pressed.gameObject.activeInHierarchy ? "" : " (hidden on the menu)"));
        pressed.onClick.Invoke();

        bool left = EngineHost.RunUntil(() => SceneManager.GetActiveScene().name != MainMenuScene.Menu, 60f);
        Console.WriteLine("--- the game logged ---");
        foreach (string line in EngineHost.Logs) Console.WriteLine(line);
        Console.WriteLine("--- scene reached: " + SceneManager.GetActiveScene().name + (left ? "" : " (still on the menu)"));
        return left ? 0 : 1;
    }
}
