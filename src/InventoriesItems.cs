/*
 * Keeps the player's weapons, items and recipes in memory and moves them to and from SaveSystem.
 * Start writes the inspector values to the save on a first run, then LoadInventories reads the
 * equipped hotbar IDs, starts EquipWeapons to rebuild both hotbars, and on later runs calls
 * LoadAllWeaponsStats, which goes through SaveSystemWeapons with sAction set to Load. Per-weapon
 * stats are parallel arrays indexed by weapon ID, item state is indexed by item ID minus 100, and
 * recipes by recipe index. Inspector buttons handle setup: finding references, sizing the arrays,
 * capturing initial weapon stats and writing test loadouts.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using UnityEngine.Events;
using EasyEditor;

#region Pre Defined Inventories Items and Weapons

/// <summary>
/// Every save-data array here is read and written only through element 0, so each array field is
/// expected to hold at least one element whose inner arrays are already sized, for example by
/// InitializeArrays.
/// </summary>
public class InventoriesItems : MonoBehaviour 
{
	#region Global Variables
		//Current State
		[Header("Current State")]
		public SavingAction saveStatus;
		//Save Actions Per Weapons and Items
		[Header("Save Actions")]
		public SaveAction sAction;

		/// <summary>
		/// Start checks this after loading the save and grants debug weapons, materials, items or
		/// recipes. The grants change only the in-memory arrays and inventories, not the save file.
		/// </summary>
		public TestMode testMode;
		//Already owned weapons clip Multiplier
		[Header("Already owned weapons clip Multiplier")]
		public int craftedWeaponClipMultiplier;
		[System.Serializable]
		public class WeaponSlots
		{
			/// <summary>
			/// A value of 0 marks an empty hotbar slot. EquipWeapons skips such slots and then
			/// destroys any child object left under them.
			/// </summary>
			public int weaponID;
		}
		[SerializeField]
		DatabaseComponents dataComps;
		//References of the atual weapon slots
		[ReadOnly]
		public WeaponSlots[] weaponSlots;
		//Last equipped Weapon
		public int lastEquippedWeapon;
		/// <summary>
		/// Filled from SaveSystem only on the Load path of SaveSystemWeapons, and only when the
		/// save is not a first run or the game is completed.
		/// </summary>
		public int lastEquippedWeaponSlot;
		//Reference for the weapon inventory
		[ReadOnly]
		public Inventory weponHotbar_ref;


		[System.Serializable]
		public class ItemSlots
		{
			/// <summary>
			/// A value of 0 marks an empty item hotbar slot, which EquipWeapons skips.
			/// </summary>
			public int itemID;
		}
		//References of the atual item slots
		public ItemSlots[] itemSlots;
		//Reference for the item inventory
		public Inventory hotbarItems_ref;


		//Weapon Slots Save Inventory
		[System.Serializable]
		public class WeaponsSaveInventory
		{
			public bool[] haveWeapon;
			public int[] ammoList;
			public int[] damage;
			public int[] force;
			public bool[] onlyBlockMelee;
			public float[] fireRate;
			public float[] range;
			public int[] clipSize;
			public int[] maxAmmo;
			public float[] reloadTime;
			public float[] reloadAnimTime;
			public int[] projectilecount;
			public float[] shotSpread;
			public float[] viewClimbUp;
			public float[] viewClimbSide;
			public float[] viewClimbRight;
			public bool[]  burnsEnemies;
			public float[] weaponPlayTime;
			public int[] upgrades;
		}
		/// <summary>
		/// Each inner array has one entry per weapon ID, and entry i matches
		/// playerWeapons_ref.weaponOrder[i]. That is why the save loops can copy by index.
		/// </summary>
		public WeaponsSaveInventory[] weaponsSaveInventory;
		[Header("The maximum number of times a weapon can be upgraded")]
		public int maxUpgrade;
		//Reference for the weapon inventory
		[ReadOnly] public Inventory weaponsInventory_ref;


		//Reference for the weapon BEHAVIOR prefabs
		[ReadOnly] public PlayerWeapons playerWeapons_ref;

		[SerializeField]
		ItemDataBaseList itemDataList_ref;

		//Item Slots Save Inventory
		[System.Serializable]
		public class ItemsSaveInventory
		{
			public bool[] haveItem;
			public int[] value;
		}
		/// <summary>
		/// Entry i describes the database item with ID i + 100. For example, entry 0 is item 100
		/// and entry 5 is item 105.
		/// </summary>
		public ItemsSaveInventory[] itemsSaveInventory;
		//Recipe List
		[System.Serializable]
		public class RecipesList
		{
			public bool[] haveRecipe;
			public bool[] isNew;
		}
		public RecipesList[] recipeList;
		/// <summary>
		/// SaveCustomWeapons reads six entries from this, one for each weapon hotbar slot.
		/// </summary>
		[Header("Save Custom Weapons")]
		public int[] wepslotsSaveTest;


		#region Delegates
				public delegate void UpdateWepID ();//called when a weapon from the database is updated
				/// <summary>
				/// Static, so every subscriber hears it no matter which instance raises it.
				/// EquipWeapons invokes it one frame after filling the hotbars.
				/// </summary>
				public static event UpdateWepID updateWepIDEvent;
				public delegate void UpdateItemID ();//called when an item from the database is updated
				public static event UpdateItemID updateItemIDEvent;
		#endregion
	#endregion

	#region Load Inventories

	/// <summary>
	/// On a first run of a game that is not completed, the inspector-configured arrays are saved
	/// before anything loads. This puts default stats on disk, and LoadInventories then skips
	/// loading them.
	/// </summary>
	void Start () 
	{
		//Load
		if (SaveSystem.IsFirstTime() && !SaveSystem.GetGameCompleted())
		{
			SaveAllWeaponsStats();
		}
		LoadInventories();



		//Add Weapons DEBUG
		if (testMode == TestMode.AllWeaponsUnlimited)
		{
			// Starts at 1, so weapon ID 0 is never granted. Weapon IDs are passed to the inventory
			// unchanged.
			for (int i = 1; i < dataComps.playerWeapons_ref.weaponOrder.Length; i++)
			{
				//Add Weapon
				dataComps.mainInventory_ref.addItemToInventory(i);
				//Load Save Data
				weaponsSaveInventory[0].haveWeapon[i] = true;
				// Only this mode overrides ammo. AllweaponsLimited below keeps whatever ammo the
				// save or inspector gave.
				weaponsSaveInventory[0].ammoList[i] = 999;
			}
		}


		if (testMode == TestMode.AllweaponsLimited)
		{
			for (int i = 1; i < dataComps.playerWeapons_ref.weaponOrder.Length; i++)
			{
				//Add Weapon
				dataComps.mainInventory_ref.addItemToInventory(i);
				//Load Save Data
				weaponsSaveInventory[0].haveWeapon[i] = true;
			}
		}	
			

		//Add All Items and Recipes Materials
		if (testMode == TestMode.AllMaterialsAndItems)
		{
			// Walks the database items from ID 100 upward, storing each at save index i. With 130
			// database entries, for example, i runs 0 to 29 and covers IDs 100 to 129.
			for (int i = 0; i < dataComps.itemDataBaseList_ref.itemList.Count -100; i++)
			{//Add for that specefic item type
				if (dataComps.itemDataBaseList_ref.getItemByID(i+100).itemType == ItemType.Material)
				{
					dataComps.materialsInventory_ref.addItemToInventory(i+100);
					itemsSaveInventory[0].haveItem[i] = true;
					// Materials are capped at 99 in the save value.
					itemsSaveInventory[0].value[i] = 99;//99 is max items for that type (is not the same of the stackable ammount)
				}

				if (dataComps.itemDataBaseList_ref.getItemByID(i+100).itemType == ItemType.Consumable)
				{//Add for that specefic item type
					dataComps.itemsInventory_ref.addItemToInventory(i+100);
					itemsSaveInventory[0].haveItem[i] = true;
					// Consumables are filled to the item's maxStack from the database instead of
					// the fixed 99 used for materials.
					itemsSaveInventory[0].value[i] = dataComps.itemDataBaseList_ref.getItemByID(i+100).maxStack;
				}
			}
		
			// Unlocks every recipe slot, as many as haveRecipe holds, 50 after InitializeArrays.
			for (int i = 0; i < (recipeList[0].haveRecipe.Length); i++)
			{
				recipeList[0].haveRecipe[i] = true;
			}
		}

		//Add All Items and Recipes Materials
		if (testMode == TestMode.OnlyMaterials)
		{
			// Same as AllMaterialsAndItems but grants only materials, skipping consumables.
			for (int i = 0; i < dataComps.itemDataBaseList_ref.itemList.Count -100; i++)
			{//Add for that specefic item type
				if (dataComps.itemDataBaseList_ref.getItemByID(i+100).itemType == ItemType.Material)
				{
					itemsSaveInventory[0].haveItem[i] = true;
					itemsSaveInventory[0].value[i] = 99;//99 is max items for that type (is not the same of the stackable ammount)
					dataComps.materialsInventory_ref.addItemToInventory(i+100);
				}
			}
			for (int i = 0; i < (recipeList[0].haveRecipe.Length); i++)
			{
				recipeList[0].haveRecipe[i] = true;
			}
		}
	}

	/// <summary>
	/// Must run after the references are set, because it writes into weaponSlots[0..5] and
	/// itemSlots[0..3] without checking their lengths.
	/// </summary>
	public void LoadInventories ()
	{
		//LOAD SAVEFILES
				//WEAPONS
				EquipmentData playerGearSave = SaveSystem.LoadEquipment();

		if (SaveSystem.IsFirstTime() && !SaveSystem.GetGameCompleted())
		{
				//Put the test weapon onn the first slot for the broken sword
				weaponSlots[0].weaponID = 28;
				playerGearSave.WeaponSlot1 = 28;
				SaveSystem.SaveEquipment(playerGearSave);
		}
		else
		{
				weaponSlots[0].weaponID = playerGearSave.WeaponSlot1;
		}
		weaponSlots[1].weaponID = playerGearSave.WeaponSlot2;
		weaponSlots[2].weaponID = playerGearSave.WeaponSlot3;
		weaponSlots[3].weaponID = playerGearSave.WeaponSlot4;
		weaponSlots[4].weaponID = playerGearSave.WeaponSlot5;
		weaponSlots[5].weaponID = playerGearSave.WeaponSlot6;

				//ITENS
		itemSlots[0].itemID = playerGearSave.ItemSlot1;
		itemSlots[1].itemID = playerGearSave.ItemSlot2;
		itemSlots[2].itemID = playerGearSave.ItemSlot3;
		itemSlots[3].itemID = playerGearSave.ItemSlot4;
		// Unity runs the coroutine up to its first yield inside this call, so both hotbars are
		// already cleared when LoadAllWeaponsStats runs below. The slots are filled 0.1 seconds
		// later.
		StartCoroutine(EquipWeapons());//Equip Weapons on Hotbar

		// Same guard as in LoadAllWeaponsStats. On a first run, the stats Start just saved stay in
		// memory as they are.
		if (!SaveSystem.IsFirstTime() || SaveSystem.GetGameCompleted())
		{
		//LOAD WEAPONS AND ITEMS VALUE
		LoadAllWeaponsStats(); 		//This should be called after equipping the weapons 
		}
	}

	/// <summary>
	/// Rebuilds both hotbars from weaponSlots and itemSlots over several frames. The waits let the
	/// cleared slots settle before new entries are added, and let the added entries exist before
	/// listeners and cleanup run.
	/// </summary>
	IEnumerator EquipWeapons ()
	 {
		//Cleaning the inventory
		weponHotbar_ref.deleteAllItems();
		hotbarItems_ref.deleteAllItems();
		yield return new WaitForSeconds(0.1f);
		//Weapons
		if (weaponSlots[0].weaponID != 0)
		{
			// The slot index matches the hotbar position, so saved slot 1 (WeaponSlot1) lands in
			// position 0.
			weponHotbar_ref.AddItemToSlot(0, weaponSlots[0].weaponID);
		}
		if (weaponSlots[1].weaponID != 0)
		{
			weponHotbar_ref.AddItemToSlot(1, weaponSlots[1].weaponID);
		}
		if (weaponSlots[2].weaponID != 0)
		{
			weponHotbar_ref.AddItemToSlot(2, weaponSlots[2].weaponID);
		}
		if (weaponSlots[3].weaponID != 0)
		{
			weponHotbar_ref.AddItemToSlot(3, weaponSlots[3].weaponID);
		}
		if (weaponSlots[4].weaponID != 0)
		{
			weponHotbar_ref.AddItemToSlot(4, weaponSlots[4].weaponID);
		}
		if (weaponSlots[5].weaponID != 0)
		{
			weponHotbar_ref.AddItemToSlot(5, weaponSlots[5].weaponID);
		}

		// Runs for all six hotbar slots, including empty ones, so each slot's display is refreshed
		// after the additions.
		dataComps.wepHotbarSlot[0].GetComponent<SelectedInvSlot>().MeleeWeaponValueDisplay();
		dataComps.wepHotbarSlot[1].GetComponent<SelectedInvSlot>().MeleeWeaponValueDisplay();
		dataComps.wepHotbarSlot[2].GetComponent<SelectedInvSlot>().MeleeWeaponValueDisplay();
		dataComps.wepHotbarSlot[3].GetComponent<SelectedInvSlot>().MeleeWeaponValueDisplay();
		dataComps.wepHotbarSlot[4].GetComponent<SelectedInvSlot>().MeleeWeaponValueDisplay();
		dataComps.wepHotbarSlot[5].GetComponent<SelectedInvSlot>().MeleeWeaponValueDisplay();

		//Items
		if (itemSlots[0].itemID != 0)
		{
			hotbarItems_ref.AddItemToSlot(0, itemSlots[0].itemID);
		} 
		if (itemSlots[1].itemID != 0)
		{
			hotbarItems_ref.AddItemToSlot(1, itemSlots[1].itemID);
		} 
		if (itemSlots[2].itemID != 0)
		{
			hotbarItems_ref.AddItemToSlot(2, itemSlots[2].itemID);
		} 
		if (itemSlots[3].itemID != 0)
		{
			hotbarItems_ref.AddItemToSlot(3, itemSlots[3].itemID);
		}
			// Runs once after all four item slots have been filled.
			hotbarItems_ref.updateIconSize();

		//Wait one more frame
		yield return null;
		//Call the Delegate Functions
		updateWepIDEvent();

		yield return null;

		//Remove Empty Slots
		for (int i = 0; i < weaponSlots.Length; i++)
		{
			// Clears any leftover child object under a hotbar slot whose saved ID is 0, so an
			// emptied slot shows nothing.
			if (weaponSlots[i].weaponID == 0 && dataComps.wepHotbarSlot[i].transform.childCount > 0)
				Destroy(dataComps.wepHotbarSlot[i].transform.GetChild(0).gameObject);
		}
	 }

	[Inspector]
	[Comment("Select your weapons ID and Save your custom weapons for testing")]
	public  void SaveCustomWeapons ()
	{
		// Loads the existing equipment record so that only the six weapon slot fields change and
		// the item slots keep their saved values.
		EquipmentData playerGearSave = SaveSystem.LoadEquipment();
		playerGearSave.WeaponSlot1 = wepslotsSaveTest[0];
		playerGearSave.WeaponSlot2 = wepslotsSaveTest[1];
		playerGearSave.WeaponSlot3 = wepslotsSaveTest[2];
		playerGearSave.WeaponSlot4 = wepslotsSaveTest[3];
		playerGearSave.WeaponSlot5 = wepslotsSaveTest[4];
		playerGearSave.WeaponSlot6 = wepslotsSaveTest[5];
		SaveSystem.SaveEquipment(playerGearSave);
	}

	[Comment("Click to LOAD this script references in inspector")]
	[Inspector]
	public void LoadScriptsReferences ()
	{
		// If no object has the Database tag, every reference stays as it was.
		if (GameObject.FindGameObjectWithTag("Database"))
		{	
			dataComps = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>();
			// Every reference comes from the same DatabaseComponents, so this class and the
			// database share one set of inventories.
			weponHotbar_ref = dataComps.hotbarWeapons_ref;
			hotbarItems_ref = dataComps.hotbarItems_ref;
			itemDataList_ref = dataComps.itemDataBaseList_ref;
			weaponsInventory_ref = dataComps.mainInventory_ref;
			playerWeapons_ref = dataComps.playerWeapons_ref;
		}
	}

	#endregion

	#region Weapons Inventory Values Save System V3

	/// <summary>
	/// Use this to Initialize Weapons Save Inventory
	/// </summary>
	[Comment("Use this to Initialize Weapons Save Inventory")]
	[Inspector]
	public void InitializeArrays ()
	{
		//Weapon Stats
		weaponsSaveInventory[0].haveWeapon = new bool[100];
		// Every weapon array gets 100 entries, which limits weapon IDs to 0–99. The save data's
		// arrays must be at least this long, because SaveSystemWeapons copies by index.
		weaponsSaveInventory[0].fireRate = new float[100];
		weaponsSaveInventory[0].clipSize = new int[100];
		weaponsSaveInventory[0].force = new int[100];
		weaponsSaveInventory[0].range = new float[100];
		weaponsSaveInventory[0].onlyBlockMelee = new bool[100];
		weaponsSaveInventory[0].burnsEnemies = new bool[100];
		weaponsSaveInventory[0].projectilecount = new int[100];
		weaponsSaveInventory[0].ammoList = new int[100];
		weaponsSaveInventory[0].damage = new int[100];
		weaponsSaveInventory[0].maxAmmo = new int[100];
		weaponsSaveInventory[0].reloadTime = new float[100];
		weaponsSaveInventory[0].reloadAnimTime = new float[100];
		weaponsSaveInventory[0].shotSpread = new float[100];
		weaponsSaveInventory[0].viewClimbUp = new float[100];
		weaponsSaveInventory[0].viewClimbSide = new float[100];
		weaponsSaveInventory[0].viewClimbRight = new float[100];
		weaponsSaveInventory[0].weaponPlayTime = new float[100];
		weaponsSaveInventory[0].upgrades = new int[100];


		//Initialize items save and currency inventory arrays
		itemsSaveInventory[0].haveItem = new bool[100];
		// 100 item entries cover database IDs 100 to 199 through the plus-100 offset.
		itemsSaveInventory[0].value = new int[100];
		//Initialize recipe array
		recipeList[0].haveRecipe = new bool[50];
		// Recipes get 50 entries, half the size of the weapon and item arrays.
		recipeList[0].isNew = new bool[50];
	}

	/// <summary>
	/// SAVE ALL 
	/// </summary>//Click Button
	[Inspector]
	[Comment("Button for Saving All weapons and Items")]
	public void SaveAllWeaponsStats ()
	{
		// Setting the action first makes SaveSystemWeapons take its Save branch.
		sAction = SaveAction.Save;
		SaveSystemWeapons();
	}
	//Load ALL
	[Comment("Button for Loading All weapons and Items")]
	[Inspector]
	public void LoadAllWeaponsStats ()
	{
		// On a first run that is not completed, nothing is loaded, so the in-memory values remain
		// the only source.
		if (!SaveSystem.IsFirstTime() || SaveSystem.GetGameCompleted())
		{
			sAction = SaveAction.Load;
			SaveSystemWeapons();
		}
	}

	//Save System
	public void SaveSystemWeapons ()
	{
		// The current save is read first, so the Save branch overwrites fields on an existing
		// record instead of building a new one.
		InventoryData playerInventoryStatsData = SaveSystem.LoadInventory();
		//Sounds / Status
		StartCoroutine(SaveStatusTimerCo());
				
		switch (sAction)
		{

		case SaveAction.Save:

			// Copies every weapon field by index into the save record. The loop length comes from
			// haveWeapon, so all the other stat arrays must be at least as long.
			for (int i = 0; i < weaponsSaveInventory[0].haveWeapon.Length; i++)
			{
			
				//Weapon Stats
				playerInventoryStatsData.HaveWeapon[i] = weaponsSaveInventory[0].haveWeapon[i];
				playerInventoryStatsData.WeaponDamage[i] = weaponsSaveInventory[0].damage[i];
				playerInventoryStatsData.WeaponForce[i] = weaponsSaveInventory[0].force[i];
				playerInventoryStatsData.WeaponRange[i] = weaponsSaveInventory[0].range[i];
				playerInventoryStatsData.WeaponProjectiles[i] = weaponsSaveInventory[0].projectilecount[i];
				playerInventoryStatsData.WeaponClipSize[i] = weaponsSaveInventory[0].clipSize[i];
				playerInventoryStatsData.WeaponFireRate[i] = weaponsSaveInventory[0].fireRate[i];
				playerInventoryStatsData.WeaponAmmo[i] = weaponsSaveInventory[0].ammoList[i];
				playerInventoryStatsData.WeaponMaxAmmo[i] = weaponsSaveInventory[0].maxAmmo[i];
				playerInventoryStatsData.WeaponReloadTime[i] = weaponsSaveInventory[0].reloadTime[i];
				playerInventoryStatsData.WeaponReloadAnimTime[i] = weaponsSaveInventory[0].reloadAnimTime[i];
				playerInventoryStatsData.WeaponShotSpread[i] = weaponsSaveInventory[0].shotSpread[i];
				playerInventoryStatsData.WeaponViewClimbUp[i] = weaponsSaveInventory[0].viewClimbUp[i];
				playerInventoryStatsData.WeaponViewClimbSide[i] = weaponsSaveInventory[0].viewClimbSide[i];
				playerInventoryStatsData.WeaponViewClimbRight[i] = weaponsSaveInventory[0].viewClimbRight[i];
				playerInventoryStatsData.WeaponBurnsEnemies[i] = weaponsSaveInventory[0].burnsEnemies[i];
				// The in-memory onlyBlockMelee value is stored under the save field
				// WeaponBlockRanged, and the Load branch reads it back from the same field.
				playerInventoryStatsData.WeaponBlockRanged[i] = weaponsSaveInventory[0].onlyBlockMelee[i];
				playerInventoryStatsData.WeaponPlayTime[i] = weaponsSaveInventory[0].weaponPlayTime[i];
				playerInventoryStatsData.WeaponUpgrades[i] = weaponsSaveInventory[0].upgrades[i];
			}

			//Save items data
			for (int i = 0; i < itemsSaveInventory[0].haveItem.Length; i++)
			{
				//Item
				playerInventoryStatsData.HaveItem[i] = itemsSaveInventory[0].haveItem[i];
				// Item values are saved whether or not the item is owned.
				playerInventoryStatsData.ItemValue[i] = itemsSaveInventory[0].value[i];
			}
			//Save Recipe List
			for (int i = 0; i < recipeList[0].haveRecipe.Length; i++)
			{
				playerInventoryStatsData.HaveRecipe[i] = recipeList[0].haveRecipe[i];
				// Recipe ownership and the isNew flag are saved together, by the same index.
				playerInventoryStatsData.RecipeisNew[i] = recipeList[0].isNew[i];
			}

			//Save Gear Stats
			SaveSystem.SaveInventory(playerInventoryStatsData); 

			// The whole record is written in one SaveInventory call after all three loops.
			break;
		case SaveAction.Load:
		
		// Repeats the guard from LoadAllWeaponsStats, so a direct call on a first run skips weapon
		// loading. Item and recipe loading below sit outside this block and still run.
		if (!SaveSystem.IsFirstTime() || SaveSystem.GetGameCompleted())
		{
			//Load Last Equipped Weapon
			lastEquippedWeaponSlot = SaveSystem.GetPlayerLastEquippedWeaponSlot();
			// Owned weapons are added to the main inventory as they are found, and every weapon
			// index, owned or not, gets its stats copied from the save.
			for (int i = 0; i < weaponsSaveInventory[0].haveWeapon.Length; i++)
			{
				//checks if have the weapon
				if (playerInventoryStatsData.HaveWeapon[i] == true)
				{
						//Have Weapon
					weaponsSaveInventory[0].haveWeapon[i] = true;
						//Load On the Inventory
					dataComps.mainInventory_ref.addItemToInventory(i);
				}
				else
				{
					// Ownership is cleared explicitly, so weapons marked owned in the inspector
					// are dropped if the save says otherwise.
					weaponsSaveInventory[0].haveWeapon[i] = false;
				}


					//Load
				weaponsSaveInventory[0].damage[i] = playerInventoryStatsData.WeaponDamage[i];
				weaponsSaveInventory[0].force[i] = playerInventoryStatsData.WeaponForce[i];
				weaponsSaveInventory[0].fireRate[i] = playerInventoryStatsData.WeaponFireRate[i];
				weaponsSaveInventory[0].range[i] = playerInventoryStatsData.WeaponRange[i];
				weaponsSaveInventory[0].projectilecount[i] = playerInventoryStatsData.WeaponProjectiles[i];
				weaponsSaveInventory[0].ammoList[i] = playerInventoryStatsData.WeaponAmmo[i];
				weaponsSaveInventory[0].clipSize[i] = playerInventoryStatsData.WeaponClipSize[i];
				weaponsSaveInventory[0].maxAmmo[i] = playerInventoryStatsData.WeaponMaxAmmo[i];
				weaponsSaveInventory[0].reloadTime[i] = playerInventoryStatsData.WeaponReloadTime[i];
				weaponsSaveInventory[0].reloadAnimTime[i] = playerInventoryStatsData.WeaponReloadAnimTime[i];
				weaponsSaveInventory[0].shotSpread[i] = playerInventoryStatsData.WeaponShotSpread[i];
				weaponsSaveInventory[0].viewClimbUp[i] = playerInventoryStatsData.WeaponViewClimbUp[i];
				weaponsSaveInventory[0].viewClimbSide[i] = playerInventoryStatsData.WeaponViewClimbSide[i];
				weaponsSaveInventory[0].viewClimbRight[i] = playerInventoryStatsData.WeaponViewClimbRight[i];
				weaponsSaveInventory[0].burnsEnemies[i] = playerInventoryStatsData.WeaponBurnsEnemies[i];
				weaponsSaveInventory[0].onlyBlockMelee[i] = playerInventoryStatsData.WeaponBlockRanged[i];
				weaponsSaveInventory[0].weaponPlayTime[i] = playerInventoryStatsData.WeaponPlayTime[i];
				weaponsSaveInventory[0].upgrades[i] = playerInventoryStatsData.WeaponUpgrades[i];
			}
		// Weapons not drawn yet take their saved stats too, so the hotbar shows their saved ammo.
		for (int i = 0; i < playerWeapons_ref.weaponOrder.Length; i++)
		{
			// Runs after every stat array has been filled, so each weapon reads its complete saved
			// values.
			playerWeapons_ref.weaponOrder[i].GetComponent<WeaponBehavior>().UpdateWeaponValues();
		}
		//Update Inventory
		dataComps.mainInventory_ref.stackableSettings();
		dataComps.mainInventory_ref.updateItemList();
		}
			//LOAD ITEM AND CURRENCIES SAVE
			for (int i = 0; i < itemsSaveInventory[0].haveItem.Length; i++) 
			{
					//Load
					itemsSaveInventory[0].haveItem[i] = playerInventoryStatsData.HaveItem[i];
				//Add Items to the Inventory
					if (itemsSaveInventory[0].haveItem[i] == true)
					{
						// Here the database list is indexed directly at i + 100, while Start looks
						// items up with getItemByID.
						if (dataComps.itemDataBaseList_ref.itemList[i+100].itemType == ItemType.Material)
						{
							dataComps.materialsInventory_ref.addItemToInventory(i+100);
						}

						// An item that is neither Material nor Consumable is still marked owned,
						// but it is added to neither inventory.
						if (dataComps.itemDataBaseList_ref.itemList[i+100].itemType == ItemType.Consumable)
						{//Add for that specefic item type
							dataComps.itemsInventory_ref.addItemToInventory(i+100);
						}
					}
					// The saved count is restored for every item index, including items that are
					// not owned.
					itemsSaveInventory[0].value[i] = playerInventoryStatsData.ItemValue[i];
			}
			//LOAD Recipe LIST
			for (int i = 0; i < recipeList[0].haveRecipe.Length; i++)
			{
					recipeList[0].haveRecipe[i] = playerInventoryStatsData.HaveRecipe[i];
					recipeList[0].isNew[i] = playerInventoryStatsData.RecipeisNew[i];
			}
		break;
		}
	}
	/// <summary>
	/// Only flips the status flag after a fixed 3-second delay. It does not wait for the save or
	/// load to finish.
	/// </summary>
	IEnumerator SaveStatusTimerCo ()
	{
		//Wait for 3 seconds
		yield return new WaitForSeconds(3);
		//Done
		saveStatus = SavingAction.Done;
	}
	#endregion

	#region Weapons Initial Values

	/// <summary>
	/// TO BE USED ONLY FOR CREATING INITIAL VALUES
	/// </summary>
	[Inspector]
	[Comment("Set initial Weapon Values")]
	public void SetWeaponInitialValues ()
	{//Activate All childObj weapon behaviors
		// Every weapon object is activated before its WeaponBehavior values are read, then
		// deactivated again afterward.
		for (int i = 0; i < playerWeapons_ref.weaponOrder.Length; i++)
		{
			playerWeapons_ref.weaponOrder[i].SetActive(true);
		}

		//Save Initial Values to the inventory list
		for (int i = 0; i < playerWeapons_ref.weaponOrder.Length; i++)
		{
			//Save Weapon Weapon stats on my inventory list scirpt
			weaponsSaveInventory[0].damage[i] = playerWeapons_ref.weaponOrder[i].GetComponent<WeaponBehavior>().damage;
			weaponsSaveInventory[0].force[i] = playerWeapons_ref.weaponOrder[i].GetComponent<WeaponBehavior>().force;
			weaponsSaveInventory[0].fireRate[i] = playerWeapons_ref.weaponOrder[i].GetComponent<WeaponBehavior>().fireRate;
			weaponsSaveInventory[0].ammoList[i] = playerWeapons_ref.weaponOrder[i].GetComponent<WeaponBehavior>().ammo;
			weaponsSaveInventory[0].range[i] = playerWeapons_ref.weaponOrder[i].GetComponent<WeaponBehavior>().range;
			weaponsSaveInventory[0].clipSize[i] = playerWeapons_ref.weaponOrder[i].GetComponent<WeaponBehavior>().bulletsPerClip;
			weaponsSaveInventory[0].maxAmmo[i] = playerWeapons_ref.weaponOrder[i].GetComponent<WeaponBehavior>().maxAmmo;
			weaponsSaveInventory[0].reloadTime[i] = playerWeapons_ref.weaponOrder[i].GetComponent<WeaponBehavior>().reloadTime;
			// The save field reloadAnimTime is filled from the behavior's reloadAnimSpeed.
			weaponsSaveInventory[0].reloadAnimTime[i] = playerWeapons_ref.weaponOrder[i].GetComponent<WeaponBehavior>().reloadAnimSpeed;
			weaponsSaveInventory[0].projectilecount[i] = playerWeapons_ref.weaponOrder[i].GetComponent<WeaponBehavior>().projectileCount;
			weaponsSaveInventory[0].shotSpread[i] = playerWeapons_ref.weaponOrder[i].GetComponent<WeaponBehavior>().shotSpread;
			weaponsSaveInventory[0].viewClimbUp[i] = playerWeapons_ref.weaponOrder[i].GetComponent<WeaponBehavior>().viewClimbUp;
			weaponsSaveInventory[0].viewClimbSide[i] = playerWeapons_ref.weaponOrder[i].GetComponent<WeaponBehavior>().viewClimbSide;
			weaponsSaveInventory[0].viewClimbRight[i] = playerWeapons_ref.weaponOrder[i].GetComponent<WeaponBehavior>().viewClimbRight;
			weaponsSaveInventory[0].burnsEnemies[i] = playerWeapons_ref.weaponOrder[i].GetComponent<WeaponBehavior>().burnsEnemies;
			weaponsSaveInventory[0].onlyBlockMelee[i] = playerWeapons_ref.weaponOrder[i].GetComponent<WeaponBehavior>().onlyBlockMelee;
			//Play Time
			weaponsSaveInventory[0].weaponPlayTime[i] = 0; 
		}
		//Desactivate All childObj again
		for (int i = 0; i < playerWeapons_ref.weaponOrder.Length; i++)
		{
			// Leaves every weapon object inactive, whatever state each one was in before the first
			// loop.
			playerWeapons_ref.weaponOrder[i].SetActive(false);
		}
	}
	#endregion
}
#endregion
