using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using EasyEditor;

/// <summary>
/// Holds the level's missions. The first child's children are the triggers, in the same order as
/// the mission array.
/// </summary>
public class MissionsManager : MonoBehaviour
{
    public enum missionType
    {
        Kill,
        Collect,
        Craft,
        Exploration
    }

    public enum killType
    {
        Normal,
        Specific,
        Boss,
        King,
        None,
    }

    [System.Serializable]
    public class Mission
    {
        [Space(5)]
        public string mTitle;
        public string mDescription;
        public int mNumber;
        public missionType mType;
        
        [ReadOnly][Inspector(group = "Read Only")]
        public bool mStatus = false;

        public collectItem[] colItem;
        [Space(5)]
        public int mAmmount;
        public int xpToAward;
        [ReadOnly]
        public MissionTrigger mTrigger;
        [ReadOnly]
        public int missionNumberType;

        // atachted if its for killing enemies 
        [Space(5)]
        public killType enemType = killType.None;
        // attached if its for crafting
        public craftItem crftItem = craftItem.None;

    }
    
    [Space(10)]
    [Header("Missions")]
    public Mission[] mission;

    [Header("Missions Canvas")]
    public GameObject[] missionCanvas; 

    public float autoTurnoffCanvas;


    int normalEnemyCount;
    int bossEnemyCount;

    Scene scene;

    DatabaseComponents dataComp_ref;
    DataBaseManager data_ref; 
    Transform missionTriggers;
    GameObject data;


    void Awake()
    {

        GameObject data = GameObject.FindGameObjectWithTag("Database");
        dataComp_ref = data.GetComponent<DatabaseComponents>();
        data_ref = data.GetComponent<DataBaseManager>();
        dataComp_ref.missManager_ref = this;

        LoadComponents();
        // add all enemies counting event to monitor kill missions. 
        CharacterDamage.enemyCountingEvent += NormalEnemyCounting;
        CharacterDamage.bossCounterEvent += BossEnemyCounting;

        // store the mission displayer ui 
        missionCanvas[0] = dataComp_ref.OptionalMissionsUI[0];
        // store the mission completed ui 
        missionCanvas[1] = dataComp_ref.OptionalMissionsUI[1];

    }

