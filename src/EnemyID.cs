/*
 * Persists an enemy's death, and optionally its position, in PlayerPrefs under a key made from the
 * current level name and myId. For example, level "Forest" with myId 3 gives "Forest/3", with
 * position keys "Forest/3x", "Forest/3y" and "Forest/3z". When saveMe is set, Awake destroys the
 * enemy if it is already marked dead. On a level's first visit it saves the position; otherwise it
 * restores it. KillEnemy marks the death, and quitting saves the positions of living enemies.
 */
using UnityEngine;

public class EnemyID : MonoBehaviour
{
    [Header("This enemy id number")]
    public string enemyID;
    public int myId;

    [Header("Options")]
    public bool saveMe;
    public bool savePos;

    /// <summary>
    /// 1 = dead, 0 = alive
    /// </summary>
    public int status;

    public Vector3 savedPos;

    private DataBaseManager data_ref;

    private void Awake()
    {
        if (saveMe)
        {
            data_ref = GameObject.FindGameObjectWithTag("Database").GetComponent<DataBaseManager>();
            enemyID = data_ref.currentLevelName + "/" + myId;

            // Destroy is deferred, so the rest of Awake still runs for a dead enemy.
            if (PlayerPrefs.GetInt(enemyID) == 1)
                Destroy(gameObject);

            if (savePos && SaveSystem.GetCurrentLevelFirstTime() == 0)
            {
                SavePosition();
            }
            if (savePos && SaveSystem.GetCurrentLevelFirstTime() == 1)
            {
                // Missing position keys read as 0.
                savedPos = new Vector3(PlayerPrefs.GetFloat(enemyID + "x"), PlayerPrefs.GetFloat(enemyID + "y"), PlayerPrefs.GetFloat(enemyID + "z"));
                gameObject.transform.position = savedPos;
            }
        }
    }

    public void SavePosition()
    {
        if (savePos)
        {
            PlayerPrefs.SetFloat(enemyID + "x", transform.position.x);
            PlayerPrefs.SetFloat(enemyID + "y", transform.position.y);
            PlayerPrefs.SetFloat(enemyID + "z", transform.position.z);
        }
    }

    public void KillEnemy()
    {
        if (saveMe)
        {
            PlayerPrefs.SetInt(enemyID, 1);
        }
    }

    private void OnApplicationQuit()
    {
        // Only enemies not marked dead keep their position on quit, and SavePosition still
        // requires savePos.
        if (PlayerPrefs.GetInt(enemyID) == 0)
        {
            SavePosition();
        }
    }
}
