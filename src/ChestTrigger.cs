using System.Collections;
using System.Collections.Generic;
using EasyEditor;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Chest whose opened state is saved per scene build index and chestSaveID, so IDs must be unique
/// within a scene.
/// </summary>
public class ChestTrigger : MonoBehaviour {

	[SerializeField]
	[Header("UI help when player can open UI")]
	private GameObject canOpenUI;
	private bool hasOpened;

	[Header("Harvest type, choose chest")]
	[SerializeField] private HarvestUnitType chestType; //this is the type of object the chest is qualified as

	[ReadOnly]
	public List<GameObject> harvestDrops = new List<GameObject> (); //this is the harvestDrop array to store the actual harvest drop

	private HarvestingDatabase harvestData_ref;

	[SerializeField]
	private string openTrigger;

	[SerializeField]
	private string alreadyOpenedTrigger;

	[SerializeField]
	[Header("Spawn point for chest loot")]
	private Transform spawnPoint;
	[SerializeField]
	private GameObject openParticles;
	[SerializeField]
	private GameObject gold_prefab;

	[SerializeField]
	private AudioClip openingSfx;
	[SerializeField]
	private AudioClip openedLidSfx;
	
	private AudioSource audioS;

	[SerializeField]
	[Header("Persistance IMPORTANT")]
	[Comment("Every chest must have a unique ascending number")]
	private int chestSaveID;
	[SerializeField]
	[ReadOnly]
	private string chestCheckString;

	private Animator anim;

	private DatabaseComponents dataComps;

	private Collider col;

	Scene scene;

	void Start(){

		scene = SceneManager.GetActiveScene ();
		chestCheckString = scene.name + chestSaveID;

		//Loading the chest from player persistance
		if (SaveSystem.GetChestOpen (scene.buildIndex, chestSaveID)) {
			hasOpened = true;
			anim = GetComponent<Animator> ();
			anim.SetTrigger (alreadyOpenedTrigger);
			this.enabled = false;
			Destroy (canOpenUI);
		} else {
			LoadComponents ();
		}
	}

	void OnTriggerStay(Collider other){
		if(other.tag == "Player"){
			DisplayCanOpen (true);
			// hasOpened stops a second open during the same stay, before the save and disable take
			// effect.
			if(!hasOpened && Input.GetButtonDown("Use") && dataComps.inv_ref.invState == InventoryState.WepSlots){ //we can only open if state is weaponSlots othherwise
				OpenChest();
				hasOpened = true;
				// Saved right away, before the coroutine finishes, so leaving mid-animation still
				// counts the chest as opened.
				SaveSystem.SetChestOpen (scene.buildIndex, chestSaveID, true);
			}
		}
	}

	void OnTriggerExit(Collider other){
		if(other.tag == "Player"){
			DisplayCanOpen (false);
		}
	}

	/// <summary>
	/// Activates canOpenUI if player is inside trigger
	/// </summary>
	/// <param name="permit"></param>
	void DisplayCanOpen(bool permit)
	{
		// Checking activeSelf first avoids calling SetActive every physics step while the player
		// stays inside.
		switch (permit) {
		case false:
			if (canOpenUI) {
				if (canOpenUI.activeSelf) {
					canOpenUI.SetActive (false);
				}
			}
			break;
		case true:
			if (canOpenUI) {
				if (!canOpenUI.activeSelf) {
					canOpenUI.SetActive (true);
				}
			}
			break;
		}
	}

	// opens the chest by triggering the animation and sets one bool accordingly so it can only be opened once
	void OpenChest(){

		if (SteamManager.Initialized) {
			dataComps.steamStatsAndAch_ref.ChestOpened ();
		}

		anim.SetTrigger (openTrigger);
		StartCoroutine (OpenChestCo ());
		Destroy (canOpenUI);
	}

	// load drops into the harvestDrops list to be activated when chest is opened
	void LoadDrops (int index)
	{
		for (int i = 0; i < harvestData_ref.harvestDesign [index].harvestingDrop.Length; i++) {
			harvestDrops.Add (harvestData_ref.harvestDesign [index].harvestingDrop [i]);
		}

		//here we make sure we actually should make sure the drop is random
		if (harvestData_ref.harvestDesign [index].isRandom && harvestData_ref.harvestDesign [index].randomDrops.Length > 0) {
			// The int overload excludes its max, so rand falls in 1..99; a randomChance of 100 or
			// more always succeeds and 0 never does.
			int rand = Random.Range (1, 100);
			int rLength = harvestData_ref.harvestDesign [index].randomDrops.Length;
			if (rand <= harvestData_ref.harvestDesign [index].randomChance) {
				harvestDrops.Add (harvestData_ref.harvestDesign [index].randomDrops [Random.Range (0, rLength)]); //generates 1 random drop chance that can be added to the harvestDrops list
			}
		}
	}

	// chest open routine with particle and sounds. Also instantiates the harvestDrops in the scene
	IEnumerator OpenChestCo(){
		
		if (openParticles) {
			openParticles.SetActive (true);
		}

		if (audioS && openingSfx) {
			audioS.PlayOneShot (openingSfx, 1f);
		}

		yield return new WaitForSeconds (1f);

		if (audioS && openedLidSfx) {
			audioS.PlayOneShot (openedLidSfx, 1f);
		}

		if (gold_prefab) {
			Instantiate (gold_prefab, new Vector3 (spawnPoint.position.x, spawnPoint.position.y, spawnPoint.position.z), Quaternion.identity); //spawn the drop-loot, gold
		} 
		for (int i = 0; i < harvestDrops.Count; i++) { //spawn all the harvest drops
			// The int overload gives whole values -3..2, and the same offset is used for x and z,
			// so drops spread along a diagonal.
			float rd = Random.Range (-3, 3);
			if (harvestDrops[i]) {
				Instantiate (harvestDrops [i], new Vector3 (spawnPoint.position.x + rd, spawnPoint.position.y, spawnPoint.position.z + rd), Quaternion.identity); 
			}
		}

		// Disabling stops the trigger callbacks so the chest can no longer prompt or open.
		this.enabled = false;
	}

	void LoadComponents()
	{
		if (GetComponent<Collider> ()) {
			col = GetComponent<Collider> ();
		}
	

		if (GetComponent<Animator> ()) {
			anim = GetComponent<Animator> ();
		}

		if (GetComponent<AudioSource> ()) {
			audioS = GetComponent<AudioSource> ();
		}

		//here we load all the necessary components from dataComps
		dataComps = GameObject.FindGameObjectWithTag ("Database").GetComponent<DatabaseComponents> ();
		harvestData_ref = dataComps.harvestData_ref;

		//here we're looping trough the harvestDatabase to check the types of all harvest units 
		for (int i = 0; i < harvestData_ref.harvestDesign.Length; i++) {
			if (harvestData_ref.harvestDesign[i].harvestType == chestType) {
				LoadDrops (i);
				break;
			}
		}
	}
}
