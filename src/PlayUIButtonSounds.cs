using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Plays the hover, select and submit sounds for whichever button carries this component; every
/// handler skips playing when no AudioSource exists.
/// </summary>
public class PlayUIButtonSounds : MonoBehaviour, IEventSystemHandler, IPointerEnterHandler, ISelectHandler, ISubmitHandler {

    private AudioClip onselectedSfx;
    private AudioClip onsubmitSfx;
    [SerializeField]
    private AudioSource audioS;

    void Awake(){

        // If there is no AudioSource, then add one or the sound wont play
        if(!audioS){
            audioS = gameObject.AddComponent<AudioSource>();
            // A source added at runtime would otherwise play on awake, so it is switched off to
            // sound only from the handlers below.
            audioS.playOnAwake = false;
        }

        // Load the 2 standard UI sounds
        onselectedSfx = Resources.Load ("UIButtons_Sfx/menuButtonsHover") as AudioClip;
        // Both clips come from a Resources folder; if a path is wrong the "as" cast leaves the
        // clip null.
        onsubmitSfx = Resources.Load ("UIButtons_Sfx/menuButtonsSubmit") as AudioClip;
    }

    #region Play ButtonSfx
    // If the menu buttons are navigated with a controller, play the sound
	public void OnSelect (BaseEventData eventData){
            if(audioS)
                audioS.PlayOneShot (onselectedSfx);
	}

    // If the menu buttons are submitted, play the sound
	public void OnSubmit (BaseEventData eventData){
        if(audioS)
            audioS.PlayOneShot (onsubmitSfx);
	}

    // If the menu buttons are hovered with the cursor, play the sound
    public void OnPointerEnter(PointerEventData eventData){
        if(audioS)
            audioS.PlayOneShot (onselectedSfx);
    }
    #endregion
}
