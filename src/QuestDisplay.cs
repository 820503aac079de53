using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This script is used to display the quests from your current island, and it's used to show which of your quests have been completed
/// </summary>
public class QuestDisplay : MonoBehaviour {

	[System.Serializable]
	public class UIQuests{
		public Image questButton;
		public Text QuestTxt;
		public Image completedImg;
	}

	/// <summary>
	/// Index i here matches mission i in MissionsManager, so this array must hold at least as many
	/// entries as the island has quests.
	/// </summary>
	public UIQuests[] uiQuest;		// Every quest UI display reference

	[SerializeField]
	private Color32 unfinishedQuestColor;	// Color for your incomplete quests
	[SerializeField]
	private Color32 completedQuestColor;	// Color for your complete quests

	private int islandQuestsAmt;	// Amount of quests on your current island
	/// <summary>
	/// These flags are never reset, so the quest count and titles are read once per component
	/// lifetime, not each time the menu opens.
	/// </summary>
	private bool countMissionsOnce;	
	private bool checkMissionNameOnce;

	private DatabaseComponents dataComps;
	private MissionsManager missionsManager;	// MissionsManager reference

	/// <summary>
	/// When quest menu is opened, initialize script and update the quests progress
	/// </summary>
	void OnEnable(){
		// Lookup must come first, since the update below reads missionsManager.
		InitializeScript ();
		UpdateDisplayMissions ();
	}

	/// <summary>
	/// This function updates the quests progress and whether the quest was completed or not
	/// </summary>
	void UpdateDisplayMissions(){

		// If it's the first time calling this function, then count how many quests your island has, and show them on the menu
		if(!countMissionsOnce){
			countMissionsOnce = true;
			// If the island has more quests than uiQuest entries, the loops below index past the
			// array.
			islandQuestsAmt = missionsManager.mission.Length;
				for(int i = 0; i < islandQuestsAmt; i++){
					uiQuest [i].questButton.gameObject.SetActive (true);
				}
		} 

		// If it's the first time calling this function, then gather the quests name for your island to be displayed on the UI
		if(!checkMissionNameOnce){
			checkMissionNameOnce = true;
			for(int i = 0; i < islandQuestsAmt; i++){
				uiQuest [i].QuestTxt.text = missionsManager.mission [i].mTitle;
			}
		}

		// Change the UI display between mission objective complete and incomplete
		for(int i = 0; i < islandQuestsAmt; i++){
			// Each check acts only when the shown state differs from the quest status, so repeated
			// calls change nothing once the display matches.
			if (missionsManager.mission [i].mStatus != false && uiQuest [i].completedImg.gameObject.activeSelf == false) {
				uiQuest [i].completedImg.gameObject.SetActive (true);
				uiQuest [i].questButton.color = completedQuestColor;
			}
			if (missionsManager.mission [i].mStatus == false && uiQuest [i].completedImg.gameObject.activeSelf == true) {
				uiQuest [i].completedImg.gameObject.SetActive (false);
				uiQuest [i].questButton.color = unfinishedQuestColor;
			}
		}
	}

	/// <summary>
	/// Find script must be called on enable because the database is destroyed if you go outside to the desert island
	/// </summary>
	void InitializeScript(){
		// Loads the database scripts
		if(!dataComps)
			dataComps = GameObject.FindGameObjectWithTag ("Database").GetComponent<DatabaseComponents> ();

		// dataComps may still be null if the lookup above failed, so the manager is only read when
		// it exists.
		if (!missionsManager && dataComps) {
			missionsManager = dataComps.missManager_ref;
		}
	}
}
