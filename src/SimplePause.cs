using UnityEngine;

/// <summary>
/// The scene's pause: TogglePause stops or resumes scaled time. Listeners hear pauseEnemiesEvent on
/// every toggle, and toggle their own state. The pause menu (FPSPlayer.TogglePause) drives it.
/// </summary>
public class SimplePause : MonoBehaviour
{
    public delegate void PauseEnemies();
    public static event PauseEnemies pauseEnemiesEvent;

    [EasyEditor.ReadOnly]
    public bool isPaused;

    public void TogglePause()
    {
        isPaused = !isPaused;
        Time.timeScale = isPaused ? 0f : 1f;

        if (pauseEnemiesEvent != null)
        {
            pauseEnemiesEvent();
        }
    }

    /// <summary>
    /// Time scale outlives the scene: leaving it paused (restart or quit from the pause menu) must
    /// not stop the next one.
    /// </summary>
    void OnDestroy()
    {
        if (isPaused)
        {
            Time.timeScale = 1f;
        }
    }
}
