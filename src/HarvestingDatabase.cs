/*
 * Holds inspector-set harvesting data: one design per harvestable type, read by harvest units at
 * start, and crate loot tables, from which NormalCrateLoot picks at most one item using only the
 * first entry.
 */
using UnityEngine;
using EasyEditor;

public class HarvestingDatabase : MonoBehaviour
{

    [System.Serializable]
    public class HarvestingDesign
    {
        [Space(5)]
        public HarvestUnitType harvestType;
        /// <summary>
        /// Every object here is added to a unit's drops; randomDrops adds at most one more.
        /// </summary>
        public GameObject[] harvestingDrop;
        public bool isRandom = false;
        /// <summary>
        /// Compared against an integer roll of 1 to 99, so a chance of 99 or 100 always passes.
        /// </summary>
        [Range(1, 100)]
        public float randomChance;
        public GameObject[] randomDrops;
        [Space (5)]
        public GameObject destroyParticle;
        public GameObject rocketParticle;
        public GameObject fireParticle;
        [Space (2)]
        public int unitHp;

        public int xpToGrant;
    }

    public HarvestingDesign[] harvestDesign;


    [System.Serializable]
    public class CratesAndBarrels 
    {
        public string dropName;


        [Space(5)]
        public GameObject[] foodToDrop;
        [Space(2)]
        [Range(0, 100)]
        public float foodDropChance;
        [Space(5)]
        public GameObject healthPack;
        [Space(2)]
        [Range(0, 100)]
        public float healthPackChance;
        [Space(5)]
        public GameObject[] ammoToDrop;
        [Space(2)]
        [Range(0, 100)]
        public float ammoDropChance;



    }
    [Comment("Spawn chance for the loot should not exceed 100")]
    [Space(15)]
    public CratesAndBarrels[] cratesAndBarrels;

    float randomNum;
    int randomArrayElement;
    GameObject crateLootObj;

    public GameObject NormalCrateLoot()
    {
        // The int overload gives a whole number from 0 to 99, tested against each chance in turn
        // rather than summed: with food 30, health 50 and ammo 80, rolls 0-29 give food, 30-49 the
        // health pack, 50-79 ammo and 80-99 nothing.
        randomNum = Random.Range(0, 100);
        if (randomNum < cratesAndBarrels[0].foodDropChance)
        {
            randomArrayElement = Random.Range(0, cratesAndBarrels[0].foodToDrop.Length);
            crateLootObj = cratesAndBarrels[0].foodToDrop[randomArrayElement];
            return crateLootObj;
        }
        else if (randomNum < cratesAndBarrels[0].healthPackChance)
        {
            crateLootObj = cratesAndBarrels[0].healthPack;
            return crateLootObj;
        }
        else if (randomNum < cratesAndBarrels[0].ammoDropChance)
        {
            randomArrayElement = Random.Range(0, cratesAndBarrels[0].ammoToDrop.Length);
            crateLootObj = cratesAndBarrels[0].ammoToDrop[randomArrayElement];
            return crateLootObj;
        }
        return null;
    }


}
