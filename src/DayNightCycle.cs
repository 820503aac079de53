using UnityEngine;

/// <summary>
/// Runs the island's day/night clock. The time of day goes from 0 to 1 over dayLength seconds
/// (0 = midnight, 0.5 = noon); night lasts from nightStart to dawn the next day. The events tell
/// the night spawner when night falls and when it ends.
/// </summary>
public class DayNightCycle : MonoBehaviour
{
    public delegate void StartNight();
    public static event StartNight startNightEvent;

    public delegate void FinishNight();
    public static event FinishNight finishNightEvent;

    [Header("Clock")]
    [Tooltip("Length of a whole day and night, in seconds")]
    public float dayLength = 600f;
    [Range(0f, 1f)][Tooltip("Current time of day: 0 midnight, 0.25 dawn, 0.5 noon")]
    public float timeOfDay = 0.3f;

    [Header("Night")]
    [Range(0f, 1f)] public float nightStart = 0.75f;
    [Range(0f, 1f)] public float dawn = 0.25f;

    [EasyEditor.ReadOnly]
    public bool isNight;

    void Update()
    {
        // Scaled time, so the clock stops while the game is paused.
        timeOfDay += Time.deltaTime / dayLength;
        if (timeOfDay >= 1f)
        {
            timeOfDay -= 1f;
        }

        bool night = timeOfDay >= nightStart || timeOfDay < dawn;
        if (night && !isNight)
        {
            isNight = true;
            if (startNightEvent != null)
            {
                startNightEvent();
            }
        }
        else if (!night && isNight)
        {
            isNight = false;
            if (finishNightEvent != null)
            {
                finishNightEvent();
            }
        }
    }
}
