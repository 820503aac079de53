/*
 * Ties missions to hand-picked enemies: at Start it writes each group's enemy count as that
 * mission's required amount, then marks each active enemy in the group as specific and gives it
 * the group's mission number. Nothing runs when no groups are set.
 */
using UnityEngine;

public class SpecificEnemyKillMission : MonoBehaviour {

    public SpecificEnemies[] specificEnems;
    MissionsManager missManager_ref;

    // Use this for initialization
    void Start() {
        if (specificEnems.Length != 0) {
            missManager_ref = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>().missManager_ref;
            CountEnemies();
            AssignSpecificEnemies();
        }
    }

    void CountEnemies() {
        for (int i = 0; i < specificEnems.Length; i++) {
            specificEnems[i].enemyCount = specificEnems[i].specificEnemies.Length;
            // missionNum counts from 1, so missionNum 3 writes the amount into mission[2].
            missManager_ref.mission[specificEnems[i].missionNum - 1].mAmmount = specificEnems[i].enemyCount;
        }
    }

    void AssignSpecificEnemies() {
        for (int i = 0; i < specificEnems.Length; i++) {
            for (int j = 0; j < specificEnems[i].specificEnemies.Length; j++) {
                // Inactive enemies still count toward enemyCount but are not marked as specific.
                if (specificEnems[i].specificEnemies[j].gameObject.activeSelf)
                {
                    specificEnems[i].specificEnemies[j].isSpecific = true;
                    specificEnems[i].specificEnemies[j].specificNum = specificEnems[i].missionNum;
                }
            }
        }
    }


    [System.Serializable]
    public class SpecificEnemies {
        public string missionTitle;
        [Tooltip ("This number has to match the one from Missions Manager Mission")]
        public int missionNum;
        [Space(5)]
        [Tooltip("Drag the specific enemies here")]
        public CharacterDamage[] specificEnemies;

        /// <summary>
        /// Filled in by CountEnemies at Start from the length of specificEnemies.
        /// </summary>
        [EasyEditor.ReadOnly]
        public int enemyCount;
    }

}
