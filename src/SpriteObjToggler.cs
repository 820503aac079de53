/*
 * Shows either the controller or the keyboard prompt sprites, depending on the input mode. The
 * mode comes from DataBaseManager flags when the Database object exists, and UpdateUI reruns
 * whenever DataBaseManager raises UpdateControllersUIEvent. Without a database it falls back to
 * AuxMode, which checks each pressed key and switches to the controller set when the key name
 * contains Joystick. SetPc and SetXbox force a mode from outside.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpriteObjToggler : MonoBehaviour
{
    [SerializeField, Header("Xbox Controller sprite")]
    GameObject[] xboxCtrlSpriteObjs;

    [SerializeField, Header("PC sprite")]
    GameObject[] pcSpritesObjs;

    DatabaseComponents dataComps;
    DataBaseManager dataManager;
    SpriteMode currentMode;
    /// <summary>
    /// True while the AuxMode coroutine runs. It is cleared on disable because disabling stops
    /// coroutines, which lets OnEnable start it again.
    /// </summary>
    bool auxMode;

    void Awake()
    {
        // Subscribing in Awake and unsubscribing in OnDestroy keeps the handler attached even
        // while the object is disabled.
        SubscribetoEvent();
    }

    void Start()
    {
        LoadComponents();
        CheckMode();
    }

    void OnEnable()
    {
        LoadComponents();
        CheckMode();
    }

    void OnDisable()
    {
        auxMode = false;
    }

    void UpdateUI()
    {
        CheckMode();
        switch (currentMode)
        {
            case SpriteMode.Xbox:
                XboxUI(true);
                PcUI(false);
                break;
            case SpriteMode.PC:
                XboxUI(false);
                PcUI(true);
                break;
        }
    }

    /// <summary>
    /// Controller mode needs both flags, and isXboxUI false forces PC. When isXboxUI is true but
    /// the controller flag is false, the previous mode is kept. Without the database nothing
    /// changes, so AuxMode's choice survives UpdateUI.
    /// </summary>
    void CheckMode()
    {
        if (dataComps)
        {
            if (dataManager.isXbox360ControllerConected && dataManager.isXboxUI)
            {
                currentMode = SpriteMode.Xbox;
            }
            if (!dataManager.isXboxUI)
            {
                currentMode = SpriteMode.PC;
            }
        }
    }

    void SubscribetoEvent()
    {
        DataBaseManager.UpdateControllersUIEvent += UpdateUI;
    }


    void LoadComponents()
    {
        // Both references are fetched together, and DataBaseManager is expected on the same object
        // as DatabaseComponents.
        if (!dataComps || !dataManager)
        {
            if (GameObject.FindGameObjectWithTag("Database"))
            {
                dataComps = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>();
                dataManager = dataComps.GetComponent<DataBaseManager>();
            }
            else if (!auxMode)
            {
                StartCoroutine(AuxMode());
            }
        }
    }
    void XboxUI(bool act)
    {
        if (xboxCtrlSpriteObjs.Length > 0)
        {
            for(int i = 0; i < xboxCtrlSpriteObjs.Length; i++)
            {
                if (xboxCtrlSpriteObjs[i])
                {
                    xboxCtrlSpriteObjs[i].SetActive(act);
                }
            }
        }
    }
    void PcUI(bool act)
    {
        if (pcSpritesObjs.Length > 0)
        {
            for (int i = 0; i < pcSpritesObjs.Length; i++)
            {
                if (pcSpritesObjs[i])
                {
                    pcSpritesObjs[i].SetActive(act);
                }
            }
        }
    }

    void OnDestroy()
    {
        DataBaseManager.UpdateControllersUIEvent -= UpdateUI;
    }

    IEnumerator AuxMode()
    {
        auxMode = true;
        while (true)
        {
            JoystickDetect();
            yield return null;
        }
    }

    void JoystickDetect()
    {
        if (Input.anyKeyDown)
        {
            // Scans every KeyCode held this frame; with several held, the last one in enum order
            // decides the mode, and UpdateUI runs once for each held key.
            foreach (KeyCode kcode in System.Enum.GetValues(typeof(KeyCode)))
            {
                if (Input.GetKey(kcode))
                {
                    if (System.Enum.GetName(typeof(KeyCode), kcode).Contains("Joystick"))
                    {
                        currentMode = SpriteMode.Xbox;
                    }
                    else
                    {
                        currentMode = SpriteMode.PC;
                    }
                    UpdateUI();
                }
            }
        }
    }

    public void SetPc()
    {
        currentMode = SpriteMode.PC;
        UpdateUI();
    }
    public void SetXbox()
    {
        currentMode = SpriteMode.Xbox;
        UpdateUI();
    }  

}
