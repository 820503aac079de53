/*
 * Serializable containers for saved game state, all derived from the empty base class Data so they
 * can be handled through one type. They hold no logic, only player stats, weapon and item
 * inventory, progress and checkpoint status, mission and chest flags, equipment slot ids, king
 * state, play statistics and spawn and setting values. Most collections are fixed-size arrays
 * allocated when an instance is created, so an index outside those sizes throws. Positions are
 * stored as separate float components.
 */
using UnityEngine;
using System;

    [Serializable]
    public class Data {

    }

    [Serializable]
    public class PlayerData : Data  {
        /// <summary>
        /// PlayerLeveling reads and writes these same field names through SaveSystem.LoadPlayer and
        /// SaveSystem.SavePlayer.
        /// </summary>
        public float PlayerHitPoints;
        public float PlayerArmorPoints;
        public float PlayerMaxHP;
        public float PlayerHunger;
        public float PlayerHungerInterval;
        public int PlayerXP;
        public int PlayerLvl;
        public float PlayerJumpSpeed;
        public float PlayerWalkSpeed;
        public float PlayerSprintSpeed;
        public int GoldCubes;
        /// <summary>
        /// With serializers that honor OptionalField, such as BinaryFormatter, data saved without
        /// this field still loads and the field is left at 0.
        /// </summary>
        [System.Runtime.Serialization.OptionalField]
        public float PlayerHealthRegenRate;

    }

    [Serializable]
    public class InventoryData : Data {

        /// <summary>
        /// Parallel arrays: the same index in every Weapon array describes one weapon, so one
        /// weapon's entry has to be written across all of them together.
        /// </summary>
        public bool[] HaveWeapon;
        public int[] WeaponDamage;
        public int[] WeaponForce;
        public float[] WeaponRange;
        public int[] WeaponProjectiles;
        public int[] WeaponClipSize;
        public float[] WeaponFireRate;
        public int[] WeaponAmmo;
        public int[] WeaponMaxAmmo;
        public float[] WeaponReloadTime;
        public float[] WeaponReloadAnimTime;
        public float[] WeaponShotSpread;
        public float[] WeaponViewClimbUp;
        public float[] WeaponViewClimbSide;
        public float[] WeaponViewClimbRight;
        public bool[] WeaponBurnsEnemies;
        public bool[] WeaponBlockRanged;
        public float[] WeaponPlayTime;
        public int[] WeaponUpgrades;

        public bool[] HaveItem;
        public int[] ItemValue;

        public bool[] HaveRecipe;
        public bool[] RecipeisNew;

        /// <summary>
        /// The sizes set the valid ids: 0 to 99 for weapons and items, 0 to 199 for recipes. A
        /// deserializer that skips constructors restores the stored arrays instead of these.
        /// </summary>
        public InventoryData() {
            HaveWeapon = new bool[100];
            WeaponDamage = new int[100];
            WeaponForce = new int[100];
            WeaponRange = new float[100];
            WeaponProjectiles = new int[100];
            WeaponClipSize = new int[100];
            WeaponFireRate = new float[100];
            WeaponAmmo = new int[100];
            WeaponMaxAmmo = new int[100];
            WeaponReloadTime = new float[100];
            WeaponReloadAnimTime = new float[100];
            WeaponShotSpread = new float[100];
            WeaponViewClimbUp = new float[100];
            WeaponViewClimbSide = new float[100];
            WeaponViewClimbRight = new float[100];
            WeaponBurnsEnemies = new bool[100];
            WeaponBlockRanged = new bool[100];
            WeaponPlayTime = new float[100];
            WeaponUpgrades = new int[100];
        
            HaveItem = new bool[100];
            ItemValue = new int[100];

            HaveRecipe = new bool[200];
            RecipeisNew = new bool[200];
        }
    }

    [Serializable]
    public class StatusData : Data {

        public int LastEquippedWeaponSlot;
        public int LastEquippedItemSlot;

        /// <summary>
        /// Checkpoint position stored as its x, y and z components.
        /// </summary>
        public float checkpointX;
        public float checkpointY;
        public float checkpointZ;

        public int CheckpointStatus;
        public int SpawnPointsAmount;

        public int CurrentLevelFirstTime;

        public string CurrentLevelName;

        public int ExploreSpawnX;
        public int ExploreSpawnY;

        /// <summary>
        /// True for a newly constructed instance; every other field here starts at its type
        /// default.
        /// </summary>
        public bool FirstTimePlaying = true;

        public int FinalBossStage;
        public bool FinalBossIntro;

        public bool CreditsWatched;

        public bool NewGamePlusStarted;
        public bool NewGamePlusCompleted;
    }

    [Serializable]
    public class MissionData : Data {

        public string TutorialMissions;
        public string GenericMissions;

        public int FirstTimeGenericMission;
        //For check if mission is complete
        public bool[,] MissionComplete = new bool[50, 50];

        /// <summary>
        /// Two-dimensional flags with both indexes in 0 to 49. Like MissionComplete, it is
        /// allocated by its field initializer, which runs before the empty constructor body.
        /// </summary>
        public bool[,] ChestOpen = new bool[50, 50];

        public MissionData() {

        }

    }

    [Serializable]
    public class EquipmentData : Data {

        //For equipment slots to set correct ids, pass the integer id of the equipment
        public int WeaponSlot1;
        /// <summary>
        /// Each slot holds an integer equipment id; an unset slot reads as 0, the int default.
        /// </summary>
        public int WeaponSlot2;
        public int WeaponSlot3;
        public int WeaponSlot4;
        public int WeaponSlot5;
        public int WeaponSlot6;

        public int ItemSlot1;
        public int ItemSlot2;
        public int ItemSlot3;
        public int ItemSlot4;
        public int ItemSlot5;
        public int ItemSlot6;

        public EquipmentData() {

        }
    }

    [Serializable]
    public class KingData : Data {
        public int KingStatus;
        public int FirstKing;

        /// <summary>
        /// King position stored as its three float components.
        /// </summary>
        public float KingPosition_x;
        public float KingPosition_y;
        public float KingPosition_z;

        public int KingIndex;

        //Values to reconstruct the King
        public int Helmet;
        /// <summary>
        /// One flag for each index 0 to 49, allocated by its initializer.
        /// </summary>
        public bool[] IslandKingKilled = new bool[50];
    }

    [Serializable]
    public class StatsData : Data {
        public bool GameCompleted;

        public int PlaytimeSeconds;
        public int TotalTimesDied;
        public int TotalIslandsCompleted;
        //Items
        public int TotalItemsCrafted;
        public int TotalRecipesUnlocked;

        public string MostUsedWeapon;
        public int CurrentPlayerLevel;
        public int TotalGoldCubes;

        /// <summary>
        /// The Level-prefixed counters are separate values from the Total-prefixed ones, and
        /// nothing in this class keeps them in step.
        /// </summary>
        public float LevelSecondsCount;
        public int LevelTimesDied;
        public int TimesLeveledUp;
        
        public string CheckPointReached;
        public int StonesHarvested;
        public int TreesHarvested;
        public int ChestsCollected;
        public int LevelMissionsCompleted;
        public int LevelEnemiesKilled;
        public int LevelRecipesUnlocked;
        public int LevelWeaponsCrafted;
        public int LevelGoldCubes;

    }

    [Serializable]
    public class OtherData : Data {
        //Spawn Things
        public int SpawnThingsAmount;
        /// <summary>
        /// Indices and active lists are kept as strings, so their format is set by whatever code
        /// builds and parses them.
        /// </summary>
        public string SpawnThingsIndices;
        public string ActiveSpawnRes;

        public string ActiveSpawnThings;

        //Setting Data
        public int NotificationsSwitch;

        public float ArmorAmmount;
        public float ArmorMaxAmmount;
    }
