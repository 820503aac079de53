/*
 * Turns a harvestable object into a destructible resource. At Start it finds the "Database"-tagged
 * object and matches harvestType against the harvesting database, then copies that entry's drops,
 * particles, hp and xp. Other code lowers HP through the property, whose setter checks for
 * destruction on every write. At zero or below, a coroutine runs once: it spawns the particle and
 * drops around a child transform, adds xp to the player and bumps a harvest counter on the
 * database manager, then deactivates the object a frame later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EasyEditor;

public class HarvestUnit : MonoBehaviour
{

    [ReadOnly]
    public int hp;

    /// <summary>
    /// Writes go through CheckforExplode, so damage dealt via HP can end the unit; writing the hp
    /// field directly skips that check.
    /// </summary>
    public int HP
    {
        get { return hp; }

        set
        {
            hp = value;
            CheckforExplode();
        }
    }

    [ReadOnly]
    public int xpToGrant;

    /// <summary>
    /// Slots 0, 1 and 2 hold the destroy, rocket and fire particles that LoadDrops copies in.
    /// </summary>
    [SerializeField, ReadOnly]
    GameObject[] destroyParticles;

    public HarvestUnitType harvestType;
    /// <summary>
    /// Filled once at Start with every fixed drop of the matching design, plus at most one random
    /// drop.
    /// </summary>
    [Space(10)]
    [ReadOnly]
    public List<GameObject> harvestDrops = new List<GameObject>();

    HarvestingDatabase harvestData_ref;


	void Start ()
    {
        DatabaseComponents findDatabase;
        // if the database component exists
        if (GameObject.FindGameObjectWithTag("Database"))
        {
            findDatabase= GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>();
        }
        // else, destroy.
        else {
            Debug.Log("Harvestable couldn't find Database Components, destroying script");
            // Destroy(this) removes only this component, not the GameObject, and the return keeps
            // the lookups below from using an unset database.
            Destroy(this);
            return;
        }
        //Set the database for the harvest script
        destroyParticles = new GameObject[3];
        harvestData_ref = findDatabase.harvestData_ref;
        spawnPoint = transform.FindChild("HarvestSpawn");
        playerLev_ref =  findDatabase.playerLev_ref;

        // The first design whose type matches wins; if none matches, no drops load and hp and
        // xpToGrant keep their serialized values.
        for (int i = 0; i < harvestData_ref.harvestDesign.Length; i++)
        {
            // load the data 
            if (harvestData_ref.harvestDesign[i].harvestType == harvestType)
            {
                LoadDrops(i);
                return;
            }
        }
	}

    /// <summary>
    /// Keeps UnitExplode from starting twice when HP is written again after reaching zero.
    /// </summary>
    bool doOnce = false;

    /// <summary>
    /// Load the ITEMS TO DROP
    /// </summary>
    private void LoadDrops(int index)
    {
        for (int i = 0; i < harvestData_ref.harvestDesign[index].harvestingDrop.Length; i++)
        {
            harvestDrops.Add(harvestData_ref.harvestDesign[index].harvestingDrop[i]);
        }
        // if it's random drop
        if (harvestData_ref.harvestDesign[index].isRandom && harvestData_ref.harvestDesign[index].randomDrops.Length > 0)
        {

            // The int overload excludes the upper bound, so the roll is 1 to 99; with randomChance
            // 30, rolls 1 to 30 add a drop, about 30 in 99.
            int randomno = Random.Range(1, 100);
            int randomLength = harvestData_ref.harvestDesign[index].randomDrops.Length;

            // check if past the chance  
            if (randomno <= harvestData_ref.harvestDesign[index].randomChance)
            {
                //get a random item from the list 
                harvestDrops.Add(harvestData_ref.harvestDesign[index].randomDrops[Random.Range(0, randomLength )]);
            }
        }

        // load destroy particles 
        if (harvestData_ref.harvestDesign[index].destroyParticle != null)
        {
            destroyParticles[0] = harvestData_ref.harvestDesign[index].destroyParticle;
        }
        // load destroy particles 
        if (harvestData_ref.harvestDesign[index].destroyParticle != null)
        {
            destroyParticles[1] = harvestData_ref.harvestDesign[index].rocketParticle;
        }
        // load destroy particles 
        if (harvestData_ref.harvestDesign[index].destroyParticle != null)
        {
            destroyParticles[2] = harvestData_ref.harvestDesign[index].fireParticle;
        }
        // load unit hp from database
        hp = harvestData_ref.harvestDesign[index].unitHp;
        // load xp to grant to player when destroyed
        xpToGrant = harvestData_ref.harvestDesign[index].xpToGrant;
        
    }

    void CheckforExplode()
    {
        // At or below zero covers overkill: 5 hp minus 8 damage gives -3 and still explodes.
        if(HP <= 0 && !doOnce)
        {
            StartCoroutine(UnitExplode());
            doOnce = true; 
        }
    }



    Transform spawnPoint;
    PlayerLeveling playerLev_ref;

IEnumerator UnitExplode()
    {

        // particles
        if (destroyParticles[0])
        {
            Instantiate(destroyParticles[0], transform.position, Quaternion.identity);
        }
        // Drop items for collecting
        for (int i = 0; i < harvestDrops.Count; i++)
        {
            // Each drop lands at a random offset of up to one unit on X and Z around the spawn
            // point, at the same height, so drops spread out.
            float rdX = Random.Range(-1f, 1f);
            float rdZ = Random.Range(-1f, 1f);
            if (harvestDrops[i])
            {
                Instantiate(harvestDrops[i], new Vector3(spawnPoint.position.x + rdX, spawnPoint.position.y, spawnPoint.position.z + rdZ), Quaternion.identity);
            }
        }
        // grant player Xp
        playerLev_ref.Xp += xpToGrant;
        DestroyAnalytics();

        // Yielding 0 defers deactivation to the next frame.
        yield return 0;
        // get rid of this unit
        gameObject.SetActive(false);
    }


    void DestroyAnalytics()
    {
        DataBaseManager data_ref = GameObject.FindGameObjectWithTag("Database").GetComponent<DataBaseManager>();
        // Tree-like types, Bush included, count toward treesHarvested, ore and stone types toward
        // stonesHarvested, and Chest toward chestsHarvested; any other type counts nowhere.
        switch (harvestType)
        {
            case HarvestUnitType.Tree:
                data_ref.treesHarvested += 1;
                break;
            case HarvestUnitType.Bush:
                data_ref.treesHarvested += 1;
                break;
            case HarvestUnitType.DarkHardenedTree:
                data_ref.treesHarvested += 1;
                break;
            case HarvestUnitType.HardenedTree:
                data_ref.treesHarvested += 1;
                break;
            case HarvestUnitType.DarkTree:
                data_ref.treesHarvested += 1;
                break;
            case HarvestUnitType.FruitTree:
                data_ref.treesHarvested += 1;
                break;
            case HarvestUnitType.Iron:
                data_ref.stonesHarvested += 1;
                break;
            case HarvestUnitType.Stone:
                data_ref.stonesHarvested += 1;
                break;
            case HarvestUnitType.DarkIron:
                data_ref.stonesHarvested += 1;
                break;
            case HarvestUnitType.DarkSteel:
                data_ref.stonesHarvested += 1;
                break;
            case HarvestUnitType.DarkStone:
                data_ref.stonesHarvested += 1;
                break;
            case HarvestUnitType.Steel:
                data_ref.stonesHarvested += 1;
                break;
            case HarvestUnitType.Chest:
                data_ref.chestsHarvested += 1;
                break;
            default :
                break;
            
        }
    }
    
}
