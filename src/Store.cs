/*
 * Runs the in-game store. It rolls random recipe and material offers, fills the ammo, material,
 * recipe and weapon slots with item prefabs, spends gold cubes through SaveSystem, and applies
 * weapon upgrades to the saved weapon stats. Every lookup goes through the DatabaseComponents
 * found by the "Database" tag, so LoadReferences has to run before anything else, either in Awake
 * or lazily in the roll methods. Start and OpenStore run the same chain: roll recipes, roll
 * material ids, resolve the ids to items, then write the slots and price texts. Upgrades use the
 * weapon's saved level as an index into upgradeCost, charge that cost, raise the level, change one
 * stat and save.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using EasyEditor;
using System;

public class Store : MonoBehaviour
{
	public delegate void UpdateGoldCubesUI ();
	/// <summary>
	/// Becomes Spinning when OpenWeaponUpgrade starts the spin, and returns to Closed 2.5 seconds
	/// after CloseWeaponUpgrade.
	/// </summary>
	[ReadOnly]public UpgradePopUpStatus upgradePopUpStatus;
	/// <summary>
	/// Min and Max are overwritten before each roll in GetRandomRecipes, so values set in the
	/// inspector are not kept.
	/// </summary>
	[ReadOnly] [SerializeField]private IntRange randomRecipe;				// recipe index randomly in range Min and Max.
	[ReadOnly] [SerializeField]private IntRange randomItem;					// id of the material items randomly in range Min and Max.
	/// <summary>
	/// Holds blueprint indices, one per recipe slot. Its length sets how many recipes are rolled.
	/// PopulateStore indexes storeRecipeItems and the recipe UI arrays with the same i, so those
	/// need at least this many entries.
	/// </summary>
	[ReadOnly] [SerializeField]public int[] resultRecipe;
	[ReadOnly] [SerializeField]public Item[] storeRecipeItems;
	[Header("Store permit for opening with action button.")]
	public bool canOpenStore;												// ALLOW STORE BE ACTIVATED
	/// <summary>
	/// LoadStartingItems reads this array in step with storeItemid, so it needs at least
	/// storeAmmoItems.Length entries.
	/// </summary>
	[SerializeField] [Comment("ItemId array are for the Item id's from the ammo casings")]
	int[] ammoItemId;
	/// <summary>
	/// LoadStartingItems loops over this array's length, while PopulateStore always reads four
	/// entries, so it needs at least four.
	/// </summary>
	[ReadOnly] public Item[] storeAmmoItems;
	/// <summary>
	/// GetRandomItemsMaterials overwrites this array with four rolled ids before LoadStartingItems
	/// reads it.
	/// </summary>
	[SerializeField]public int[] storeItemid;
	[ReadOnly] public Item[] storeItemitems;
	/// <summary>
	/// Shared scratch value for both roll methods. It holds the last IntRange.Get result before the
	/// cast to int.
	/// </summary>
	float randomRoll;
	int goldcubes;
	GameObject itemGameObject;
	/// <summary>
	/// The weapon shown in the upgrade slot. Every price, level and stat lookup indexes the saved
	/// weapon arrays with its itemID, and an itemID of 000 means no weapon is shown.
	/// </summary>
	[ReadOnly]public Item currentWeapon;
	/// <summary>
	/// Inspector row that pairs a ranged upgrade type with the fraction UpgradeWeapon multiplies
	/// into a stat. For example, mult 0.25 on a fire rate of 2.0 adds 0.5.
	/// </summary>
	[System.Serializable]
	public class UpgradesMultiplier{
		public string name;
		public WepUpgradeType upgradeType;
		public float mult;
		public string UIname;
	}
	[Header("Ranged weapon upgrades")]
	[SerializeField] public UpgradesMultiplier[] upgradesMultiplier;
	/// <summary>
	/// Set by FetchMultiplier or FetchMeleeMultiplier right before an upgrade. If no row matches
	/// the type, it keeps the value from the previous upgrade.
	/// </summary>
	float multiplier;
	float increase;
	[SerializeField]
	[Header("Ranged weapon upgrades")]
	public UpgradesMultiplierMelee[] upgradesMultiplierMelee;
	[System.Serializable]
	public class UpgradesMultiplierMelee{
		public string name;
		public MeleeUpgradeType upgradeType;
		public float mult;
		public string UIname;
	}
	/// <summary>
	/// Indexed by a weapon's current upgrade level: level 0 costs upgradeCost[0]. Once the level
	/// reaches the array length, Update shows "Maxed Out" and OpenWeaponUpgrade does nothing.
	/// </summary>
	public int[] upgradeCost;
	DatabaseComponents dataComps;
	/// <summary>
	/// This field and the two below only feed the inspector button UpgradeRangedWeaponTest.
	/// </summary>
	public WepUpgradeType testUpgrade;
	public int testItemid;
	public Item weaponToTestUpgradeTo;
	
	/// <summary>
	/// Raised after every deduction in SubstractGoldCubes so listeners can redraw the gold count.
	/// It is static, so subscribers do not need a reference to this instance.
	/// </summary>
	public static event UpdateGoldCubesUI updateGoldCubesUIEvent;

	#region STORE FUNCTIONALITY
	//this function populates the store with the information set it up in the editor
	public void OpenStore()
	{
		// Rerolls the offers on each call, so every opening shows fresh recipes and materials. The
		// order matters: LoadStartingItems resolves the ids the two roll methods just wrote, and
		// PopulateStore reads the items it resolved.
		GetRandomRecipes();
		GetRandomItemsMaterials();
		LoadStartingItems();
		PopulateStore();
	}
	
	void PopulateStore()
	{
		//Populate the ammo slots.
		for(int i = 0;i < dataComps.ammoPriceTxt.Length;i++)
		{
			// Prices here come from database ids 132 upward, one per ammo text. The ammo-slot loop
			// below writes the first four of the same texts again from storeAmmoItems.
			dataComps.ammoPriceTxt[i].text = "x" +  dataComps.itemDataBaseList_ref.getItemByID(132 + i).cubeCost;
		}
		// Zero marks an empty weapon slot: no prefab is added and the price text is cleared
		// instead.
		if(currentWeapon.itemID != 000)
		{
			AddItem(dataComps.weaponStoreSlot.gameObject.transform,currentWeapon);
			dataComps.weaponUpgradePriceTxt.text = string.Empty + currentWeapon.cubeCost;
		}
		if(currentWeapon.itemID == 000)
		{
			dataComps.weaponUpgradePriceTxt.text = string.Empty;
		}
		//Populate the Ammo storeroom
		for(int i = 0;i < 4;i++)
		{
			// The ammo loop and the material loop below are both fixed at four slots, whatever the
			// array lengths are.
			AddItem(dataComps.ammoStoreSlots[i].gameObject.transform, storeAmmoItems[i]);
			dataComps.ammoPriceTxt[i].text = string.Empty +  storeAmmoItems[i].cubeCost;
		}

		//populate the store for material
		for(int i = 0;i < 4;i++)
		{
			AddItem(dataComps.itemStoreSlots[i].gameObject.transform, storeItemitems[i]);
			dataComps.itemPriceTxt[i].text = string.Empty +  storeItemitems[i].cubeCost;
		}
		//populate the store for recipes
		for(int i = 0; i < storeRecipeItems.Length; i++)
		{
			AddItem(dataComps.recipeStoreSlots[i].gameObject.transform, storeRecipeItems[i]);
			// The recipe price is read from the blueprint picked by resultRecipe[i], not from the
			// result item's own cubeCost.
			dataComps.recipePriceTxt[i].text = string.Empty +  dataComps.bluePrintData_ref.blueprints[resultRecipe[i]].cubeCost;
			dataComps.recipeNameTxt[i].text = string.Empty + storeRecipeItems[i].itemName;
		}
	}
	
	void Awake()
	{
		// Loading here means dataComps is set before Start runs on any object.
		LoadReferences();
	}
	void Start()
	{
		// Starts with every popup hidden, builds the store once, then hides the panel and marks
		// the upgrade pop-up as Closed.
		DisplayUI(0);
		GetRandomRecipes();
		GetRandomItemsMaterials();
		LoadStartingItems();
		PopulateStore();
		dataComps.storePanel.SetActive(false);
		upgradePopUpStatus = UpgradePopUpStatus.Closed;
	}

	/// <summary>
	/// Deducts the amount from the saved balance, with no floor at zero. OpenWeaponUpgrade checks
	/// the balance before starting the spin. Example: a balance of 50 and an amount of 30 saves 20,
	/// and listeners then read that value.
	/// </summary>
	public void SubstractGoldCubes(int amount)
	{
		
		if(dataComps.playerSpeaker_ref.purchaseSound)
			dataComps.playerSpeaker_ref.PlayUISfx(dataComps.playerSpeaker_ref.purchaseSound);
		
		// The balance is read again from SaveSystem on each call rather than taken from the cached
		// field, so writes made elsewhere, such as GiveMoney, are included.
		goldcubes = SaveSystem.GetGoldCubes();
		goldcubes -= amount;
		SaveSystem.SetGoldCubes(goldcubes);
		if(updateGoldCubesUIEvent != null)
			updateGoldCubesUIEvent();
		if(SteamManager.Initialized)
		{
			dataComps.steamStatsAndAch_ref.UnlockAchievement(Achievement.ACH_PurchaseStoreGuy);
		}
	}
	
	void LoadStartingItems()
	{
		// This loop runs storeAmmoItems.Length times and also fills storeItemitems, so ammoItemId,
		// storeItemid and storeItemitems need at least that many entries.
		for(int i = 0;i < storeAmmoItems.Length;i++)
		{
			storeAmmoItems[i] = dataComps.itemDataBaseList_ref.getItemByID(ammoItemId[i]);
			storeItemitems[i] = dataComps.itemDataBaseList_ref.getItemByID(storeItemid[i]);
		}
		if(dataComps.playerWeapons_ref.currentWeapon != 000)
		{
			currentWeapon = dataComps.itemDataBaseList_ref.getItemByID(dataComps.playerWeapons_ref.CurrentWeaponBehaviorComponent.wepIndex);
			AddItem(dataComps.weaponStoreSlot.gameObject.transform, currentWeapon);
		}
		for(int i = 0;i < storeRecipeItems.Length;i++)
		{
			// Each recipe slot shows the blueprint's finalItem, fetched again from the item
			// database by its itemID.
			storeRecipeItems[i] = dataComps.itemDataBaseList_ref.getItemByID(dataComps.bluePrintData_ref.blueprints[resultRecipe[i]].finalItem.itemID);
		}
	}
	
	/// <summary>
	/// Points the upgrade slot at the weapon the player holds. Destroy only takes effect at the end
	/// of the frame, so on an occupied slot the new prefab is added one frame later by AdditemCo.
	/// An immediate AddItem would still see childCount 1 and return without adding anything.
	/// </summary>
	public void RefreshEquippedWeapon()
	{
		currentWeapon = dataComps.itemDataBaseList_ref.getItemByID(dataComps.playerWeapons_ref.CurrentWeaponBehaviorComponent.wepIndex);
		if(dataComps.weaponStoreSlot.gameObject.transform.childCount == 0)
		{
			AddItem(dataComps.weaponStoreSlot.gameObject.transform, currentWeapon);
		}
		else if(dataComps.weaponStoreSlot.gameObject.transform.childCount > 0)
		{
			Destroy(dataComps.weaponStoreSlot.transform.GetChild(0).gameObject);
			StartCoroutine(AdditemCo());
		}
	}
	IEnumerator AdditemCo()
	{
		yield return null;
		AddItem(dataComps.weaponStoreSlot.gameObject.transform, currentWeapon);
	}
	/// <summary>
	/// Builds the Item prefab from Resources under the slot, centred at unit scale, with DragItem
	/// disabled, and binds the item to it. A zero itemID or an occupied slot skips all of this, so
	/// repeated calls on a filled slot change nothing.
	/// </summary>
	void AddItem(Transform slot, Item item)
	{
		if(item.itemID != 000 && slot.childCount == 0)
		{
			itemGameObject = (GameObject)Instantiate(Resources.Load("Prefabs/Item"));
			itemGameObject.transform.SetParent(slot);
			itemGameObject.GetComponent<RectTransform>().localPosition = Vector3.zero;
			itemGameObject.GetComponent<RectTransform>().localScale = Vector3.one;
			itemGameObject.GetComponent<DragItem>().enabled = false;
			itemGameObject.GetComponent<ItemOnObject>().item = item;
			// Blanks the Text on the prefab's second child, so the prefab needs at least two
			// children.
			itemGameObject.transform.GetChild(1).GetComponent<Text>().text = string.Empty;
		}
	}
	
	//GET random recipes and make sure they are not getting the same
	void GetRandomRecipes()
	{
		// Loads the references if they are missing, so the roll still works when it is called
		// before Awake.
		if(!dataComps)
		{
			LoadReferences();
		}
		randomRecipe.Min = 1 ;
		// The upper bound follows the current blueprint count, so adding blueprints widens the
		// pool on the next roll.
		randomRecipe.Max = dataComps.bluePrintData_ref.blueprints.Count;
		for(int i = 0;i < resultRecipe.Length;i++)
		{
			randomRoll = randomRecipe.Get();
			resultRecipe[i] = (int)randomRoll;
		}
		// Runs one pass over every pair and rerolls slot i in place when it equals another slot.
		// Example: three slots rolled as 4, 4, 7. Slot 0 matches slot 1 and is drawn again, say to
		// 9, which gives 9, 4, 7.
		for(int i = 0;i < resultRecipe.Length;i++)
		{
			for(int x = 0;x < resultRecipe.Length;x++)
			{
				if(i!=x)
				{
					if(resultRecipe[i] == resultRecipe[x])
					{
						randomRoll = randomRecipe.Get();
						resultRecipe[i] = (int)randomRoll;
					}
				}
			}
		}
	}
	
	//get random items to show to the player and make sure they are not gettig the same
	void GetRandomItemsMaterials()
	{
		if(!dataComps)
		{
			LoadReferences();
		}
		// Material ids are drawn between Min 100 and Max 132 into exactly four slots, then checked
		// with the same pairwise reroll as the recipes.
		randomItem.Min = 100 ;
		randomItem.Max = 132;
		for(int i = 0;i < 4 ;i++)
		{
			randomRoll = randomItem.Get();
			storeItemid[i] = (int)randomRoll;
		}
		for(int i = 0;i < 4;i++)
		{
			for(int x = 0;x < 4;x++)
			{
				if(i!=x)
				{
					if(storeItemid[i] == storeItemid[x])
					{
						randomRoll = randomItem.Get();
						storeItemid[i] = (int)randomRoll;
					}
				}
			}
		}
	}

	//Activate different UI screens
	public void DisplayUI(int ui)
	{
		//Deactivate all UIs
		if(dataComps.UIContainer_ref.storePopup_Main.activeSelf)
		{
			// This block only runs while the main popup is active, and it leaves
			// storePopup_itemMaxStack alone; the cases below set that one.
			dataComps.UIContainer_ref.storePopup_Main.SetActive(false);
			dataComps.UIContainer_ref.storePopup_Purchase.SetActive(false);
			dataComps.UIContainer_ref.storePopup_NotEnoughGold.SetActive(false);
			dataComps.UIContainer_ref.storePopup_Upgrade.SetActive(false);
			dataComps.UIContainer_ref.storePopup_alreadyMaxAmmo.SetActive(false);
		}
		// Each case sets all six popups explicitly, so the result does not depend on what was open
		// before. A value outside 0 to 5 only runs the block above.
		switch(ui)
		{
		case 0://Deactivate all UIs
			dataComps.UIContainer_ref.storePopup_Main.SetActive(false);
			dataComps.UIContainer_ref.storePopup_Purchase.SetActive(false);
			dataComps.UIContainer_ref.storePopup_NotEnoughGold.SetActive(false);
			dataComps.UIContainer_ref.storePopup_Upgrade.SetActive(false);
			dataComps.UIContainer_ref.storePopup_alreadyMaxAmmo.SetActive(false);
			dataComps.UIContainer_ref.storePopup_itemMaxStack.SetActive(false);
			break;
		case 1://confrim psrchase UI
			dataComps.UIContainer_ref.storePopup_Main.SetActive(true);
			dataComps.UIContainer_ref.storePopup_Purchase.SetActive(true);
			dataComps.UIContainer_ref.storePopup_NotEnoughGold.SetActive(false);
			dataComps.UIContainer_ref.storePopup_Upgrade.SetActive(false);
			dataComps.UIContainer_ref.storePopup_alreadyMaxAmmo.SetActive(false);
			dataComps.UIContainer_ref.storePopup_itemMaxStack.SetActive(false);
			break;
		case 2://No enought gold
			dataComps.UIContainer_ref.storePopup_Main.SetActive(true);
			dataComps.UIContainer_ref.storePopup_Purchase.SetActive(false);
			dataComps.UIContainer_ref.storePopup_NotEnoughGold.SetActive(true);
			dataComps.UIContainer_ref.storePopup_Upgrade.SetActive(false);
			dataComps.UIContainer_ref.storePopup_alreadyMaxAmmo.SetActive(false);
			dataComps.UIContainer_ref.storePopup_itemMaxStack.SetActive(false);
			break;
		case 3://confirm upgrade UI
			dataComps.UIContainer_ref.storePopup_Main.SetActive(true);
			dataComps.UIContainer_ref.storePopup_Purchase.SetActive(false);
			dataComps.UIContainer_ref.storePopup_NotEnoughGold.SetActive(false);
			dataComps.UIContainer_ref.storePopup_Upgrade.SetActive(true);
			dataComps.UIContainer_ref.storePopup_alreadyMaxAmmo.SetActive(false);
			dataComps.UIContainer_ref.storePopup_itemMaxStack.SetActive(false);
			break;
		case 4://already maxed out ammo , this only works for ammo as the rest get handled differently
			dataComps.UIContainer_ref.storePopup_Main.SetActive(true);
			dataComps.UIContainer_ref.storePopup_Purchase.SetActive(false);
			dataComps.UIContainer_ref.storePopup_NotEnoughGold.SetActive(false);
			dataComps.UIContainer_ref.storePopup_Upgrade.SetActive(false);
			dataComps.UIContainer_ref.storePopup_alreadyMaxAmmo.SetActive(true);
			dataComps.UIContainer_ref.storePopup_itemMaxStack.SetActive(false);
			break;
		// Shows the main popup with only the item-max-stack child.
		case 5:
			dataComps.UIContainer_ref.storePopup_Main.SetActive(true);
			dataComps.UIContainer_ref.storePopup_Purchase.SetActive(false);
			dataComps.UIContainer_ref.storePopup_NotEnoughGold.SetActive(false);
			dataComps.UIContainer_ref.storePopup_Upgrade.SetActive(false);
			dataComps.UIContainer_ref.storePopup_alreadyMaxAmmo.SetActive(false);
			dataComps.UIContainer_ref.storePopup_itemMaxStack.SetActive(true);
			break;
		}
	}
	
	/// <summary>
	/// Direction 0 walks item ids downward, and direction 1 walks upward while below 95. The first
	/// id flagged in haveWeapon becomes currentWeapon, and its prefab is added a frame after the
	/// old one is destroyed. Example: current id 10, direction 1, owned ids 12 and 20. i starts at
	/// 10 and is bumped to 11, which is not owned, then reaches 12, so 12 is selected.
	/// </summary>
	public void CycleWeapons(int direction)
	{
		switch(direction)
		{
		case 0://We are cycling for the previous weapon of the player inventory
			for(int i = currentWeapon.itemID; i > 0; i--)
			{
				if(i == currentWeapon.itemID)
				{
					i--;
				}
				if(dataComps.invItems_ref.weaponsSaveInventory[0].haveWeapon[i] == true)
				{
					currentWeapon = dataComps.itemDataBaseList_ref.getItemByID(i);
					if(dataComps.weaponStoreSlot.gameObject.transform.childCount > 0)
					{//destroy the game Object
						Destroy(dataComps.weaponStoreSlot.gameObject.transform.GetChild(0).gameObject);
					}
					StartCoroutine(AddItemTimed());
					return;
				}
			}
			break;
		case 1://We are cycling for the next weapon of the player inventory
			for(int i = currentWeapon.itemID; i < 95; i++)
			{
				if(i == currentWeapon.itemID)
				{
					i++;
				}
				if(dataComps.invItems_ref.weaponsSaveInventory[0].haveWeapon[i] == true)
				{
					currentWeapon = dataComps.itemDataBaseList_ref.getItemByID(i);
					if(dataComps.weaponStoreSlot.gameObject.transform.childCount > 0)
					{//destroy the game Object
						Destroy(dataComps.weaponStoreSlot.gameObject.transform.GetChild(0).gameObject);
					}
					StartCoroutine(AddItemTimed());
					return;
				}
			}
			break;
		}
		// Reached only when no owned weapon was found, since a match returns early. While a weapon
		// is selected, Update rewrites this text every frame.
		dataComps.weaponUpgradePriceTxt.text = string.Empty + dataComps.invItems_ref.weaponsSaveInventory[0].upgrades[currentWeapon.itemID];
	}
	IEnumerator AddItemTimed()
	{
		yield return null;
		AddItem(dataComps.weaponStoreSlot.gameObject.transform, currentWeapon);
	}

	/// <summary>
	/// Inspector button that makes testItemid the current weapon and runs UpgradeWeapon with
	/// testUpgrade, charging gold like a real upgrade.
	/// </summary>
	[Inspector]
	public void UpgradeRangedWeaponTest()
	{
		weaponToTestUpgradeTo = dataComps.itemDataBaseList_ref.getItemByID(testItemid);
		currentWeapon = weaponToTestUpgradeTo;
		UpgradeWeapon(testUpgrade);
	}
	
	/// <summary>
	/// Charges the cost of the current level before raising it, so a weapon at level 0 pays
	/// upgradeCost[0] and ends at level 1. Stats live in the saved weapon arrays indexed by item
	/// id. After the switch they are saved, and the live weapon reloads them if it is the one
	/// upgraded.
	/// </summary>
	public void UpgradeWeapon(WepUpgradeType wepUpg)
	{

		// Must come first, because every percentage case below reads multiplier.
		FetchMultiplier(wepUpg);
		SubstractGoldCubes(upgradeCost[dataComps.invItems_ref.weaponsSaveInventory[0].upgrades[currentWeapon.itemID]]);
		dataComps.invItems_ref.weaponsSaveInventory[0].upgrades[currentWeapon.itemID] += 1;

		if(SteamManager.Initialized)
		{
			dataComps.steamStatsAndAch_ref.UnlockAchievement(Achievement.ACH_FirstWeaponUpgrade);
		}

		switch(wepUpg)
		{
		case WepUpgradeType.AtkSpd:
			// Fire rate grows by a fraction of itself: 2.0 with a multiplier of 0.25 becomes 2.5.
			increase = multiplier * dataComps.invItems_ref.weaponsSaveInventory[0].fireRate[currentWeapon.itemID];
			dataComps.invItems_ref.weaponsSaveInventory[0].fireRate[currentWeapon.itemID] += increase ;
			break;
		case WepUpgradeType.AtkDmg:
			// Damage climbs fixed steps to 100, 200 and 250 before switching to percentage growth.
			// Example: 250 with a multiplier of 0.1 gains FloorToInt(25), giving 275.
			if(dataComps.invItems_ref.weaponsSaveInventory[0].damage[currentWeapon.itemID] < 100)
			{
				dataComps.invItems_ref.weaponsSaveInventory[0].damage[currentWeapon.itemID] = 100;
			}
			else if(dataComps.invItems_ref.weaponsSaveInventory[0].damage[currentWeapon.itemID] < 200)
			{
				dataComps.invItems_ref.weaponsSaveInventory[0].damage[currentWeapon.itemID] = 200;
			}
			else if(dataComps.invItems_ref.weaponsSaveInventory[0].damage[currentWeapon.itemID] < 250)
			{
				dataComps.invItems_ref.weaponsSaveInventory[0].damage[currentWeapon.itemID] = 250;
			}
			else if(dataComps.invItems_ref.weaponsSaveInventory[0].damage[currentWeapon.itemID] >= 250)
			{
				increase = multiplier * dataComps.invItems_ref.weaponsSaveInventory[0].damage[currentWeapon.itemID];
				dataComps.invItems_ref.weaponsSaveInventory[0].damage[currentWeapon.itemID] += Mathf.FloorToInt(increase) ;
			}
			break;
		case WepUpgradeType.Force:
			increase = multiplier * dataComps.invItems_ref.weaponsSaveInventory[0].force[currentWeapon.itemID];
			dataComps.invItems_ref.weaponsSaveInventory[0].force[currentWeapon.itemID] += Mathf.FloorToInt(increase) ;
			break;
		case WepUpgradeType.ClipSize:
			// Clip size steps to 30, 50 and 100. The 150 branch is reached only at exactly 100,
			// and the 200 branch above 100 up to 150. Larger sizes stay as they are.
			if(dataComps.invItems_ref.weaponsSaveInventory[0].clipSize[currentWeapon.itemID] < 30)
			{
				dataComps.invItems_ref.weaponsSaveInventory[0].clipSize[currentWeapon.itemID] = 30;
			}
			else if(dataComps.invItems_ref.weaponsSaveInventory[0].clipSize[currentWeapon.itemID] < 50)
			{
				dataComps.invItems_ref.weaponsSaveInventory[0].clipSize[currentWeapon.itemID] = 50;
			}
			else if(dataComps.invItems_ref.weaponsSaveInventory[0].clipSize[currentWeapon.itemID] < 100)
			{
				dataComps.invItems_ref.weaponsSaveInventory[0].clipSize[currentWeapon.itemID] = 100;
			}
			else if(dataComps.invItems_ref.weaponsSaveInventory[0].clipSize[currentWeapon.itemID] <= 100)
			{
				dataComps.invItems_ref.weaponsSaveInventory[0].clipSize[currentWeapon.itemID] = 150;
			}
			else if(dataComps.invItems_ref.weaponsSaveInventory[0].clipSize[currentWeapon.itemID] <= 150)
			{
				dataComps.invItems_ref.weaponsSaveInventory[0].clipSize[currentWeapon.itemID] = 200;
			}
			break;
		case WepUpgradeType.ProjectileCount:
			// Projectile count goes from 1 to 3 to 6, then adds the floor of multiplier times
			// count: 6 with 0.5 becomes 9. Other counts below 6 are left unchanged.
			if(dataComps.invItems_ref.weaponsSaveInventory[0].projectilecount[currentWeapon.itemID] == 1)
			{
				dataComps.invItems_ref.weaponsSaveInventory[0].projectilecount[currentWeapon.itemID] = 3;
			}
			else if(dataComps.invItems_ref.weaponsSaveInventory[0].projectilecount[currentWeapon.itemID] == 3)
			{
				dataComps.invItems_ref.weaponsSaveInventory[0].projectilecount[currentWeapon.itemID] = 6;
			}
			else if(dataComps.invItems_ref.weaponsSaveInventory[0].projectilecount[currentWeapon.itemID] >= 6)
			{
				increase = multiplier * dataComps.invItems_ref.weaponsSaveInventory[0].projectilecount[currentWeapon.itemID];
				dataComps.invItems_ref.weaponsSaveInventory[0].projectilecount[currentWeapon.itemID] += Mathf.FloorToInt(increase);
			}
			break;
		case WepUpgradeType.BurnsEnemies:
			dataComps.invItems_ref.weaponsSaveInventory[0].burnsEnemies[currentWeapon.itemID] = true;
			break;
		case WepUpgradeType.Range:
			increase = multiplier * dataComps.invItems_ref.weaponsSaveInventory[0].range[currentWeapon.itemID];
			dataComps.invItems_ref.weaponsSaveInventory[0].range[currentWeapon.itemID] += increase;
			break;	
		}
		dataComps.invItems_ref.SaveAllWeaponsStats();
		// Live weapon values are refreshed only when the upgraded weapon is the one currently
		// equipped.
		if(dataComps.playerWeapons_ref.CurrentWeaponBehaviorComponent.GetComponent<WeaponBehavior>().wepIndex == currentWeapon.itemID)
		{
			dataComps.playerWeapons_ref.CurrentWeaponBehaviorComponent.GetComponent<WeaponBehavior>().UpdateWeaponValues();
		}

	}

	/// <summary>
	/// Follows the same charge, level-up, save and refresh order as UpgradeWeapon, using the melee
	/// multiplier table and melee damage steps.
	/// </summary>
	public void UpgradeMeleeWeapon(MeleeUpgradeType wepUpg)
	{

		FetchMeleeMultiplier(wepUpg);
		SubstractGoldCubes(upgradeCost[dataComps.invItems_ref.weaponsSaveInventory[0].upgrades[currentWeapon.itemID]]);
		dataComps.invItems_ref.weaponsSaveInventory[0].upgrades[currentWeapon.itemID] += 1;
		if(SteamManager.Initialized)
		{
			dataComps.steamStatsAndAch_ref.UnlockAchievement(Achievement.ACH_FirstWeaponUpgrade);
		}
		switch(wepUpg)
		{
		case MeleeUpgradeType.AtkSpeed:

			break;
		case MeleeUpgradeType.BlockRanged:
			dataComps.invItems_ref.weaponsSaveInventory[0].onlyBlockMelee[currentWeapon.itemID] = false;
			break;
		case MeleeUpgradeType.Burns:
			dataComps.invItems_ref.weaponsSaveInventory[0].burnsEnemies[currentWeapon.itemID] = true;
			break;
		case MeleeUpgradeType.Damage:
			// Melee damage steps to 100, 150 and 200, then grows by percentage: 200 with a
			// multiplier of 0.2 gains 40, giving 240.
			if(dataComps.invItems_ref.weaponsSaveInventory[0].damage[currentWeapon.itemID] < 100)
			{
				dataComps.invItems_ref.weaponsSaveInventory[0].damage[currentWeapon.itemID] = 100;
			}
			else if(dataComps.invItems_ref.weaponsSaveInventory[0].damage[currentWeapon.itemID] >= 100 && dataComps.invItems_ref.weaponsSaveInventory[0].damage[currentWeapon.itemID] < 150)
			{
				dataComps.invItems_ref.weaponsSaveInventory[0].damage[currentWeapon.itemID] = 150;
			}
			else if(dataComps.invItems_ref.weaponsSaveInventory[0].damage[currentWeapon.itemID] >= 150 && dataComps.invItems_ref.weaponsSaveInventory[0].damage[currentWeapon.itemID] < 200)
			{
				dataComps.invItems_ref.weaponsSaveInventory[0].damage[currentWeapon.itemID] = 200;
			}
			else if(dataComps.invItems_ref.weaponsSaveInventory[0].damage[currentWeapon.itemID] >= 200)
			{
				increase = multiplier * dataComps.invItems_ref.weaponsSaveInventory[0].damage[currentWeapon.itemID];
				dataComps.invItems_ref.weaponsSaveInventory[0].damage[currentWeapon.itemID] += Mathf.FloorToInt(increase) ;
			}
			break;
		case MeleeUpgradeType.Force:
			increase = multiplier * dataComps.invItems_ref.weaponsSaveInventory[0].force[currentWeapon.itemID];
			dataComps.invItems_ref.weaponsSaveInventory[0].force[currentWeapon.itemID] += Mathf.FloorToInt(increase) ;
			break;
		case MeleeUpgradeType.Range:
			break;
		}
		dataComps.invItems_ref.SaveAllWeaponsStats();
		if(dataComps.playerWeapons_ref.CurrentWeaponBehaviorComponent.GetComponent<WeaponBehavior>().wepIndex == currentWeapon.itemID)
		{
			dataComps.playerWeapons_ref.CurrentWeaponBehaviorComponent.GetComponent<WeaponBehavior>().UpdateWeaponValues();
		}
	}
	
	/// <summary>
	/// Scans the table in order. If several rows share a type the last one wins, and if none match,
	/// multiplier keeps its old value.
	/// </summary>
	void FetchMultiplier(WepUpgradeType wepUpg)
	{
		for(int i = 0;i < upgradesMultiplier.Length;i++)
		{
			if(upgradesMultiplier[i].upgradeType == wepUpg)
				multiplier = upgradesMultiplier[i].mult;
		}
	}
	void FetchMeleeMultiplier(MeleeUpgradeType wepUpg)
	{
		for(int i = 0;i < upgradesMultiplierMelee.Length;i++)
		{
			if(upgradesMultiplierMelee[i].upgradeType == wepUpg)
				multiplier = upgradesMultiplierMelee[i].mult;
		}
	}

	/// <summary>
	/// Does nothing once the level has reached upgradeCost.Length. With enough gold it opens the
	/// pop-up and starts the spin; otherwise it shows the not-enough-gold popup. Example: level 1,
	/// costs {10, 25, 50}, 30 gold: 30 &gt;= 25, so the spin starts.
	/// </summary>
	public void OpenWeaponUpgrade()
	{
		if(dataComps.store.upgradeCost.Length > dataComps.invItems_ref.weaponsSaveInventory[0].upgrades[currentWeapon.itemID])
		{
			if(dataComps.invItems_ref.weaponsSaveInventory[0].upgrades[currentWeapon.itemID] < upgradeCost.Length && SaveSystem.GetGoldCubes() >= upgradeCost[dataComps.invItems_ref.weaponsSaveInventory[0].upgrades[currentWeapon.itemID]])
			{
				dataComps.storeWeaponPopUp.SetActive(true);
				upgradePopUpStatus = UpgradePopUpStatus.Spinning;
				dataComps.storeWepUpgrade_ref.StartSpinning();
			}
			if(SaveSystem.GetGoldCubes() < upgradeCost[dataComps.invItems_ref.weaponsSaveInventory[0].upgrades[currentWeapon.itemID]])
			{
				DisplayUI(2);
			}
		}
	}
	
	/// <summary>
	/// Closing waits 2.5 seconds in a coroutine, and each call starts its own delay.
	/// </summary>
	public void CloseWeaponUpgrade()
	{
		StartCoroutine(CloseWeaponUpgradeTimedCo());
	}
	
	IEnumerator CloseWeaponUpgradeTimedCo()
	{
		yield return new WaitForSeconds(2.5f);
		dataComps.storeWeaponPopUp.SetActive(false);
		upgradePopUpStatus = UpgradePopUpStatus.Closed;
	}
	#endregion

	/// <summary>
	/// While a weapon is selected, rewrites its next upgrade cost, or "Maxed Out", and the "Lv"
	/// label every frame. The max-upgrade achievement unlock is called every frame while a maxed
	/// weapon is selected.
	/// </summary>
	void Update()
	{
		if(currentWeapon.itemID != 000)
		{
			if(dataComps.store.upgradeCost.Length > dataComps.invItems_ref.weaponsSaveInventory[0].upgrades[currentWeapon.itemID])
			{
				dataComps.weaponUpgradePriceTxt.text = string.Empty + upgradeCost[dataComps.invItems_ref.weaponsSaveInventory[0].upgrades[currentWeapon.itemID]];
			}
			else if(dataComps.store.upgradeCost.Length <= dataComps.invItems_ref.weaponsSaveInventory[0].upgrades[currentWeapon.itemID])
			{
				dataComps.weaponUpgradePriceTxt.text = "Maxed Out";
				if(SteamManager.Initialized)
				{
					dataComps.steamStatsAndAch_ref.UnlockAchievement(Achievement.ACH_MaxWeaponUpgrade);
				}
			}
			if(dataComps.upgradeWepTxt)
			{
				dataComps.upgradeWepTxt.text = "Lv" + dataComps.invItems_ref.weaponsSaveInventory[0].upgrades[currentWeapon.itemID];
			}
		}
	}
	
	/// <summary>
	/// Requires an object tagged Database. Without one, FindGameObjectWithTag returns null and the
	/// GetComponent call throws.
	/// </summary>
	void LoadReferences()
	{
		dataComps = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>();
	}

	/// <summary>
	/// Inspector button that sets the saved balance to 9999 without raising updateGoldCubesUIEvent.
	/// </summary>
	[Inspector]
	public void GiveMoney()
	{
		SaveSystem.SetGoldCubes(9999);
	}
}
