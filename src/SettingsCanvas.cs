/*
 * Keeps the settings panel's sliders and toggles in step with SaveSystem and pushes their values
 * into the game. On Awake it finds the database, audio handler, mixer and the camera parent's
 * SmoothMouseLook. LoadSettings then fills the controls from SaveSystem, and ApplySettings writes
 * them to the mixer, mouse look and player. Pressing Pause or Cancel saves, hands focus back to
 * UIContainerComps and hides the panel. SettingsSlider components call SelectableEffect and
 * DeselectableEffect to highlight the label of the control that has focus.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class SettingsCanvas : MonoBehaviour
{
    /// <summary>
    /// Found by the Database tag in Awake; when it is absent, ApplySettings leaves bullet time
    /// untouched.
    /// </summary>
    DatabaseComponents dataComps;

    [Header("Setttings Texts")]
    public Text masterVol_text;
    public Text trackVol_text;
    public Text sfxVol_text;
    public Text lookSensibility_text;
    public Text invertAxis_text;
    public Text bulletTime_text;

    [Tooltip("Asssign the ON deselected color for the slider's text")]
    public Color textUnselected;
    [Tooltip("Asssign the ON selected color for the slider's text")]
    public Color textSelected;

    [Header("Settings Canvas Sliders")]
    public Slider masterVol_Slider;
    public Slider trackVol_Slider;
    public Slider sfxVol_Slider;
    public Slider lookSensibility_Slider;
    public Toggle invertAxis_Toggle;
    public Toggle bulletTime_Toggle;

    /// <summary>
    /// Optional; when it is unset, closing the panel does not restore the pause buttons.
    /// </summary>
    [SerializeField] UIContainerComps uiComps;
    [SerializeField] AudioHandler audio_handler;

    // audio mixer
    [SerializeField] AudioMixer mixer;

    /// <summary>
    /// Null when the main camera has no parent or the parent lacks SmoothMouseLook; ApplySettings
    /// then skips sensitivity and axis inversion.
    /// </summary>
    SmoothMouseLook mouseHandler;

    void Awake()
    {
        // Lookups only fill references that were not already assigned in the inspector.
        if (dataComps == null && GameObject.FindGameObjectWithTag("Database"))
        {
            dataComps = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>();
        }

        if (GameObject.FindGameObjectWithTag("AudioHandler"))
        {
            if (audio_handler == null)
            {
                audio_handler = GameObject.FindGameObjectWithTag("AudioHandler").GetComponent<AudioHandler>();
            }
            // The mixer is taken from the handler only when an AudioHandler-tagged object exists,
            // so an inspector-assigned handler on its own does not supply it.
            if (mixer == null)
            {
                mixer = audio_handler.mixer;
            }
        }

        // stuff for smoote mouse look
        if (Camera.main.transform.parent)
        {
            mouseHandler = Camera.main.transform.parent.GetComponent<SmoothMouseLook>();
        }

        // Loading runs last so that ApplySettings sees the references found above.
        LoadSettings();
    }

    void Update()
    {
        // Either button closes the panel, and settings are saved first so the final slider values
        // are applied and stored before the object is disabled and Update stops running.
        if (Input.GetButtonDown("Pause") || Input.GetButtonDown("Cancel"))
        {
            SaveSettings();
            if (uiComps)
            {
                uiComps.ReturnFromSettings();
            }

            if (gameObject.activeSelf)
            {
                gameObject.SetActive(false);
            }
        }
    }

    public void LoadSettings()
    {
        // The four sliders must be assigned; only the two toggles are optional and null-checked.
        masterVol_Slider.value = SaveSystem.GetMasterVolume();
        trackVol_Slider.value = SaveSystem.GetTrackVolume();
        sfxVol_Slider.value = SaveSystem.GetSfxVolume();
        lookSensibility_Slider.value = SaveSystem.GetLookSensibility();

        if (invertAxis_Toggle)
        {
            invertAxis_Toggle.isOn = SaveSystem.GetInvertAxis();
        }
        if (bulletTime_Toggle)
        {
            bulletTime_Toggle.isOn = SaveSystem.GetBulletTime();
        }

        // Applies the freshly loaded values so the mixer, mouse look and player match them from
        // the start.
        ApplySettings();
    }
    // save all settings from sliders

    public void SaveSettings()
    {
        // Applies before persisting, so what is stored always matches what is in effect.
        ApplySettings();

        SaveSystem.SetMasterVolume(masterVol_Slider.value);
        SaveSystem.SetTrackVolume(trackVol_Slider.value);
        SaveSystem.SetSfxVolume(sfxVol_Slider.value);
        SaveSystem.SetLookSensibility(lookSensibility_Slider.value);

        if (invertAxis_Toggle)
        {
            SaveSystem.SetInvertAxis(invertAxis_Toggle.isOn);
        }
        if (bulletTime_Toggle)
        {
            SaveSystem.SetBulletTime(bulletTime_Toggle.isOn);
        }
    }
// aplly all sliders values to the audiomixer
// invert Axis and buillet time
    public void ApplySettings()
    {
        // A slider at its minimum sends -80, the floor of a Unity mixer volume, which mutes the
        // group. Any other value is passed straight through, so each slider's range must use the
        // units of the exposed parameter. Example: with minValue -40, a value of -40 sends -80,
        // but -39 stays -39.
        if (masterVol_Slider.value == masterVol_Slider.minValue)
        {
            mixer.SetFloat("masterVol", -80);
        }
        else
        {
            mixer.SetFloat("masterVol", masterVol_Slider.value);
        }

        if (trackVol_Slider.value == trackVol_Slider.minValue)
        {
            mixer.SetFloat("trackVol", -80);
        }
        else
        {
            mixer.SetFloat("trackVol", trackVol_Slider.value);
        }

        if (sfxVol_Slider.value == sfxVol_Slider.minValue)
        {
            mixer.SetFloat("sfxVol", -80);
        }
        else
        {
            mixer.SetFloat("sfxVol", sfxVol_Slider.value);
        }

        // Sensitivity is copied as the raw slider value; inversion is set only when the toggle
        // exists.
        if (mouseHandler)
        {
            mouseHandler.sensitivity = lookSensibility_Slider.value;
            if (invertAxis_Toggle)
            {
                mouseHandler.invertVerticalLook = invertAxis_Toggle.isOn;
            }
        }
        // Needs dataComps.player_ref to be set whenever the database component is found.
        if (dataComps && bulletTime_Toggle)
        {
            dataComps.player_ref.allowBulletTime = bulletTime_Toggle.isOn;
        }
    }

    /// <summary>
    /// Highlights the label of the focused control by switching it to textSelected and enabling an
    /// Outline, which each label's object must carry; values outside the six cases do nothing.
    /// </summary>
    public void SelectableEffect(SettingsElement element)
    {
        switch (element)
        {
            case SettingsElement.MasterVolume:
                masterVol_text.color = textSelected;
                masterVol_text.gameObject.GetComponent<Outline>().enabled = true;
                break;
            case SettingsElement.MusicVolume:
                trackVol_text.color = textSelected;
                trackVol_text.gameObject.GetComponent<Outline>().enabled = true;
                break;
            case SettingsElement.SfxVolume:
                sfxVol_text.color = textSelected;
                sfxVol_text.gameObject.GetComponent<Outline>().enabled = true;
                break;
            case SettingsElement.LookSensibility:
                lookSensibility_text.color = textSelected;
                lookSensibility_text.gameObject.GetComponent<Outline>().enabled = true;
                break;
            case SettingsElement.InvertAxis:
                invertAxis_text.color = textSelected;
                invertAxis_text.gameObject.GetComponent<Outline>().enabled = true;
                break;
            case SettingsElement.BulletTime:
                bulletTime_text.color = textSelected;
                bulletTime_text.gameObject.GetComponent<Outline>().enabled = true;
                break;
        }
    }

    /// <summary>
    /// Reverses SelectableEffect by restoring textUnselected and disabling the Outline.
    /// </summary>
    public void DeselectableEffect(SettingsElement element)
    {
        switch (element)
        {
            case SettingsElement.MasterVolume:
                masterVol_text.color = textUnselected;
                masterVol_text.gameObject.GetComponent<Outline>().enabled = false;
                break;
            case SettingsElement.MusicVolume:
                trackVol_text.color = textUnselected;
                trackVol_text.gameObject.GetComponent<Outline>().enabled = false;
                break;
            case SettingsElement.SfxVolume:
                sfxVol_text.color = textUnselected;
                sfxVol_text.gameObject.GetComponent<Outline>().enabled = false;
                break;
            case SettingsElement.LookSensibility:
                lookSensibility_text.color = textUnselected;
                lookSensibility_text.gameObject.GetComponent<Outline>().enabled = false;
                break;
            case SettingsElement.InvertAxis:
                invertAxis_text.color = textUnselected;
                invertAxis_text.gameObject.GetComponent<Outline>().enabled = false;
                break;

            case SettingsElement.BulletTime:
                bulletTime_text.color = textUnselected;
                bulletTime_text.gameObject.GetComponent<Outline>().enabled = false;
                break;
        }
    }
}
