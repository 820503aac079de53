using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EasyEditor;


/// <summary>
/// Mission checkpoint whose GameObject name must be its mission number starting at 1; that number,
/// minus one, picks its entry in MissionsManager.mission.
/// </summary>
public class MissionTrigger : MonoBehaviour
{

    // is the mission completed
    [ReadOnly][Inspector(group = "Read Only")][HeaderAttribute("Basic data")]
    public bool missionStatus = false;

    public enum missionType
    {
        Kill,
        Collect,
        Craft
    }
    
    [ReadOnly][Inspector(group = "Read Only")]
    public missionType mType;
    [ReadOnly][Inspector(group = "Read Only")]
    public int missionNumber;

    // trigger collider
    [HeaderAttribute("Collision Trigger")]
    [SerializeField][Space(10)]
    SphereCollider triggerCol;

    bool displayMission;

    [SerializeField]
    bool canDisplayAgain;

    [SerializeField]
    float displayTimer;

    // Special triggers, enable if other conditions are met
    [HeaderAttribute("Special Triggers")]
    public SpecialTrigger[] specialTriggers;

    // check if the onleb for mission cleared should be on
    bool doOnce = false;

    // Kill section

    // number of units to kill
    [Space(8)][HeaderAttribute("Killing Mission Section")]
    int unitsToKill;

    // number of units killed  
    [SerializeField]
    int killedUnits;

    [Space (8)][HeaderAttribute("Harvesting Mission Section")]
    public CollectItems[] collectItems;

    [HeaderAttribute("Crafting Mission Section")]
    [Space (8)]
    public CraftedItems[] craftedItems;

    [SerializeField][ReadOnly]
    bool subscribedToNormal = false;

    [ReadOnly][SerializeField]
    bool subscribedToBoss = false;

    [ReadOnly][SerializeField]
    bool subscribedToInv = false;

    [ReadOnly][SerializeField]
    bool subscribedToCraft = false;

    [System.Serializable]
    public class SpecialTrigger
    {
        public SPTrigger spTrig;
        public CollectName name;
        public int goalAmmount;

        public bool goalMet;
    }

    [System.Serializable]
    public class CollectItems
    {
        public CollectName cName;

        public collectItem otherName; 
        public int cAmmount;


        public int collected;
    }
    [System.Serializable]
    public class CraftedItems
    {
        public craftItem cName;
        public int cAmmount;
        public int collected;
    }


    // script references
    public MissionsManager missions_ref;
    public InventoryDatabase inv_ref;

    // color of the gizmo 
    [SerializeField]
    Color triggerColour = new Color(255f / 255, 86f / 255, 243f / 255, 200f / 255);

    void Start()
    {
        // get the mission number
        missionNumber = int.Parse(gameObject.name);

        // Delayed one second so the MissionsManager and database are set up before this reads
        // them.
        Invoke("LoadComponents", 1);
    }

    void OnTriggerEnter(Collider other)
    {
        // Missions with special triggers are never shown on entry.
        if(specialTriggers.Length == 0)
        {
            if(other.gameObject.tag == "Player" && !missionStatus)
            {
                DisplayMission();
            }
        }
    }
        
    void DisplayMission()
    {
        if (!displayMission)
        {
            missions_ref.DisplayMissionStart(missionNumber);
            displayMission = true;
            StartCoroutine(DisplayMissionCooldownCo());
        }
    }

    /// <summary>
    /// Without canDisplayAgain the flag is never reset, so the mission is shown only once.
    /// </summary>
    IEnumerator DisplayMissionCooldownCo()
    {
        if (canDisplayAgain)
        {
            yield return new WaitForSeconds(displayTimer);
            displayMission = false;
        }
    }


    void MissionSetupByType()
    {
        switch (mType)
        {
            case missionType.Kill:

                // Kill missions subscribe only for Normal or Boss; other kill types never receive
                // events here.
                if (missions_ref.mission[missionNumber - 1].enemType == MissionsManager.killType.Normal)
                {
                    // subscribe to the normal enemey dead event
                    CharacterDamage.deadEnemyEvent += SubstractNormalEnemy;
                    subscribedToNormal = true;
                    
                }
                if (missions_ref.mission[missionNumber - 1].enemType == MissionsManager.killType.Boss)
                {
                    // subscribe to the boss enemey dead event
                    CharacterDamage.deadBossEvent += SubstractBossEnemy;
                    subscribedToBoss = true;
                }
                break;

            case missionType.Collect:
                // substscribe to the collecting event
                InventoryDatabase.collectMissionEvent += AddCollectedItem;
                InventoryDatabase.collectRecipeEvent += AddCollectedRecipe;
                subscribedToInv = true;
                // make sure they are not 0 to prevent mistakes
                for (int i = 0; i < collectItems.Length; i++)
                {
                    // A zero target is already met, so such an item would count as done before
                    // anything is collected.
                    if(collectItems[i].cAmmount == 0)
                    {
                        Debug.LogError("The ammount to collect cAmmount variable of item " + i + " Cannot be = 0");
                    }
                }
                break;
            case missionType.Craft:
                InventoryDatabase.craftingMissionEvent += CheckCraftedItem;
                subscribedToCraft = true;
                // make sure they are not 0 to prevent mistakes
                for (int i = 0; i < craftedItems.Length; i++)
                {
                    if (craftedItems[i].cAmmount == 0)
                    {
                        Debug.LogError("The ammount to collect cAmmount variable of item " + i + " Cannot be = 0");
                    }
                }
                break;
        }
    }

