using UnityEngine;

/// <summary>
/// Pauses and resumes the game on the "Pause" or "Cancel" button by stopping scaled time.
/// Listeners hear pauseEnemiesEvent on both, and toggle their own state.
/// </summary>
public class SimplePause : MonoBehaviour
{
    public delegate void PauseEnemies();
    public static event PauseEnemies pauseEnemiesEvent;

    [EasyEditor.ReadOnly]
    public bool isPaused;

    void Update()
    {
        if (Input.GetButtonDown("Pause") || Input.GetButtonDown("Cancel"))
        {
            isPaused = !isPaused;
            Time.timeScale = isPaused ? 0f : 1f;

            if (pauseEnemiesEvent != null)
            {
                pauseEnemiesEvent();
            }
        }
    }
}
