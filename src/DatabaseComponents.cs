/*
 * Gathers references to scene objects and their components by looking them up by name or tag, and
 * stores them in public fields so other scripts can reach them through one component.
 * LoadDataComps runs the lookups in a fixed order and ends with LoadStoreComponents for the store
 * panel, and OnValidate reruns it whenever the editor validates this component. Most lookups sit
 * behind an existence check, so a missing object leaves that field with whatever value it held
 * before. inv_ref and invItems_ref are never looked up and must already be set, and every array
 * written by index must be sized beforehand.
 */
using UnityEngine;
using UnityEngine.UI;

public class DatabaseComponents : MonoBehaviour {

	[Range(0.0f, 1.0f)]
	[Header("Audio")]
	public float masterVolume;
	[Range(0.0f, 1.0f)]
	public float trackVolume;
	[Range(0.0f, 1.0f)]
	public float sfxVolume;
	public AudioHandler audioHandler_ref;

	[Space(10)]
	[Header("Player related Components")]
	[SerializeField]
	public FPSPlayer player_ref;
	public InputControl inputControl_ref;
	public FPSRigidBodyWalker playerRigid_ref;
	public PlayerLeveling playerLev_ref;
	public PlayerWeapons playerWeapons_ref;
	public PlayerInventory playerInventory_ref;
	public PlayerSpeaker playerSpeaker_ref;
	public AzuObjectPool objPoolingManager_ref;
	public GameObject visibleBody_ref;

	[Space(10)]
	[Header("Inventory Components")]
	public SaveMoney saveMoney_ref;
	public InventoryDatabase inv_ref;
	public HarvestingDatabase harvestData_ref;
	public InventoriesItems invItems_ref;
	public Store store;
	public GameObject storeWeaponPopUp;
	public StoreWepUpgrade storeWepUpgrade_ref;

	[Space(10)]
	[Header("NightMode related Components")]
	public NightModeSpawner night_ref;
	/// <summary>
	/// Needs at least three elements; LoadDataComps fills them from the NightModeCanvas children in
	/// the order 1, 2, 0.
	/// </summary>
	public GameObject[] nightModeCanvas;

	[Space(10)]
	[Space(10)]
	[Header("UI components")]
	public UIContainerComps UIContainer_ref;
	public HpandHungerUI hpAndHungerUI_ref;
	/// <summary>
	/// Needs at least one element, since index 0 is written without a check.
	/// </summary>
	public GameObject[] levelupUI;
	public PickupIconsPool pickUpIconsPool_ref;
	public Animator fallFader_ref;
	public Slider expSliderLighter;
	public Slider expSlider;
	/// <summary>
	/// Four slots, indexed up 0, right 1, down 2, left 3.
	/// </summary>
	public GameObject[] itemsHighlight;

	[Space(10)]
	[Header("Inventory Databases from I.M. system")]
	public ItemDataBaseList itemDataBaseList_ref;
	public BlueprintDatabase bluePrintData_ref;
	[Space(10)]
	[Header("Inventory Panels")]
	[Space(5)]
	public Inventory mainInventory_ref;
	public Inventory hotbarWeapons_ref;
	/// <summary>
	/// Must hold at least as many elements as keyboardHotbarNumbers has children.
	/// </summary>
	public GameObject[] hotbarWepKeysPC;
	public Animator leftHotbarweaponsXbox;
	public Animator rightHotbarweaponsXbox;
	/// <summary>
	/// Entries already set in the inspector are kept; LoadDataComps fills only the null ones, and
	/// itemHotbarSlot follows the same rule.
	/// </summary>
	public SelectedInvSlot[] wepHotbarSlot;
	public Inventory itemsInventory_ref;
	public Inventory hotbarItems_ref;
	public SelectedInvSlot[] itemHotbarSlot;
	public Inventory materialsInventory_ref;
	public Inventory craftingInventory_ref;
	public SelectedInvSlot[] craftingSlots_ref;
	public CraftResultSlot craftResultSlot_ref;
	public Text[] craftingSlotTxt;
	public GameObject recipeSlots;
	public RecipeSlot recipeSlot_ref;
	public NotificationSystem notificationSystem_ref;
	public GameObject eventSystem_ref;

