using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using EasyEditor;

public class MainMenuManager : MonoBehaviour {

    [Header("Write down the first level to load with a new game")]
    public string newGameFirstLevel;
    [Header("Write down the first level to load when starting a new game after completing")]
    public string newGameCompletedFirstLevel;
    [Header("Level to load if it is not first time")]
    public string currentLevelToLoad;
    [Header("Loading Panel and Slider")]
    public GameObject loadingPanel;
    public Slider progressSlider;
    [Header("Continue Button")]
    public GameObject continueButton;

    [Header("New Game Confirmation Panel")]
    public GameObject confirmPanel;

    EventSystem eventSystem;
    [HideInInspector]
    public bool activeOnce = false;

    /// <summary>
    /// The continue button is hidden only for a fresh player who has never completed the game.
    /// </summary>
    private void Awake()
    {
        eventSystem = GameObject.Find("EventSystem").GetComponent<EventSystem>();
        //Check two statements to activate or not continue button based on the if it is the first time playing
        if (SaveSystem.IsFirstTime() && !SaveSystem.GetGameCompleted())
        {
            continueButton.SetActive(false);
        }
        else
        {
            continueButton.SetActive(true);
        }
    }

    void Start () {
        //Sets levelToLoad depending on playprefs and if it is the first time
        LoadCurrentLevel();
        //Unlock cursor if its inside easy level (cursor lock has been changed throughout the game)
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }

    /// <summary>
    /// New game plus starts at newGameCompletedFirstLevel; with a save present, the saved level is
    /// loaded and continue gets focus.
    /// </summary>
    private void LoadCurrentLevel()
    {
        //If it is the first time playing
        if (SaveSystem.IsFirstTime())
        {
            //Load other first level of new game play if player has already completed the game (NEW GAME PLUS)
            if(SaveSystem.GetGameCompleted())
            {
                currentLevelToLoad = newGameCompletedFirstLevel;
            }
            //Load normal first level
            else
            {
                currentLevelToLoad = newGameFirstLevel;
            }
        }
        else
        {
            //Load player saved level
            currentLevelToLoad = SaveSystem.GetCurrentLevelName();
            //Set continue to active
            eventSystem.SetSelectedGameObject(continueButton);
        }
    }

    /// <summary>
    /// Load last current level with progress bar in game and set playerprefs pertinent values
    /// </summary>
    public void PlayButton()
    {
        //To avoid playing more than once in case of double click
        if (!activeOnce)
        {
            //If it is the first time playing after completing the game, set NEW GAME PLUS STARTED
            if (SaveSystem.IsFirstTime() && SaveSystem.GetGameCompleted())
            {
                // Marks new game plus when a player who finished the game starts playing again
                // from the beginning.
                SaveSystem.SetNewGamePlusStarted();
            }
            //Load game
            StartCoroutine(LoadLevelProgressBar());
        }
        //Do only once
        activeOnce = true;
        
        
    }

    /// <summary>
    /// Starts a new game (or the continue if it is the first time playing)
    /// </summary>
    public void NewGameButton()
    {
        // A fresh player skips the confirmation, since there is nothing to lose.
        if(SaveSystem.IsFirstTime() && !SaveSystem.GetGameCompleted())
        {
            StartNewGame();
        }
        else
        {
            confirmPanel.SetActive(true);
            confirmPanel.GetComponent<NewGamePanel>().ConfirmationMenuSetFirstSelected();
        }
        
    }

    /// <summary>
    /// Delete save data and start a new game
    /// </summary>
    public void StartNewGame()
    {
        // Volumes and look sensitivity are read before the save is wiped and written back
        // afterwards, so the reset keeps them.
        float mVol = SaveSystem.GetMasterVolume();
        float tVol = SaveSystem.GetTrackVolume();
        float sVol = SaveSystem.GetSfxVolume();

        float sensibility = SaveSystem.GetLookSensibility();

        DeleteSaveData();
        LoadCurrentLevel();

        // A stored zero sensitivity is replaced by the default of 3.
        if (sensibility == 0)
        {
            SaveSystem.SetLookSensibility(3);
        }
        else
        {
            SaveSystem.SetLookSensibility(sensibility);
        }

        SaveSystem.SetBulletTime(true);
        SaveSystem.SetMasterVolume(mVol);
        SaveSystem.SetTrackVolume(tVol);
        SaveSystem.SetSfxVolume(sVol);


        PlayButton();
    }

    /// <summary>
    /// For testing purposes
    /// </summary>
    [Inspector]
    public void DeleteSaveData()
    {
        SaveSystem.DeleteSaveData();
        Debug.Log("SaveDataDeleted");
    }

    /// <summary>
    /// Coroutine in charge of showing the loading bar while loading scene
    /// </summary>
    public IEnumerator LoadLevelProgressBar()
    {
        Application.backgroundLoadingPriority = ThreadPriority.Low;
        loadingPanel.SetActive(true);
        float progress = 0;

        AsyncOperation scene = SceneManager.LoadSceneAsync(currentLevelToLoad);
        // Activation is held back so the bar can finish filling before the switch.
        scene.allowSceneActivation = false;

        while (!scene.isDone)
        {
            // Async progress stops at 0.9 until activation, so dividing by 0.9 maps it to 0..1;
            // the growing lerp factor makes the bar ease forward rather than jump.
            progress = Mathf.Lerp(0, scene.progress / 0.9f, progress + 0.005f);
            progressSlider.value = progress;

            if (progress >= .99f)
            {
                scene.allowSceneActivation = true;
            }
            
            yield return null;
        }
        
    }

}
