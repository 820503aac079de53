/*
 * Plays player sound effects chosen by index, plus UI hover and use sounds. Setting PlaySfx plays
 * the clip cached in sfx. If that slot is empty, it first loads the clip from Resources into the
 * slot, growing the array when the index is past its end, so later calls reuse the clip. Start
 * fills in missing audio sources from this object or from a child named UIAudioSource, and loads
 * the two standard UI clips.
 */
using UnityEngine;

public class PlayerSpeaker : MonoBehaviour
{
    [SerializeField]
    AudioSource audio;
    [SerializeField]
    AudioSource uiAudio;
    [SerializeField]
    AudioClip[] sfx;

    /// <summary>
    /// Volume scale passed to PlayOneShot only for clips played through PlaySfx. PlayUISfx and
    /// PlayMenuUIfx use 1 instead.
    /// </summary>
    [Range(0, 1)]
    public float volume;

    [Header("PlaySfx by number")]
    public int playSfx;

    /// <summary>
    /// Assigning this property plays a sound as a side effect. Assigning playSfx directly only
    /// stores the index.
    /// </summary>
    public int PlaySfx
    {
        get { return playSfx; }

        set
        {
            playSfx = value;

            // The length check comes first so sfx is never indexed past its end. The clip test
            // catches a slot that is still empty.
            if (playSfx < sfx.Length && sfx[playSfx])
            {
                audio.PlayOneShot(sfx[playSfx], volume);
            }
            else
            {
                CheckForAudioInResources();

                if (sfx[playSfx])
                {
                    audio.PlayOneShot(sfx[playSfx], volume);
                }
            }
        }
    }

    [Header("Special Sfx")]
    public AudioClip purchaseSound;
    public AudioClip incomingSfx;
    public AudioClip hungerReachedZero;
    public AudioClip toggleHotbarItems;
    public AudioClip toggleHotbarWeapons;
    public AudioClip discardCraftingMaterialFromSlot;

    [Header("UI sfx loaded from resources Audio/Player/Resources/UIButtons_Sfx")]
    public AudioClip standardHover;
    public AudioClip standardUse;

    private void Start()
    {
        if (audio == null)
        {
            audio = gameObject.GetComponent<AudioSource>();
        }

        if (!uiAudio)
        {
            // The loop does not stop at a match, so if several children are named UIAudioSource,
            // the last one that has an AudioSource is used.
            for (int i = 0; i < transform.childCount; i++)
            {
                if (transform.GetChild(i).name == "UIAudioSource" &&
                    transform.GetChild(i).GetComponent<AudioSource>())
                {
                    uiAudio = transform.GetChild(i).GetComponent<AudioSource>();
                }
            }
        }

        // These loads replace any clips set in the Inspector for these two fields.
        standardHover = Resources.Load("UIButtons_Sfx/standardHover") as AudioClip;
        standardUse = Resources.Load("UIButtons_Sfx/standardUse") as AudioClip;
    }

    void CheckForAudioInResources()
    {
        // An index inside the array only fills its own slot. An index past the end first grows the
        // array to playSfx + 1. For example, index 6 with a 4-slot array resizes it to 7 slots
        // before loading.
        if (playSfx < sfx.Length)
        {
            SfxResourceChecker();
        }

        if (playSfx >= sfx.Length)
        {
            // The array grows to hold the index and keeps the clips already cached in sfx.
            System.Array.Resize(ref sfx, playSfx + 1);
            SfxResourceChecker();
        }
    }

    void SfxResourceChecker()
    {
        // Only indices 0 to 6 have a Resources path. Any other index leaves its empty slot
        // unchanged, so nothing plays for it.
        switch (playSfx)
        {
            case 0:
                sfx[0] = Resources.Load("UseItemsSfx/jumpPadAirtype_1") as AudioClip;
                break;

            case 1:
                sfx[1] = Resources.Load("UseItemsSfx/Eat_crunch_sfx") as AudioClip;
                break;

            case 2:
                sfx[2] = Resources.Load("UseItemsSfx/drink_sfx") as AudioClip;
                break;

            case 3:
                sfx[3] = Resources.Load("UseItemsSfx/useWoodArmor_sfx") as AudioClip;
                break;

            case 4:
                sfx[4] = Resources.Load("UseItemsSfx/useHelmet_Sfx") as AudioClip;
                break;

            case 5:
                sfx[5] = Resources.Load("UseItemsSfx/bodyArmor_Sfx") as AudioClip;
                break;

            case 6:
                sfx[6] = Resources.Load("UseItemsSfx/heavyArmor_sfx") as AudioClip;
                break;
        }
    }

    public void PlayUISfx(AudioClip audioclip)
    {
        // Records the last clip passed in as incomingSfx. The clip plays on the main source at
        // full volume, not on uiAudio.
        incomingSfx = audioclip;
        audio.PlayOneShot(audioclip, 1);
    }

    public void PlayMenuUIfx(UIHoverAndUse type)
    {

        switch (type)
        {
            case UIHoverAndUse.Hover:

                // Skips silently when Start found no UI source or the clip failed to load.
                if (uiAudio && standardHover)
                {
                    uiAudio.PlayOneShot(standardHover, 1);
                }

                break;

            case UIHoverAndUse.Use:

                if (uiAudio && standardUse)
                {
                    uiAudio.PlayOneShot(standardUse, 1);
                }

                break;
        }
    }
}