	[Header("Store Components")]
	public GameObject storePanel;
	public SelectedInvSlot weaponStoreSlot;
	public Text weaponUpgradePriceTxt;
	/// <summary>
	/// This and every other store array here is written at indices 0 to 3, so each needs at least
	/// four elements.
	/// </summary>
	public SelectedInvSlot[] ammoStoreSlots;
	public Text[] ammoPriceTxt;
	public SelectedInvSlot[] itemStoreSlots;
	public Text[] itemPriceTxt;
	public SelectedInvSlot[] recipeStoreSlots;
	public Text[] recipePriceTxt;
	public Text[] recipeNameTxt;
	public Text upgradeWepTxt;
	public Text[] ammoAmmountTxt;

	[Header("Optional Missions UI")]
	[Space(10)]
	public MissionsManager missManager_ref;
	public GameObject[] OptionalMissionsUI;

	public string sceneName;

	[Space(15)]
	[Header("Platforms Manager")]
	public SteamStatsAndAchievements steamStatsAndAch_ref;

	/// <summary>
	/// Order matters in places: recipe slots load only after the Recipes reference is set, the
	/// inventory and the first hotbar slot load their references after the event system points at
	/// that slot, and the store panel is read last.
	/// </summary>
	public void LoadDataComps()
	{
		//Load Audio Components
		if (GameObject.FindGameObjectWithTag ("AudioHandler")) 
		{
			audioHandler_ref = GameObject.FindGameObjectWithTag ("AudioHandler").GetComponent<AudioHandler> ();	
		}

		//Load Player Components
		GameObject thisPlayer = GameObject.Find("FPS Player");
		// Without the player object, every player reference keeps its previous value.
		if (thisPlayer) 
		{
			player_ref  = thisPlayer.GetComponent<FPSPlayer>();
			inputControl_ref = player_ref.gameObject.GetComponent<InputControl>();
			playerRigid_ref = thisPlayer.GetComponent<FPSRigidBodyWalker>();
			// Read from this object, not from the player.
			playerLev_ref = gameObject.GetComponent<PlayerLeveling>();
			// Looked up without a check, so FPS Weapons must exist whenever FPS Player does.
			playerWeapons_ref = GameObject.Find("FPS Weapons").GetComponent<PlayerWeapons>();
			playerInventory_ref = thisPlayer.GetComponent<PlayerInventory>();
			// Copied from the FPSPlayer field rather than looked up as a component.
			playerSpeaker_ref = player_ref.playerSpeaker_ref;
		}
		if (GameObject.Find("VisibleBody")) 
		{
			visibleBody_ref = GameObject.Find("VisibleBody").gameObject;
		}

		//object pooling manager
		if (GameObject.Find("Object Pooling Manager")) 
		{
			objPoolingManager_ref = GameObject.Find("Object Pooling Manager").GetComponent<AzuObjectPool>();
		}

		//night mode manager components
		if (GameObject.Find("NightModeManager")) 
		{
			night_ref = GameObject.Find("NightModeManager").GetComponent<NightModeSpawner>();
			//night mode canvas
			nightModeCanvas[0] = GameObject.Find("NightModeCanvas").transform.GetChild(1).gameObject;
			nightModeCanvas[1] = GameObject.Find("NightModeCanvas").transform.GetChild(2).gameObject;
			nightModeCanvas[2] = GameObject.Find("NightModeCanvas").transform.GetChild(0).gameObject;
		}
		//Gold cubes
		if (GameObject.Find("GoldCubes")) 
		{
			saveMoney_ref = GameObject.Find("GoldCubes").GetComponent<SaveMoney>();
		}

		//level up ui's
		levelupUI[0] = GameObject.Find("Panel - Character Level");

		//gameplay canvas
		if(GameObject.Find("PickupIcons"))
		{
			pickUpIconsPool_ref = GameObject.Find ("PickupIcons").GetComponent<PickupIconsPool> ();
		}
		if (GameObject.Find ("GameplayCanvas")) 
		{
			hpAndHungerUI_ref = GameObject.Find ("GameplayCanvas").GetComponent <HpandHungerUI>();
		}
		if (GameObject.Find ("FallFader")) 
		{
			fallFader_ref = GameObject.Find ("FallFader").GetComponent<Animator> ();
		}
		//Experience bar
		if(GameObject.Find("Exp Slider"))
		{
			expSlider = GameObject.Find("Exp Slider").gameObject.GetComponent<Slider>();
		}
		if(GameObject.Find("Exp Slider Lighter"))
		{
		expSliderLighter = GameObject.Find("Exp Slider Lighter").gameObject.GetComponent<Slider>();
		}
		//UI Container divided in main and splited screen
		if (GameObject.Find ("UI Container")) 
		{
			UIContainer_ref = GameObject.Find ("UI Container").GetComponent<UIContainerComps>();
		}
		//Items Highlight
		if (GameObject.Find ("Arrow UP Highlight"))
		{
			itemsHighlight[0] = GameObject.Find ("Arrow UP Highlight");
		}
		if (GameObject.Find ("Arrow Down Highlight"))
		{
			itemsHighlight [2] = GameObject.Find ("Arrow Down Highlight");
		}
		if (GameObject.Find ("Arrow Right Highlight"))
		{
			itemsHighlight[1] = GameObject.Find ("Arrow Right Highlight");
		}
		if (GameObject.Find ("Arrow Left Highlight"))
		{
			itemsHighlight[3] = GameObject.Find ("Arrow Left Highlight");
		}

		//main inventory
		if (GameObject.FindGameObjectWithTag ("MainInventory")) 
		{
			mainInventory_ref = GameObject.FindGameObjectWithTag ("MainInventory").GetComponent <Inventory>();
		}

		//hotbar weapon inventory
		if (GameObject.Find ("Panel - HotbarWeapons")) 
		{
			hotbarWeapons_ref = GameObject.Find ("Panel - HotbarWeapons").GetComponent <Inventory>();
			//configures UI hotbar Selections
			for(int i = 0; i < wepHotbarSlot.Length; i++)
			{
				if (wepHotbarSlot [i] == null) 
				{
					// Slot i comes from child i of Slots - Inventory WeaponsHotbar; the item
					// hotbar below works the same way.
					wepHotbarSlot [i] = GameObject.Find ("Slots - Inventory WeaponsHotbar").transform.GetChild (i).GetComponent<SelectedInvSlot> ();
				}
			}
		}
		//keyboard numbers are child from keyboardHotbarNumbers
		if(GameObject.Find ("keyboardHotbarNumbers"))
		{
			GameObject keyboardNumbers = GameObject.Find ("keyboardHotbarNumbers");
			for(int i = 0; i < keyboardNumbers.transform.childCount; i++)
			{
				hotbarWepKeysPC [i] = keyboardNumbers.transform.GetChild (i).gameObject;

			}
		}
		//left and right Hotbar weapons Xbox
		if (GameObject.Find ("Left hotbar weapons Xbox"))
		{
			leftHotbarweaponsXbox = GameObject.Find ("Left hotbar weapons Xbox").GetComponent<Animator> ();
		}
		if (GameObject.Find ("Right hotbar weapons Xbox"))
		{
			rightHotbarweaponsXbox = GameObject.Find ("Right hotbar weapons Xbox").GetComponent<Animator> ();
		}
		//Items Inventory
		if (GameObject.FindGameObjectWithTag ("ItemsInv")) 
		{
			itemsInventory_ref = GameObject.FindGameObjectWithTag ("ItemsInv").GetComponent <Inventory>();
		}
		if (GameObject.Find ("Panel - HotbarItems")) 
		{
			hotbarItems_ref = GameObject.Find ("Panel - HotbarItems").GetComponent <Inventory>();
			//configures UI hotbar Selections
			for(int i = 0; i < itemHotbarSlot.Length; i++)
			{
				if (itemHotbarSlot [i] == null) 
				{
					itemHotbarSlot [i] = GameObject.Find ("Slots - Inventory Items Hotbar").transform.GetChild (i).GetComponent<SelectedInvSlot> ();
				}

			}
		}
		//Material inventory
		if (GameObject.FindGameObjectWithTag ("MaterialInv")) 
		{
			materialsInventory_ref = GameObject.FindGameObjectWithTag ("MaterialInv").GetComponent <Inventory>();
		}
		//Crafting Inventory
		if (GameObject.Find ("Panel - CraftSystem"))
		{
			craftingInventory_ref = GameObject.Find ("Panel - CraftSystem").GetComponent<Inventory> ();
			// Inside this block the result slot, the crafting slots parent, the three material
			// amount objects and the Recipes tag are looked up without checks, so they must exist
			// whenever the craft panel does.
			craftResultSlot_ref = GameObject.Find ("ResultSlot - CraftSystem").GetComponent<CraftResultSlot> ();
			for (int i = 0; i < craftingSlots_ref.Length; i++)
			{
				// Unlike the hotbar loops, this overwrites every entry.
				craftingSlots_ref [i] = GameObject.Find ("Slots - crafting").transform.GetChild (i).GetComponent<SelectedInvSlot>();
			}
			// Each amount label is the first child of its slot object.
			craftingSlotTxt[0] = GameObject.Find("MaterialAmmount Slot 1").transform.GetChild(0).GetComponent<Text>();
			craftingSlotTxt[1] = GameObject.Find("MaterialAmmount Slot 2").transform.GetChild(0).GetComponent<Text>();
			craftingSlotTxt[2] = GameObject.Find("MaterialAmmount Slot 3").transform.GetChild(0).GetComponent<Text>();
			recipeSlots = GameObject.FindGameObjectWithTag ("Recipes").gameObject;
		}

		//Missions Manager
		if(GameObject.Find("MissionsManager") )
		{
			missManager_ref = GameObject.Find("MissionsManager").GetComponent<MissionsManager>();
			for(int i = 0; i < OptionalMissionsUI.Length; i++ )
			{
				// One entry per child of MissionsUI, in child order, up to the array length.
				OptionalMissionsUI[i] = GameObject.Find("MissionsUI").transform.GetChild(i).gameObject;
			}
		}

		//EquipSlot
		if (GameObject.FindGameObjectWithTag ("Recipes")) 
		{
			recipeSlot_ref = GameObject.FindGameObjectWithTag ("Recipes").GetComponent<RecipeSlot> ();
			// LoadRecipeSlots runs on every LoadDataComps call, including each editor validation.
			recipeSlot_ref.LoadRecipeSlots ();
		}
		//Notification System
		if (GameObject.Find ("Panel - Notifications")) 
		{
			notificationSystem_ref = GameObject.Find ("Panel - Notifications").GetComponent<NotificationSystem> ();
		}

		//InvItems handler
		invItems_ref.LoadScriptsReferences ();
		//Event System
		eventSystem_ref = GameObject.Find ("EventSystem");
		// The first weapon hotbar slot becomes the initial selection for keyboard and gamepad
		// navigation; both LoadReferences calls run only when that slot exists.
		if (wepHotbarSlot [0]) 
		{
			eventSystem_ref.GetComponent<UnityEngine.EventSystems.EventSystem> ().firstSelectedGameObject = wepHotbarSlot [0].gameObject;
			inv_ref.LoadReferences ();
			wepHotbarSlot [0].LoadReferences ();

		}


		//Platform Manager
		if (GameObject.FindGameObjectWithTag ("PlatformManagers") && GameObject.FindGameObjectWithTag("PlatformManagers").GetComponent<SteamStatsAndAchievements>()) 
		{
			// Set only when the tagged object also carries this component; otherwise the field is
			// left as it was.
			steamStatsAndAch_ref = GameObject.FindGameObjectWithTag ("PlatformManagers").GetComponent<SteamStatsAndAchievements> ();
		}

		LoadStoreComponents ();

	}



