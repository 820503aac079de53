/*
 * Keeps a settings menu's display, resolution, fullscreen, vSync and antialiasing widgets in step
 * with Unity's Screen, QualitySettings and the "UnitySelectMonitor" PlayerPrefs key. OnEnable
 * reads the current engine state into every widget. The public handlers are the path back, each
 * writing one setting to the engine. Dropdown indexes are tied to lists built here: a resolution
 * index is an index into Screen.resolutions, and an antialiasing index maps to a sample count
 * through two matching switches. Update closes open dropdowns when selection moves elsewhere, and
 * leaves the menu on Pause or Cancel.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

public class GraphicsSettings : MonoBehaviour {

    
    public Dropdown displayDropdown;
    public Toggle fullscreenToggle;
    public Dropdown resolutionDropdown;
    public Toggle vSyncToggle;
    public Dropdown antialiasingDropdown;
    public UIContainerComps uiComps;
    /// <summary>
    /// Option labels are rebuilt on each refresh and cleared first, so entries never pile up across
    /// enables.
    /// </summary>
    List<string> displayOptions = new List<string>();
    List<string> resolutionOptions = new List<string>();

    void OnEnable()
    {
        UpdateDisplayList();
        UpdateResolutionList();
        UpdateFullscreenToggle();
        UpdateVsyncToggle();
        UpdateAntialiasingList();
    }

    void Update()
    {
        // Selecting a dropdown item, which carries a Toggle, or the list's Scrollbar keeps lists
        // open. Once keyboard or pad selection lands on anything else, each open list is closed.
        if (EventSystem.current && EventSystem.current.currentSelectedGameObject && !EventSystem.current.currentSelectedGameObject.GetComponent<Toggle>() && !EventSystem.current.currentSelectedGameObject.GetComponent<Scrollbar>())
        {
            // A closed dropdown here has three children, so a count above that is taken to mean
            // its list is shown.
            if (resolutionDropdown.transform.childCount > 3)
            {
                resolutionDropdown.Hide();
            }
            if (displayDropdown.transform.childCount > 3)
            {
                displayDropdown.Hide();
            }
            if (antialiasingDropdown.transform.childCount > 3)
            {
                antialiasingDropdown.Hide();
            }
        }

    if (Input.GetButtonDown("Pause") || Input.GetButtonDown("Cancel"))
        {
            if (uiComps)
            {
                uiComps.ReturnFromSettings();
            }
            // A menu carrying CancelBttn stays active; any other menu closes itself here.
            if (gameObject.activeSelf && !GetComponent<CancelBttn>())
            {
                gameObject.SetActive(false);
            }
        }
    }

    void UpdateDisplayList()
    {
        displayDropdown.ClearOptions();
        displayOptions.Clear();

        for (int i = 0; i < Display.displays.Length; i++)
        {
            displayOptions.Add("Display " + (i+1));
        }

        displayDropdown.AddOptions(displayOptions);
        // An unset key defaults to the first display.
        displayDropdown.value = PlayerPrefs.GetInt("UnitySelectMonitor", 0);
    }

    void UpdateResolutionList()
    {
        resolutionDropdown.ClearOptions();
        resolutionOptions.Clear();

        // Entries keep the order of Screen.resolutions, so an option index is also a
        // Screen.resolutions index, which ResolutionChanged relies on.
        for (int i = 0; i < Screen.resolutions.Length; i++)
        {
            resolutionOptions.Add(Screen.resolutions[i].ToString());
           
        }

        resolutionDropdown.AddOptions(resolutionOptions);

        // In windowed mode no entry is picked to match the screen.
        if (Screen.fullScreen)
        {
            int newResolutionOption = -1;
            // Keeps the last entry with the current width and stops at the first entry whose width
            // and height both match. For example, entries 1280x720, 1920x1080 and 1920x1200 with a
            // current size of 1920x1200 set 1, then 2, and break at 2. With no width match at all,
            // the last entry is selected.
            for (int i = 0; i < Screen.resolutions.Length; i++)
            {
                if (Screen.resolutions[i].width == Screen.currentResolution.width)
                {
                    newResolutionOption = i;

                    if (Screen.resolutions[i].height == Screen.currentResolution.height)
                    {
                        break;
                    }
                }
            }
            if (newResolutionOption == -1)
            {
                resolutionDropdown.value = Screen.resolutions.Length-1;
            }
            else
            {
                resolutionDropdown.value = newResolutionOption;
            }
            
        }
    }

    void UpdateFullscreenToggle()
    {
        if (Screen.fullScreen)
        {
            fullscreenToggle.isOn = true;
        } else
        {
            fullscreenToggle.isOn = false;
        }
    }

    void UpdateVsyncToggle()
    {
        if (QualitySettings.vSyncCount == 0)
        {
            vSyncToggle.isOn = false;
        }
        else
        {
            vSyncToggle.isOn = true;
        }
    }

    void UpdateAntialiasingList()
    {
        // Sample counts 2, 4 and 8 map to indexes 1 to 3; 0 and any other value show index 0.
        // AntialiasingChanged applies the same mapping in reverse.
        switch (QualitySettings.antiAliasing)
        {
            case 2:
                antialiasingDropdown.value = 1;
                break;
            case 4:
                antialiasingDropdown.value = 2;
                break;
            case 8:
                antialiasingDropdown.value = 3;
                break;
            default:
                antialiasingDropdown.value = 0;
                break;
        }
    }

    
    public void FullscreenChanged()
    {
        Screen.fullScreen = fullscreenToggle.isOn;
    }

    public void DisplayChanged()
    {
        PlayerPrefs.SetInt("UnitySelectMonitor", displayDropdown.value);
        StartCoroutine(DisplayChangeResolution());
       
    }

    public void ResolutionChanged()
    {
        // Fullscreen is taken from the toggle rather than from Screen, and the refresh rate comes
        // from the chosen entry.
        Screen.SetResolution(Screen.resolutions[resolutionDropdown.value].width, Screen.resolutions[resolutionDropdown.value].height, fullscreenToggle.isOn, Screen.resolutions[resolutionDropdown.value].refreshRate);
    }

    public void ChangeQuality(int level)
    {
        QualitySettings.SetQualityLevel(level);
        // Each quality level carries its own vSync and antialiasing values, so both widgets are
        // reread after switching.
        UpdateVsyncToggle();
        UpdateAntialiasingList();
    }

    public void VsyncChanged()
    {
        if (vSyncToggle.isOn)
        {
            // 1 syncs to every vertical blank; 0 turns vSync off.
            QualitySettings.vSyncCount = 1;
        }
        else
        {
            QualitySettings.vSyncCount = 0;
        }
    }

    public void AntialiasingChanged()
    {
        switch (antialiasingDropdown.value)
        {
            case 1:
                QualitySettings.antiAliasing = 2;
                break;
            case 2:
                QualitySettings.antiAliasing = 4;
                break;
            case 3:
                QualitySettings.antiAliasing = 8;
                break;
            default:
                QualitySettings.antiAliasing = 0;
                break;
        }
    }

    /// <summary>
    /// When fullscreen, this applies a fixed size and waits one frame. It then rebuilds the
    /// resolution list, so the selection follows the screen state after the change.
    /// </summary>
    System.Collections.IEnumerator DisplayChangeResolution()
    {
        if (Screen.fullScreen)
        {
            Screen.SetResolution(1919, 1079, Screen.fullScreen);
        }
        yield return null;

        UpdateResolutionList();
    }

}
