/*
 * Shows the player's Level in the Text on this object, finding DatabaseComponents by the
 * "Database" tag and the PlayerLeveling beside it. Start and OnEnable both fill any missing
 * reference and refresh the text, so the number is current each time the object is re-enabled. On
 * the first enable, OnEnable runs before Start, which then repeats the work.
 */
using UnityEngine;
using UnityEngine.UI;
public class LevelFetcher : MonoBehaviour {

    DatabaseComponents dataComps;
    PlayerLeveling playerLevel;
    Text text;
	void Start () {
        if (!dataComps)
        {
            dataComps = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>();
        }
        if (!playerLevel)
        {
            playerLevel = dataComps.gameObject.GetComponent<PlayerLeveling>();
        }
        if (!text)
        {
            text = gameObject.GetComponent<Text>();
        }

        // Concatenating with an empty string turns the level into text.
        text.text = string.Empty + playerLevel.Level;
    }

    private void OnEnable()
    {
        if (!dataComps)
        {
            dataComps = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>();
        }
        if (!playerLevel)
        {
            playerLevel = dataComps.gameObject.GetComponent<PlayerLeveling>();
        }
        if (!text)
        {
            text = gameObject.GetComponent<Text>();
        }

        text.text = string.Empty + playerLevel.Level;
    }
}
