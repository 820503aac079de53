/*
 * Holds the HUD and pause-menu references and runs the pause-menu flow and the level-start
 * transition. Settings, Graphics and Restart each open their sub-panel, point the EventSystem at
 * its first control and grey out the five pause buttons, and ReturnFromSettings undoes that. The
 * scene methods reload or leave the level. Start briefly shows the settings panel, then slides the
 * transition grid's children right over animTime before hiding the grid.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIContainerComps : MonoBehaviour
{
    [Header("Level up "), Space(10)]
    public GameObject levelUp_obj;
    public Image levelUp_abilityIcon;

    [Header("Crafted an Item!"), Space(10)]
    public GameObject craftedItems_Obj;
    public Image item_icon;

    [Space(10), Header("Pause Panel and buttons ")]
    public GameObject pausePanel;
    public GameObject resumeButton;
    public GameObject restartButton;
    public GameObject settingsButton;
    public GameObject graphicsButton;
    public GameObject quitButton;

    [SerializeField]
    private string mainMenuName;
    private string tempString;

    [Space(10), Header("Restart Panel")]
    public GameObject restartCheckpoint;
    public GameObject panelRestart;

    [Header("Settings Panel")]
    [Space(10)]
    public GameObject masterVolumeSlider;
    public GameObject panelSettings;

    [Header("Graphics Panel")]
    [Space(10)]
    public GameObject displayDropdown;
    public GameObject panelGraphics;

    private DatabaseComponents dataComps;

    [Header("Loading bar")]
    public GameObject loadingPanel;
    public Slider loadingSlider;

    [Header("Recipe Popup")]
    public GameObject recipePopup;

    [Header("Store Popups")]
    public GameObject storePopup_Main;
    public GameObject storePopup_Purchase;
    public GameObject storePopup_NotEnoughGold;
    public GameObject storePopup_Upgrade;
    public GameObject storePopup_alreadyMaxAmmo;
    public GameObject storePopup_itemMaxStack;

    /// <summary>
    /// Holds one random speed factor between 2 and 5 for each transition child, indexed like the
    /// children.
    /// </summary>
    float[] cubeArray;
    public Sprite[] transitionSprites;
    public GameObject transition;
    public Image spiral;
    public float animTime;
    public float animSpeed;


    private void Awake()
    {
        // Found by name rather than by tag; an object named Database with DatabaseComponents must
        // exist, because the result is dereferenced directly.
        dataComps = GameObject.Find("Database").GetComponent<DatabaseComponents>();
    }

    public void Resume()
    {
        dataComps.player_ref.TogglePause();
    }

    public void SettingsBtn()
    {
        panelSettings.SetActive(true);
        // Setting firstSelectedGameObject and then resetting through the inventory's helper gives
        // controller navigation a starting point inside the new panel.
        dataComps.inv_ref.eventSystem.firstSelectedGameObject = masterVolumeSlider;
        dataComps.inv_ref.eventSystem.UpdateModules();
        dataComps.inv_ref.ResetEventSystem();

        // grey all options out
        resumeButton.GetComponent<Button>().interactable = false;
        restartButton.GetComponent<Button>().interactable = false;
        settingsButton.GetComponent<Button>().interactable = false;
        graphicsButton.GetComponent<Button>().interactable = false;
        quitButton.GetComponent<Button>().interactable = false;
    }

    public void GraphicsBtn()
    {
        panelGraphics.SetActive(true);
        dataComps.inv_ref.eventSystem.firstSelectedGameObject = displayDropdown;
        dataComps.inv_ref.eventSystem.UpdateModules();
        dataComps.inv_ref.ResetEventSystem();

        // grey all options out
        resumeButton.GetComponent<Button>().interactable = false;
        restartButton.GetComponent<Button>().interactable = false;
        settingsButton.GetComponent<Button>().interactable = false;
        graphicsButton.GetComponent<Button>().interactable = false;
        quitButton.GetComponent<Button>().interactable = false;
    }

    public void RestartBtn()
    {
        panelRestart.SetActive(true);
        dataComps.inv_ref.eventSystem.firstSelectedGameObject = restartCheckpoint;
        dataComps.inv_ref.eventSystem.UpdateModules();
        dataComps.inv_ref.ResetEventSystem();

        // grey all options out
        resumeButton.GetComponent<Button>().interactable = false;
        restartButton.GetComponent<Button>().interactable = false;
        settingsButton.GetComponent<Button>().interactable = false;
        graphicsButton.GetComponent<Button>().interactable = false;
        quitButton.GetComponent<Button>().interactable = false;
    }

    /// <summary>
    /// Called by SettingsCanvas when it closes; it returns focus to Resume and re-enables the
    /// buttons that the three panel methods disabled. It does not hide any panel itself.
    /// </summary>
    public void ReturnFromSettings()
    {
        dataComps.inv_ref.eventSystem.firstSelectedGameObject = resumeButton;
        dataComps.inv_ref.eventSystem.UpdateModules();
        dataComps.inv_ref.ResetEventSystem();

        // un-grey buttons
        resumeButton.GetComponent<Button>().interactable = true;
        restartButton.GetComponent<Button>().interactable = true;
        settingsButton.GetComponent<Button>().interactable = true;
        graphicsButton.GetComponent<Button>().interactable = true;
        quitButton.GetComponent<Button>().interactable = true;
    }
    public void SaveSettings()
    {

    }

    public void RestartCheckPoint()
    {
        SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().buildIndex);
    }

    public void RestartLevel()
    {
        // Clears the saved checkpoint status before reloading, whereas RestartCheckPoint reloads
        // the same scene as it is.
        SaveSystem.SetCheckpointStatus(0);
        SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().buildIndex);
    }

    public void QuitToMainMenu()
    {
        SceneManager.LoadSceneAsync(mainMenuName);
    }

    //----------------------------------------------------


    private void OnValidate()
    {
        // Editor hook, so sprite changes made in the inspector show on the grid at once.
        FillGrid();
    }

    /// <summary>
    /// Sprite i goes to child i of transition and null entries are skipped; transition needs at
    /// least as many children as there are sprites, each with an Image.
    /// </summary>
    public void FillGrid()
    {
        for (int i = 0; i < transitionSprites.Length; i++)
        {
            if (transitionSprites[i])
            {
                transition.transform.GetChild(i).GetComponent<Image>().sprite = transitionSprites[i];
            }
        }
    }


    void Start()
    {
        // Activating the settings panel for one frame lets its components run Awake and OnEnable
        // before it is hidden again.
        StartCoroutine(LoadSettings());
        transition.SetActive(true);
        spiral.gameObject.SetActive(true);

        cubeArray = new float[transition.transform.childCount];
        for (int i = 0; i < cubeArray.Length; i++)
        {
            cubeArray[i] = Random.Range(2f, 5f);
        }

        StartCoroutine(StartEffectCo());
    }

    IEnumerator LoadSettings()
    {
        panelSettings.SetActive(true);
        yield return null;
        panelSettings.SetActive(false);
    }

    IEnumerator StartEffectCo()
    {
        // Runs once per frame, with each pass starting its successor after the yield, so animTime
        // counts down by real frame time and is used up; a second run needs it reset.
        animTime -= Time.deltaTime;
        for (int i = 0; i < transition.transform.childCount; i++)
        {
            // Child i starts moving once animTime falls below 1 + (i mod 16)/16 * 2, so within
            // each run of 16 children the later ones start earlier. Example: i 0 waits until 1, i
            // 8 moves below 2, i 15 below 2.875, and i 16 again below 1.
            if (animTime < 1 + (i % 16f) / 16f * 2)
            {
                // Moves right in its local space at animSpeed times its own random factor.
                transition.transform.GetChild(i).Translate((Vector2.right) * Time.deltaTime * animSpeed * cubeArray[i]);
            }
        }

        if (animTime > 0f)
        {
            yield return null;
            StartCoroutine(StartEffectCo());
        }
        else
        {
            // Hidden when the countdown reaches zero; children that moved are not put back.
            transition.SetActive(false);
        }
    }
}
