/*
 * Runs a slot-machine weapon upgrade pop-up for the store's current weapon. StartSpinning starts
 * looping audio and a chain in which RandomUpgradeCo waits 0.3 seconds and calls
 * DisplayRandomUpgrade to show a random upgrade name. That call then schedules the next
 * RandomUpgradeCo. StopSlotMachine only marks the spin as stopped. The chain keeps turning until
 * stopCounter runs out, then applies the last shown upgrade through the store and sets its status
 * to UpgradeDone, which Update handles.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class StoreWepUpgrade : MonoBehaviour {

	[SerializeField] private Text upgradeText;
	[SerializeField] private TextBounce upgradeText_bounce;

	/// <summary>
	/// lastRandomNum starts at -1, an index no pick can equal, so the first pick is never rejected
	/// as a repeat.
	/// </summary>
	private int randomUpgrade,  lastRandomNum = -1;
	private bool firstRandom, firstRandomMelee;

	//For slotMachine functionality
	private bool stopped;
	private float slotChangeRate = 0.15f;
	private int stopCounterAfterStop = 4;
	private int stopCounter = 4;
	private DatabaseComponents dataComps;
	[SerializeField] private TextBounce stop_text_bounce;
	[SerializeField][Header ("Toggling objs")] private GameObject stopButton;
	private Animator anim;

	[SerializeField] private AudioClip slotMachineLoop_Sfx;
	[SerializeField] private AudioClip slotMachineFinished_Sfx;

	private AudioSource audioS;

	void Start () {
		LoadReferences();
		// The pop-up starts hidden after the references are cached, unless its first opening to
		// spin came before this Start.
		if (dataComps.store.upgradePopUpStatus != UpgradePopUpStatus.Spinning) {
			gameObject.SetActive(false);
		}
	}

	void Update () {
		if (dataComps.store.upgradePopUpStatus == UpgradePopUpStatus.Spinning && stopButton) {
			stopButton.SetActive(true);
		}

		// While the status reads UpgradeDone and stop_text_bounce is assigned, the store closes
		// the pop-up and shows UI 3.
		if (dataComps.store.upgradePopUpStatus == UpgradePopUpStatus.UpgradeDone && stop_text_bounce) {
			dataComps.store.CloseWeaponUpgrade();
			dataComps.store.DisplayUI(3);
		}
	}

	void DisplayRandomUpgrade () {
		if (stopped) {
			// After Stop, each change lowers the counter; starting from 4, the fourth name shown
			// after Stop is the one applied.
			stopCounter--;
		}

		if (dataComps.store.upgradePopUpStatus != UpgradePopUpStatus.UpgradeDone) {
			if (!dataComps.playerWeapons_ref.weaponOrder[dataComps.store.currentWeapon.itemID].GetComponent<WeaponBehavior>().isMelee) {
				// Picks are redrawn until one differs from the previous pick and suits the weapon:
				// burning is skipped if the weapon already burns, and clip size is skipped if the
				// clip is 1 or less or larger than maxAmmo.
				while (true) {
					randomUpgrade = Random.Range(0, dataComps.store.upgradesMultiplier.Length);
					var upgrade = dataComps.store.upgradesMultiplier[randomUpgrade];
					if (lastRandomNum == randomUpgrade) continue;

					if (upgrade.upgradeType == WepUpgradeType.BurnsEnemies
						&& dataComps.invItems_ref.weaponsSaveInventory[0].burnsEnemies[dataComps.store.currentWeapon.itemID]) continue;

					if (upgrade.upgradeType == WepUpgradeType.ClipSize
						&& dataComps.invItems_ref.weaponsSaveInventory[0].clipSize[dataComps.store.currentWeapon.itemID] <= 1) continue;

					if (upgrade.upgradeType == WepUpgradeType.ClipSize
						&& dataComps.invItems_ref.weaponsSaveInventory[0].clipSize[dataComps.store.currentWeapon.itemID] > dataComps.invItems_ref.weaponsSaveInventory[0].maxAmmo[dataComps.store.currentWeapon.itemID])
						continue;

					break;
				}
				lastRandomNum = randomUpgrade;

				upgradeText.text = dataComps.store.upgradesMultiplier[randomUpgrade].UIname;
			}

			if (dataComps.playerWeapons_ref.weaponOrder[dataComps.store.currentWeapon.itemID].GetComponent<WeaponBehavior>().isMelee) {
				// Melee picks follow the same redraw rule; BlockRanged is offered only to weapons
				// already marked as blocking only melee, and Burns only to weapons that do not
				// burn yet.
				while (true) {
					randomUpgrade = Random.Range(0, dataComps.store.upgradesMultiplierMelee.Length);
					var upgrade = dataComps.store.upgradesMultiplierMelee[randomUpgrade];
					if (lastRandomNum == randomUpgrade) continue;

					if (upgrade.upgradeType == MeleeUpgradeType.BlockRanged
						&& !dataComps.invItems_ref.weaponsSaveInventory[0].onlyBlockMelee[dataComps.store.currentWeapon.itemID]) continue;

					if (upgrade.upgradeType == MeleeUpgradeType.Burns
						&& dataComps.invItems_ref.weaponsSaveInventory[0].burnsEnemies[dataComps.store.currentWeapon.itemID]) continue;

					break;
				}
				lastRandomNum = randomUpgrade;
				if (upgradeText) {
					upgradeText.text = dataComps.store.upgradesMultiplierMelee[randomUpgrade].UIname;
				}
				
			}

			// Each display schedules the next change, so the chain ends only when a display call
			// finds the status UpgradeDone.
			StartCoroutine(RandomUpgradeCo());
		}
	}	

	IEnumerator RandomUpgradeCo () {
		yield return new WaitForSeconds (slotChangeRate * 2);
		if (stopCounter > 0)
			DisplayRandomUpgrade();
		// The coroutine whose display call brought the counter to zero applies the upgrade; the
		// one it just scheduled later finds UpgradeDone and stops.
		if (stopCounter <= 0) {
			if (!dataComps.playerWeapons_ref.weaponOrder[dataComps.store.currentWeapon.itemID].GetComponent<WeaponBehavior>().isMelee) {
				dataComps.store.UpgradeWeapon(dataComps.store.upgradesMultiplier[randomUpgrade].upgradeType);
			}

			if (dataComps.playerWeapons_ref.weaponOrder[dataComps.store.currentWeapon.itemID].GetComponent<WeaponBehavior>().isMelee) {
				dataComps.store.UpgradeMeleeWeapon(dataComps.store.upgradesMultiplierMelee[randomUpgrade].upgradeType);
			}
			dataComps.store.upgradePopUpStatus = UpgradePopUpStatus.UpgradeDone;
			stopped = false;
			stopCounter = stopCounterAfterStop;
		}
	}

	public void StopSlotMachine () {
		// Stop is taken once per spin and only while spinning; it swaps the looping sound for the
		// non-looping finish sound.
		if (!stopped && dataComps.store.upgradePopUpStatus == UpgradePopUpStatus.Spinning) {
			stopped = true;
			audioS.clip = slotMachineFinished_Sfx;
			audioS.Play();
			audioS.loop = false;
		}
	}

	void LoadReferences () {
		if (!dataComps) {
			dataComps = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>();
		}
		audioS = GetComponent<AudioSource>();
	}

	public void StartSpinning () {
		// This can run before Start has cached the database and the audio source.
		if (!dataComps) {
			dataComps = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>();
		}
		if (!audioS) {
			audioS = GetComponent<AudioSource>();
		}
		// stopped and stopCounter are not reset here; the end of the previous spin in
		// RandomUpgradeCo puts them back.
		StartCoroutine(RandomUpgradeCo());
		audioS.clip = slotMachineLoop_Sfx;
		audioS.Play();
		audioS.loop = true;
	}
}
