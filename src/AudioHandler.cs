/*
 * Sets a mixer snapshot once at start and swaps MasterAudio playlist clips between combat and
 * exploration music. Start maps the snapshot enum value chosen in the Inspector to the mixer
 * snapshot with the same name and applies it at once. PlayerSpotted and Update share the timeout
 * field: each sighting restarts the countdown, and when the countdown runs out Update switches
 * back to exploration music.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.Audio;

public enum Snapshot
{
    Default,
    Menu,
    Tropical,
    Desert,
    Water,
    Mountains,
    LSD,
    Ancient,
    Dinosaur,
    HellDungeon,
    Egyptian,
    Epic1
};

public class AudioHandler : MonoBehaviour
{
    /// <summary>
    /// Read only in Start, so changing it later in play does not change the mixer.
    /// </summary>
    public Snapshot snapshot;

    // Mixer and Snapshot control
    public AudioMixer mixer;

    // Audio Sources
    public AudioSource ambienceSource;
    public AudioSource explorationMusicSource;
    public AudioSource combatAudioSource;

    // combat music switching
    float timeout;
    /// <summary>
    /// Seconds without a sighting before exploration music returns. Each PlayerSpotted call resets
    /// the countdown to this value.
    /// </summary>
    public float CombatMusicTimeout = 5f;

    private void Start()
    {
        switch (snapshot)
        {
            case Snapshot.Default:
                // TransitionTo(0) switches to the snapshot at once, with no blend time.
                mixer.FindSnapshot("Default").TransitionTo(0);
                break;

            case Snapshot.Menu:
                mixer.FindSnapshot("Menu").TransitionTo(0);
                break;

            case Snapshot.Tropical:
                mixer.FindSnapshot("Tropical").TransitionTo(0);
                break;

            case Snapshot.Desert:
                mixer.FindSnapshot("Desert").TransitionTo(0);
                break;

            case Snapshot.Water:
                mixer.FindSnapshot("Water").TransitionTo(0);
                break;

            case Snapshot.Mountains:
                mixer.FindSnapshot("Mountains").TransitionTo(0);
                break;

            case Snapshot.LSD:
                mixer.FindSnapshot("LSD").TransitionTo(0);
                break;

            case Snapshot.Ancient:
                mixer.FindSnapshot("Ancient").TransitionTo(0);
                break;

            case Snapshot.Dinosaur:
                mixer.FindSnapshot("Dinosaur").TransitionTo(0);
                break;

            case Snapshot.HellDungeon:
                mixer.FindSnapshot("HellDungeon").TransitionTo(0);
                break;

            case Snapshot.Egyptian:
                mixer.FindSnapshot("Egyptian").TransitionTo(0);
                break;

            case Snapshot.Epic1:
                mixer.FindSnapshot("Epic1").TransitionTo(0);
                break;
        }
    }

    void Update()
    {
        // A timeout at or below zero means no combat countdown is running, so nothing happens this
        // frame.
        if (timeout > 0f)
        {
            timeout -= Time.deltaTime;
            // This is true only on the frame the countdown drops below zero. Later frames fail the
            // outer check, so PlayerMissed runs once per combat spell.
            if (timeout < 0f)
            {
                PlayerMissed();
            }
        }
    }

    public void PlayerSpotted()
    {
        // The combat clip starts only when no countdown is running, so repeated sightings during
        // combat do not restart the track. For example, a sighting with 2s left just resets the
        // countdown to 5.
        if (timeout <= 0f)
        {
            MasterAudio.TriggerPlaylistClip("Combat");
        }
        timeout = CombatMusicTimeout;
    }

    public void PlayerMissed()
    {
        MasterAudio.TriggerPlaylistClip("Exploration");
    }
}