    void SubstractNormalEnemy()
    {
        killedUnits += 1;

        // if the player has killed all units
        if (killedUnits == unitsToKill)
        {
            // declare the mission complete
            MissionComplete();
        }
    }

    void SubstractBossEnemy()
    {
        killedUnits += 1;

        // if the player has killed all bosses
        if (killedUnits == unitsToKill)
        {
            // declare the mission complete
            MissionComplete();
        }
    }

	public void SetUnitsToKill(int ammount)
    {
        unitsToKill = ammount;
    }
    
    void AddCollectedItem()
    {
        CollectName name = inv_ref.colNameRef;
        int ammount = inv_ref.colAmmount;

        // increase collected items by the acquired ammount for the collected item
        for (int i = 0; i < collectItems.Length; i++)
        {
            if(name == collectItems[i].cName)
                collectItems[i].collected += ammount;
        }

        int collectedTotal = 0;

        // check if the collected ammounts matched the ammounts goals 
        for (int i = 0; i < collectItems.Length; i++)
        {
            // Each item counts once when its goal is reached; every item must reach its goal to
            // complete, and with no items the check passes at once.
            if(collectItems[i].collected >= collectItems[i].cAmmount)
            {
                collectedTotal++;
            }
        }

        // check if all the items were collected 
        if(collectedTotal == collectItems.Length)
        {
            // declare the mission complete 
            MissionComplete();
        }
    }

    void AddCollectedRecipe()
    {
        // Recipes match on otherName rather than cName, but add to the same collected totals.
        collectItem name = inv_ref.recipeName;
        int ammount = inv_ref.recipeAmmount;

        // increase collected items by the acquired ammount for the collected item
        for (int i = 0; i < collectItems.Length; i++)
        {
            if (name == collectItems[i].otherName)
                collectItems[i].collected += ammount;
        }

        int collectedTotal = 0;

        // check if the collected ammounts matched the ammounts goals 
        for (int i = 0; i < collectItems.Length; i++)
        {
            if (collectItems[i].collected >= collectItems[i].cAmmount)
            {
                collectedTotal++;
            }
        }

        // check if all the items were collected 
        if (collectedTotal == collectItems.Length)
        {
            // declare the mission complete 
            MissionComplete();
        }
    }

    void CheckCraftedItem()
    {
        craftItem name = inv_ref.craftedItem;
        int ammount = inv_ref.craftedAmmount;

        // increase collected items by the acquired ammount for the collected item
        for (int i = 0; i < craftedItems.Length; i++)
        {
            if (name == craftedItems[i].cName)
                craftedItems[i].collected += ammount;
        }

        int collectedTotal = 0;

        // check if the collected ammounts matched the ammounts goals 
        for (int i = 0; i < craftedItems.Length; i++)
        {
            if (craftedItems[i].collected >= craftedItems[i].cAmmount)
            {
                collectedTotal++;
            }
        }

        // check if all the items were collected 
        if (collectedTotal == craftedItems.Length)
        {
            // declare the mission complete 
            MissionComplete();
        }
    }

    /// <summary>
    /// Sets the Mission completion to true 
    /// </summary>
    public void MissionComplete()
    {
        // Unity's null check: the event may still fire after this object was destroyed.
        if(!this)
        {
            return; 
        }
        // if this mission needed to enable more things
        if (GetComponent<MissionCompleteTrigger>())
        {
            // Scene objects are switched only once, though the manager can be called again.
            if (!doOnce)
            {
                GetComponent<MissionCompleteTrigger>().MissionCompletedActivator();
                doOnce = true;
            }
        }

        // add the mission to the completed missions 
        missions_ref.MissionComplete(missionNumber);
    }


    /// <summary>
    /// Find the mission manager and set mission type 
    /// </summary>
    void LoadComponents()
    {
        // get the mission manager
        Transform t = transform; 
        // loop till we find the component in the parent objects. 
        while(missions_ref == null)
        {
            // if the parent doesnt have the component,
            if(t.parent.GetComponent<MissionsManager>() == null)
            {
                // make the next parent in line.
                t = t.parent;
            }
            else
            {
                missions_ref = t.parent.GetComponent<MissionsManager>();
            }
        }
        
        // set type of mission according to mission number
        if (missionNumber > 0)
        {
            // Set as 1 to 3 by the manager; type 4 and others leave mType unchanged.
            switch (missions_ref.mission[missionNumber - 1].missionNumberType)
            {
                case 1:
                    mType = missionType.Kill;
                    break;
                case 2:
                    mType = missionType.Collect;
                    break;
                case 3:
                    mType = missionType.Craft;
                    break;
            }
            
            // setup collider 
            triggerCol = GetComponent<SphereCollider>();
            triggerCol.isTrigger = true;

            
            // setup mission type
            MissionSetupByType();
        }

        // Runs even for mission number 0, which skips setup above.
        inv_ref = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>().inv_ref;
    }

    // Visualize the trigger collision
    void OnDrawGizmosSelected()
    {
        Gizmos.color = triggerColour;
        Gizmos.DrawSphere(transform.position, triggerCol.radius);
    }

    private void OnDestroy()
    {
        if(subscribedToNormal)
            CharacterDamage.deadEnemyEvent -= SubstractNormalEnemy;

        if(subscribedToBoss)
            CharacterDamage.deadBossEvent -= SubstractBossEnemy;

        if (subscribedToInv)
        {
            InventoryDatabase.collectMissionEvent -= AddCollectedItem;
            InventoryDatabase.collectRecipeEvent -= AddCollectedRecipe;
        }

        if (subscribedToCraft)
            InventoryDatabase.craftingMissionEvent -= CheckCraftedItem;
    }
}