    void LoadComponents()
    {
        // get the current level
        scene = SceneManager.GetActiveScene();
        // get the mission triggers transform
        missionTriggers = transform.GetChild(0);


        // Needs as many trigger children as missions, or GetChild throws.
        for (int i = 0; i < mission.Length; i++)
        {
            // find the corresponding trigger for this mission 
            mission[i].mTrigger = missionTriggers.GetChild(i).GetComponent<MissionTrigger>();
            // load each missions type 
            switch (mission[i].mType)
            {
                case missionType.Kill:
                    mission[i].missionNumberType = 1;
                    StartCoroutine(KillTypeVerifications(i));
                    break;
                case missionType.Collect:
                    mission[i].missionNumberType = 2;
                    
                    break;
                case missionType.Craft:
                    mission[i].missionNumberType = 3;
                    break;
                case missionType.Exploration:
                    mission[i].missionNumberType = 4;
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Callers pass the trigger's mission number, which starts at 1, so the mission is at index - 1
    /// like the trigger's own lookups.
    /// </summary>
    public void DisplayMissionStart(int index)
    {
        // display the mission that has just started 
        if(missionCanvas[0])
        {
            missionCanvas[0].GetComponent<Image>().enabled = true;
            missionCanvas[0].transform.GetChild(0).GetComponent<Text>().enabled = true;
            missionCanvas[0].transform.GetChild(0).GetComponent<Text>().text = mission[index - 1].mTitle;

            StartCoroutine(HideMissionDisplay(index));
        }
    }

    IEnumerator HideMissionDisplay(int index)
    {
        // wait for timer
        yield return new WaitForSeconds(autoTurnoffCanvas);
        // disable missions 
        missionCanvas[0].GetComponent<Image>().enabled = false;
        missionCanvas[0].transform.GetChild(0).GetComponent<Text>().enabled = false;
        missionCanvas[0].transform.GetChild(0).GetComponent<Text>().text = string.Empty;
    }

    
    /// <summary>
    /// Called with the trigger's number, which starts at 1, so the mission is at missNum - 1 like
    /// the trigger's own lookups; saved status uses this same index.
    /// </summary>
    public void MissionComplete(int missNum)
    {
        StartCoroutine(MissionCompleteCo(missNum));
    }

    IEnumerator MissionCompleteCo(int missNum)
    {
        // Guards against a mission being saved and counted twice.
        if (!mission[missNum - 1].mStatus)
        {
            mission[missNum - 1].mStatus = true;

            Debug.Log("<color=green> Mission completed number is   </color>" + missNum);
            // save the completed mission
            SaveSystem.SetMissionComplete(scene.buildIndex, missNum - 1, true);
            // update analytics
            dataComp_ref.GetComponent<DataBaseManager>().levelMissionsCompleted++;
            // a mission that awards no xp gives no "You got 0 xp" notice
            if (mission[missNum - 1].xpToAward > 0)
                dataComp_ref.playerLev_ref.Xp += mission[missNum - 1].xpToAward;

            // Pauses one second before showing the completed banner.
            yield return new WaitForSeconds(1.0f);
            // complete mission 
            missionCanvas[1].GetComponent<Image>().enabled = true;
            missionCanvas[1].transform.GetChild(0).GetComponent<Text>().enabled = true;

            yield return new WaitForSeconds(autoTurnoffCanvas);

            missionCanvas[1].GetComponent<Image>().enabled = false;
            missionCanvas[1].transform.GetChild(0).GetComponent<Text>().enabled = false;

        }
    }


    /// <summary>
    /// Waits a second so the spawn counting events can fire first; enemies spawned later are not
    /// included in the target.
    /// </summary>
    IEnumerator KillTypeVerifications(int index)
    {
        // wait for the first verification to necure some of the enemies are spawned 
        yield return new WaitForSeconds(1);
        // check if it's normal type
        if (mission[index].enemType == killType.Normal)
        {

            mission[index].mAmmount = normalEnemyCount;
            mission[index].mTrigger.SetUnitsToKill(normalEnemyCount);
        }

        // check if it's boss type 
        if (mission[index].enemType == killType.Boss)
        {

            mission[index].mAmmount = bossEnemyCount;
            mission[index].mTrigger.SetUnitsToKill(bossEnemyCount);
        }
    }

    // when a normal enemy spawns, add to the count. 
    void NormalEnemyCounting()
    {
        normalEnemyCount += 1;
    }

    // when a boss enemy spawns, add to the count.
    void BossEnemyCounting()
    {
        bossEnemyCount += 1;
    }

    /// <summary>
    /// Counts down the stored amount and completes the mission at zero or below, so extra calls
    /// still complete it.
    /// </summary>
    public void SpecificEnemyCounting(int index)
    {
        mission[index - 1].mAmmount -= 1;
        print("mission " + mission[index - 1].mNumber + "  ammount is" + mission[index - 1].mAmmount);
        if(mission[index - 1].mAmmount <= 0)
        {
            mission[index - 1].mTrigger.MissionComplete();
        }
    }
    /// <summary>
    /// Runs after Awake, so the scene and trigger transforms are already set.
    /// </summary>
    void Start()
    {
        LoadMissionStatus();
    }

    /// <summary>
    /// This function loads the mission manager after a death state 
    /// </summary>
    void LoadMissionStatus()
    {
        // check for previously completed missions 
        for (int i = 0; i < mission.Length; i++)
        {
            // Saved by build index and array position, so reordering missions changes which are
            // loaded as done.
            if (SaveSystem.GetMissionComplete(scene.buildIndex, i))
            {
                Debug.Log("<color=blue> Mission Loaded as completed is Mission #  </color>" + i);
                mission[i].mStatus = true;
                missionTriggers.GetChild(i).GetComponent<MissionTrigger>().missionStatus = true;
            }
        }
    }

    private void OnDestroy()
    {
        CharacterDamage.enemyCountingEvent -= NormalEnemyCounting;
        CharacterDamage.bossCounterEvent -= BossEnemyCounting;
    }
}