	/// <summary>
	/// The editor calls this when the component loads or an inspector value changes, so the full
	/// scan runs at edit time and writes into the serialized fields; unchecked lookups need their
	/// objects present in the open scene.
	/// </summary>
	void OnValidate()
	{
		LoadDataComps ();
	}


	/// <summary>
	/// Reads the store UI; inv_ref must be set, because the Store is taken from its GameObject
	/// before any check.
	/// </summary>
	void LoadStoreComponents()
	{
		store = inv_ref.GetComponent<Store> ();

		//Load Store Components
		if (GameObject.Find ("Panel - InventoryStore")) 
		{
			storePanel = GameObject.Find ("Panel - InventoryStore");
		}

		//Load Weapon Upgrade
		if (GameObject.Find ("Slots - Store Upgrade")) 
		{
			weaponStoreSlot = GameObject.Find ("Slots - Store Upgrade").transform.GetChild(0).GetComponent<SelectedInvSlot> ();
		}
		if(GameObject.Find("GoldCube_Icon"))
		{
			// The price label is the second child of GoldCube_Icon.
			weaponUpgradePriceTxt = GameObject.Find ("GoldCube_Icon").transform.GetChild (1).GetComponent<Text> ();
		}

		//Load Store Ammo Slots
		if (GameObject.Find ("Slots - Store Items")) 
		{
			for (int i = 0; i < 4; i++) 
			{
				// The eight children split in half: 0 to 3 are ammo slots and 4 to 7 item slots,
				// so child 5 lands in itemStoreSlots[1].
				ammoStoreSlots [i] = GameObject.Find ("Slots - Store Items").transform.GetChild (i).GetComponent<SelectedInvSlot>();
				itemStoreSlots [i] = GameObject.Find ("Slots - Store Items").transform.GetChild (i+4).GetComponent<SelectedInvSlot>();
			}
		}
		if (GameObject.Find ("PricePanel_1")) 
		{
			for (int i = 0; i < 4; i++)
			{
				// Each price panel child holds its Text as its own first child; the item and
				// recipe panels below use the same layout.
				ammoPriceTxt [i] = GameObject.Find ("PricePanel_1").transform.GetChild (i).transform.GetChild(0).GetComponent<Text> ();
			}
		}

		//items Store
		if (GameObject.Find ("PricePanel_2")) 
		{
			for (int i = 0; i < 4; i++)
			{
				itemPriceTxt [i] = GameObject.Find ("PricePanel_2").transform.GetChild (i).transform.GetChild(0).GetComponent<Text> ();
			}
		}

		//Load Store Recipe Slots
		if (GameObject.Find ("Slots - Store Recipe")) 
		{
			for (int i = 0; i < 4; i++) 
			{
				recipeStoreSlots [i] = GameObject.Find ("Slots - Store Recipe").transform.GetChild (i).GetComponent<SelectedInvSlot>();
				
			}
		}
		if (GameObject.Find ("PricePanel_3")) 
		{
			for (int i = 0; i < 4; i++)
			{
				recipePriceTxt [i] = GameObject.Find ("PricePanel_3").transform.GetChild (i).transform.GetChild(0).GetComponent<Text> ();
			}
		}
		//Recipe Names own panel
		if (GameObject.Find ("Recipe Names")) 
		{
			for (int i = 0; i < 4; i++)
			{
				recipeNameTxt [i] = GameObject.Find ("Recipe Names").transform.GetChild (i).GetComponent<Text> ();
			}
		}
		//Weapon upgrade requirement panel
		if (GameObject.Find ("Slot - Machine")) 
		{
			storeWeaponPopUp = GameObject.Find ("Slot - Machine");
			storeWepUpgrade_ref = storeWeaponPopUp.GetComponent<StoreWepUpgrade> ();
		}
		if (GameObject.Find ("upgradeWepLevel")) 
		{
			upgradeWepTxt = GameObject.Find ("upgradeWepLevel").GetComponent<Text> ();
		}
		//Ammobox ammount in store
		if (GameObject.Find ("AmmoBox amounts"))
		{
			for (int i = 0; i < 4; i++) 
			{
				// Labels are direct children, read in child order.
				ammoAmmountTxt [i] = GameObject.Find ("AmmoBox amounts").transform.GetChild (i).GetComponent<Text> ();
			}
		}
	}
}
