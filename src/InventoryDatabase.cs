/*
 * Keeps the player's item and material counts in one MonoBehaviour, loads them from SaveSystem in
 * Awake, and pushes most later changes back to the save and the inventory panels through the count
 * properties. Setting a count property looks up the matching Item by ID, reports any rise to
 * collect missions and the level pick-up tally, and then hands the new total to PickUpItem, which
 * writes the save arrays and adds the item to the items or materials panel the first time it
 * appears. The InvState property drives the inventory menu: each assignment raises static events
 * that switch slot interactivity, sends PlayerInventory.CallEvents codes for the panel being left,
 * and then EventHandler points the EventSystem at the new panel's first slot. Start and every
 * property setter read dataComps, so it must be wired in the inspector or by LoadReferences before
 * they run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// This is the database that keeps all the inventory and weapon information updated
/// and send the information to the other scripts, like the inventory, material and weapon ones
/// </summary>

public class InventoryDatabase : MonoBehaviour
{

    [EasyEditor.ReadOnly]
    [SerializeField]
    public int wepIndexToEquip; //Index of the Weapon to Equip

    [HideInInspector]
    public int max_amount; //Maximum amount of an item that we can carry

    //Materials variables
    [HideInInspector]
    public int goldCubes;
    public int apple;
    [HideInInspector]
    public int coconut;
    [HideInInspector]
    public int banana;
    [HideInInspector]
    public int wood;
    [HideInInspector]
    public int hardenedWood;
    [HideInInspector]
    public int hardenedDarkWood;
    [HideInInspector]
    public int darkWood;
    [HideInInspector]
    public int stone;
    [HideInInspector]
    public int darkStone;
    [HideInInspector]
    public int iron;
    [HideInInspector]
    public int darkIron;
    [HideInInspector]
    public int steel;
    [HideInInspector]
    public int darkSteel;
    [HideInInspector]
    public int matches;
    [HideInInspector]
    public int charcoal;
    [HideInInspector]
    public int ammoCasing;
    [HideInInspector]
    public int vines;
    [HideInInspector]
    public int rope;
    [HideInInspector]
    public int fire;
    [HideInInspector]
    public int cloth;
    [HideInInspector]
    public int sail;
    [HideInInspector]
    public int gold;
    [HideInInspector]
    public int raft;
    [HideInInspector]
    public int appleSalad;
    [HideInInspector]
    public int meat;
    [HideInInspector]
    public int flare;
    [HideInInspector]
    public int landmine;
    [HideInInspector]
    public int speedTreeSap;
    [HideInInspector]
    public int turret;
    [HideInInspector]
    public int fireTrap;
    [HideInInspector]
    public int toughnessTreeSap;
    [HideInInspector]
    public int healthPack;
    [HideInInspector]
    public int chickenAtk;
    [HideInInspector]
    public int ballisticHelmet;
    [HideInInspector]
    public int level2BodyArmor;
    [HideInInspector]
    public int level3BodyArmor;
    [HideInInspector]
    public int level4BodyArmor;
    [HideInInspector]
    public int bossStone;
    [HideInInspector]
    public int bonfire;
    [HideInInspector]
    public int woodArmor;
    [HideInInspector]
    public int grenade;

    [SerializeField]
    [EasyEditor.ReadOnly]
    public int itemIndexToCraft;
    [SerializeField]
    [EasyEditor.ReadOnly]
    public int itemIndexToEquip;

    //Booleans, to know from from which menu the player chose an specific option, like items,
    //materials, weapons, etc
    public bool fromItemsSelect;
    /// <summary>
    /// Each from-flag is set when its panel is entered and cleared by the InvState setter once
    /// another panel is entered and that panel's CallEvents code has been sent, so each code goes
    /// out once per visit; fromWepSelect instead leads to the delayed TurnOnLaterCo.
    /// </summary>
    public bool fromWepSelect;
    public bool fromMaterialSelect;
    public bool fromWepInv;

    [EasyEditor.Comment("This is the global reference for the lock index for locking the weapon slots")]
    public int lockIndex; //Global reference for the lock index for locking the weapon slots

    /// <summary>
    /// Item ID held by the highlighted hotbar slot, read from itemHotbarSlot; ItemHighlight sets it
    /// to 0 when that slot has no child.
    /// </summary>
    [EasyEditor.ReadOnly]
    [SerializeField]
    public int currentItemEquipped;
    /// <summary>
    /// Index into both dataComps.itemsHighlight and dataComps.itemHotbarSlot, so the two arrays
    /// must line up slot for slot; InitializeItemHighlight starts it from the saved last slot.
    /// </summary>
    public int currentItemSlotEquipped;
    /// <summary>
    /// Writing these three fields directly skips the CraftSlot properties, so the slot texts are
    /// not refreshed; go through CraftSlot1 to CraftSlot3 when the UI should follow.
    /// </summary>
    public int craftingSlot1; //Equipped item-1 to craft
    public int craftingSlot2; //Equipped item-2 to craft
    public int craftingSlot3; //Equipped Item-3 to craft

    /// <summary>
    /// LoadReferences overwrites entries 0 to 2 from dataComps, so the array must already hold at
    /// least three elements.
    /// </summary>
    [HeaderAttribute("Assign here the 3 crafitn slots texts.")]
    [SerializeField]
    public Text[] craftingSlotsText;

    /// <summary>
    /// Entry 0 is the horizontal axis name and entry 1 the vertical one; the InvState setter puts
    /// them back on the input module on every state change.
    /// </summary>
    public string[] dpadInputNames;
    public EventSystem eventSystem;
    public StandaloneInputModule inputManager;

    /// <summary>
    /// Indexed by inventory state in EventHandler (0 items, 1 materials, 3 weapon select, 4 weapon
    /// inventory, 5 item slots, 6 item select, 7 store); LoadReferences fills eight entries, so the
    /// array needs at least that many.
    /// </summary>
    [EasyEditor.Comment("Assign here, the first slots from each UI panel")]
    public EventSystemRefreshUI[] eventSystemRefreshUI;

    public InventoryState invState;
    public DatabaseComponents dataComps;

    public Transform inventoryInv; //Inventory inventory
    public Transform weaponSlotsInv;

    public Item item_ref; //reference to a item of the game

    public PlayerInventory playerInv_ref;

    [System.Serializable]
    public class EventSystemRefreshUI
    {
        public string firstSelectedName; //Name Reference
        public GameObject firstSelectedUI; //UI Ref
    }

    /// <summary>
    /// These events are static, so subscribers from any object hear every raise; each raise below
    /// is guarded by a null check, so with no subscriber nothing happens. The interactable pair is
    /// used for the weapon panels and the hotbar pair for the item hotbar.
    /// </summary>
    public delegate void TurnOffInteractable();
    public static event TurnOffInteractable turnOffInteractableEvent;

    public delegate void TurnONInteractable();
    public static event TurnONInteractable turnONInteractableEvent;

    public delegate void TurnOffInteItemHotbar();
    public static event TurnOffInteItemHotbar turnOffInteItemHotbarEvent;

    public delegate void TurnOnInteItemHotbar();
    public static event TurnOnInteItemHotbar turnOnInteItemHotbarEvent;

    //Mission event delegates
    [Header("Collect Mission Variables")]
    public CollectName colNameRef;
    /// <summary>
    /// The collect, recipe and crafting events take no arguments; listeners read these paired
    /// fields, which the matching Call method fills just before raising, so the values stay set
    /// even when nobody is listening.
    /// </summary>
    public int colAmmount; //quantity
    public delegate void CollectMission();
    public static event CollectMission collectMissionEvent;

    [Header("Collect Recipes")]
    public collectItem recipeName;
    public int recipeAmmount;
    public delegate void CollectRecipe();
    public static event CollectRecipe collectRecipeEvent;

    [Header("Crafting Mission Variables")]
    public craftItem craftedItem;
    public int craftedAmmount;
    public delegate void CraftingMission();
    public static event CraftingMission craftingMissionEvent;

    /// <summary>
    /// The setter stores the value, then updates text 0: setting 3 shows "3" only while the text
    /// object is active, setting 0 clears the text even when it is hidden, and a negative value
    /// leaves the old text in place.
    /// </summary>
    public int CraftSlot1
    {
        get
        {
            return craftingSlot1;
        }
        set
        {
            craftingSlot1 = value;
            if (craftingSlot1 > 0 && craftingSlotsText[0].gameObject.activeSelf)
            {
                craftingSlotsText[0].text = string.Empty + craftingSlot1;
            }
            if (craftingSlot1 == 0)
            {
                craftingSlotsText[0].text = string.Empty;
            }
        }
    }

    /// <summary>
    /// Same rules as CraftSlot1, applied to craftingSlotsText[1].
    /// </summary>
    public int CraftSlot2
    {
        get
        {
            return craftingSlot2;
        }
        set
        {
            craftingSlot2 = value;
            if (craftingSlot2 > 0 && craftingSlotsText[1].gameObject.activeSelf)
            {
                craftingSlotsText[1].text = string.Empty + craftingSlot2;
            }
            if (craftingSlot2 == 0)
            {
                craftingSlotsText[1].text = string.Empty;
            }
        }
    }

    /// <summary>
    /// Same rules as CraftSlot1, applied to craftingSlotsText[2].
    /// </summary>
    public int CraftSlot3
    {
        get
        {
            return craftingSlot3;
        }
        set
        {
            craftingSlot3 = value;
            if (craftingSlot3 > 0 && craftingSlotsText[2].gameObject.activeSelf)
            {
                craftingSlotsText[2].text = string.Empty + craftingSlot3;
            }
            if (craftingSlot3 == 0)
            {
                craftingSlotsText[2].text = string.Empty;
            }
        }
    }

    /// <summary>
    /// Runs after every Awake, so the counts are already loaded here; both calls read dataComps and
    /// would throw if it were still unset.
    /// </summary>
    void Start()
    {
        InitializeItemHighlight();

        // Hides every PC weapon key hint whatever the Xbox UI flag says, so the hints start hidden
        // until WepSelect shows them.
        TogglePCHotbarKeysUIForced();
    }

    //Inventory State
    public InventoryState InvState
    {
        get
        {
            return invState;
        }
        // Order inside the setter: store the state, reset the axes, run the state's events and
        // CallEvents codes, then let EventHandler pick the first selected slot. States not listed
        // in the switch still get the axis reset and EventHandler.
        set
        {
            invState = value;

            // The default axes are restored on each assignment; only WepSlots swaps in the dpad
            // axes below, and the next state change undoes that swap.
            inputManager.horizontalAxis = dpadInputNames[0];
            inputManager.verticalAxis = dpadInputNames[1];

            switch (invState)
            {
                // Leaving the weapon inventory sends code 1 and leaving material select sends code
                // 6; the matching flag is cleared right after, so returning here again sends
                // nothing more.
                case InventoryState.ItemsInventory:
                    fromItemsSelect = true;
                    if (turnOffInteractableEvent != null)
                    {
                        turnOffInteractableEvent();
                    }
                    if (turnOffInteItemHotbarEvent != null)
                    {
                        turnOffInteItemHotbarEvent();
                    }
                    if (fromWepInv)
                    {
                        playerInv_ref.CallEvents(1);
                        fromWepInv = false;
                    }

                    if (fromMaterialSelect)
                    {
                        playerInv_ref.CallEvents(6);
                        fromMaterialSelect = false;
                    }

                    TogglePCHotbarKeysUI(false);

                    break;
                // Entering the weapon inventory closes any open material or item select with codes
                // 6 and 8. When coming from weapon select, code 4 is not sent at once but by
                // TurnOnLaterCo a frame later.
                case InventoryState.WepInventory:
                    fromWepInv = true;
                    if (turnOffInteractableEvent != null)
                    {
                        turnOffInteractableEvent();
                    }

                    if (fromMaterialSelect)
                    {
                        playerInv_ref.CallEvents(6);
                        fromMaterialSelect = false;
                    }

                    if (fromItemsSelect)
                    {
                        playerInv_ref.CallEvents(8);
                        fromItemsSelect = false;
                    }

                    if (fromWepSelect)
                    {
                        fromWepSelect = false;
                        StartCoroutine(TurnOnLaterCo());
                    }
                break;
                // Weapon hotbar slots are navigated with the fixed "HorizontalDpad" and
                // "VerticalDpad" axes instead of the names in dpadInputNames.
                case InventoryState.WepSlots:
                    inputManager.horizontalAxis = "HorizontalDpad";
                    inputManager.verticalAxis = "VerticalDpad";
                    if (turnONInteractableEvent != null)
                    {
                        turnONInteractableEvent();
                    }

                    TogglePCHotbarKeysUI(false);
                break;
                case InventoryState.ItemSlots:
                    if (turnOnInteItemHotbarEvent != null)
                    {
                        turnOnInteItemHotbarEvent();
                    }
                break;
                // Unlike ItemsInventory, this state sends code 6 every time, without checking
                // fromMaterialSelect.
                case InventoryState.ItemSelect:
                    fromItemsSelect = true;

                    playerInv_ref.CallEvents(6);

                    if (turnOnInteItemHotbarEvent != null)
                    {
                        turnOnInteItemHotbarEvent();
                    }
                break;
                // The only state that shows the PC key hints; every other state that calls
                // TogglePCHotbarKeysUI hides them.
                case InventoryState.WepSelect:
                    fromWepSelect = true;

                    playerInv_ref.CallEvents(3);

                    if (turnONInteractableEvent != null)
                    {
                        turnONInteractableEvent();
                    }

                    TogglePCHotbarKeysUI(true);
                break;
                // Entering the material panel closes the weapon inventory (code 1) and item select
                // (code 8) if they were open, clearing each flag once its code is sent.
                case InventoryState.MaterialInventory:
                    if (turnOffInteractableEvent != null)
                    {
                        turnOffInteractableEvent();
                    }

                    fromMaterialSelect = true;

                    if (fromWepInv)
                    {
                        playerInv_ref.CallEvents(1);

                        fromWepInv = false;
                    }

                    if (fromItemsSelect)
                    {
                        playerInv_ref.CallEvents(8);

                        fromItemsSelect = false;
                    }

                    TogglePCHotbarKeysUI(false);
                break;

                // The store sends codes 1, 6 and 8 every time, whatever the from-flags hold, and
                // leaves those flags as they are.
                case InventoryState.StoreSlot:
                    if (turnOffInteractableEvent != null)
                    {
                        turnOffInteractableEvent();
                    }
                    if (turnOffInteItemHotbarEvent != null)
                    {
                        turnOffInteItemHotbarEvent();
                    }

                    playerInv_ref.CallEvents(1);
                    playerInv_ref.CallEvents(6);
                    playerInv_ref.CallEvents(8);

                    TogglePCHotbarKeysUI(false);
                break;
            }

            // Called after the switch, so the events and CallEvents codes above have already run
            // before the new first selection is applied.
            EventHandler();
        } 
    }

    /// <summary>
    /// Maps the current state to the UI object the EventSystem selects first; WepSlots takes the
    /// weapon hotbar slot at lastEquippedWeaponSlot instead of an array entry. A state with no case
    /// keeps the old selection but still gets the reset coroutine at the end.
    /// </summary>
    void EventHandler()
    {
        switch(invState)
        {
            case InventoryState.ItemsInventory:
                eventSystem.firstSelectedGameObject = eventSystemRefreshUI[0].firstSelectedUI;
            
                // UpdateModules makes the EventSystem refresh its list of input modules, which
                // matters because the setter may just have changed the input module's axis names.
                eventSystem.UpdateModules();
            break;
            case InventoryState.MaterialInventory:
                eventSystem.firstSelectedGameObject = eventSystemRefreshUI[1].firstSelectedUI;
            
                eventSystem.UpdateModules();
            break;
            case InventoryState.WepSlots:
                eventSystem.firstSelectedGameObject = dataComps.wepHotbarSlot[dataComps.invItems_ref.lastEquippedWeaponSlot].gameObject;
            
                eventSystem.UpdateModules();
            break;
            case InventoryState.WepSelect:
                eventSystem.firstSelectedGameObject = eventSystemRefreshUI[3].firstSelectedUI;
            
                eventSystem.UpdateModules();
            break;
            case InventoryState.WepInventory:
                eventSystem.firstSelectedGameObject = eventSystemRefreshUI[4].firstSelectedUI;
            
                eventSystem.UpdateModules();
            break;
            case InventoryState.ItemSlots:
                eventSystem.firstSelectedGameObject = eventSystemRefreshUI[5].firstSelectedUI;
            
                eventSystem.UpdateModules();
            break;
            case InventoryState.ItemSelect:
                eventSystem.firstSelectedGameObject = eventSystemRefreshUI[6].firstSelectedUI;
            
                eventSystem.UpdateModules();
            break;
            case InventoryState.StoreSlot:
                eventSystem.firstSelectedGameObject = eventSystemRefreshUI[7].firstSelectedUI;
            
                eventSystem.UpdateModules();
            break;
        }

        // Every state change ends by switching the EventSystem off for one frame and back on.
        StartCoroutine(ResetComponent());
    }

    /// <summary>
    /// Waits one frame, sends code 4, waits one more frame, then starts its own reset. EventHandler
    /// has already started a reset in the same setter call, so two ResetComponent runs can overlap
    /// a frame apart.
    /// </summary>
    IEnumerator TurnOnLaterCo()
    {
        yield return null;

        playerInv_ref.CallEvents(4);

        yield return null;

        StartCoroutine(ResetComponent());
    }

    /// <summary>
    /// Turns the EventSystem off and on again within a single call, with no frame between, unlike
    /// ResetComponent.
    /// </summary>
    public void ResetEventSystem()
    {
        eventSystem.enabled = false;

        eventSystem.enabled = true;
    }

    /// <summary>
    /// Keeps the EventSystem disabled for exactly one frame; during that frame it handles no UI
    /// navigation or input.
    /// </summary>
    IEnumerator ResetComponent()
    {
        eventSystem.enabled = false;

        yield return null;

        eventSystem.enabled = true;
    }

    public static InventoryDatabase instance;

    public static InventoryDatabase Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Stores the name and amount before raising, so a listener reading colNameRef and colAmmount
    /// sees this call's values.
    /// </summary>
    public void CallCollectEvent(CollectName colName, int ammount)
    {
        colNameRef = colName;
        colAmmount = ammount;
        if (collectMissionEvent != null)
        {
            collectMissionEvent();
        }
    }

    /// <summary>
    /// The count properties call this before storing a new count. A rise is an item collected:
    /// collect missions hear the amount gained, and the island's pick-up tally grows by it. A drop
    /// (items spent) raises nothing.
    /// </summary>
    void CollectedItem(CollectName colName, int oldAmmount, int newAmmount)
    {
        if (newAmmount > oldAmmount)
        {
            // Example: apples going from 3 to 5 adds 2 to levelPickedUp and sends (Apples, 2) to
            // collect missions; going from 5 to 3 does neither.
            dataComps.GetComponent<DataBaseManager>().levelPickedUp += newAmmount - oldAmmount;
            CallCollectEvent(colName, newAmmount - oldAmmount);
        }
    }

    /// <summary>
    /// Fills recipeName and recipeAmmount first, then raises collectRecipeEvent if anyone listens.
    /// </summary>
    public void CallCollectRecipe(collectItem colName, int ammount)
    {
        recipeName = colName;
        recipeAmmount = ammount;
        if (collectRecipeEvent != null)
        {
            collectRecipeEvent();
        }
    }

    /// <summary>
    /// Fills craftedItem and craftedAmmount first, then raises craftingMissionEvent if anyone
    /// listens.
    /// </summary>
    public void CallCraftedEvent(craftItem item, int ammount)
    {
        craftedItem = item;
        craftedAmmount = ammount;
        if (craftingMissionEvent != null)
        {
            craftingMissionEvent();
        }
    }

    //Materials
    public int GoldCubes
    {
        get
        {
            return goldCubes;
        }
        // Saves the new total at once through its own SaveSystem entry; this count raises no
        // collect notice and touches no inventory panel.
        set
        {
            goldCubes = value;
            SaveSystem.SetGoldCubes(goldCubes);
        }
    }

    public int Apples
    {
        get
        {
            return apple;
        }
        // The order matters: CollectedItem must see the old field before it is overwritten, or the
        // gain would always be 0; PickUpItem then saves the new total and updates the panel.
        // item_ref is a shared field, so it holds the last item set through any count property.
        set
        {
            // Item 125 is saved by PickUpItem at index 125 - 100 = 25, the same index Awake reads
            // back into apple.
            item_ref = dataComps.itemDataBaseList_ref.getItemByID(125);

            CollectedItem(CollectName.Apples, apple, value);
            apple = value;
            PickUpItem(item_ref, value);
        }
    }

    public int Banana
    {
        get
        {
            return banana;
        }
        set
        {
            item_ref = dataComps.itemDataBaseList_ref.getItemByID(128);

            CollectedItem(CollectName.Banana, banana, value);
            banana = value;
            PickUpItem(item_ref, value);
        }
    }

    public int Coconut
    {
        get
        {
            return coconut;
        }
        set
        {
            item_ref = dataComps.itemDataBaseList_ref.getItemByID(129);

            CollectedItem(CollectName.Coconut, coconut, value);
            coconut = value;
            PickUpItem(item_ref, value);
        }
    }

    public int Wood
    {
        get
        {
            return wood;
        }
        set
        {
            item_ref = dataComps.itemDataBaseList_ref.getItemByID(100);

            CollectedItem(CollectName.Wood, wood, value);
            wood = value;
            PickUpItem(item_ref, value);
        }
    }

    public int HardenedWood
    {
        get
        {
            return hardenedWood;
        }
        set
        {
            item_ref = dataComps.itemDataBaseList_ref.getItemByID(105);

            CollectedItem(CollectName.HardenedWood, hardenedWood, value);
            hardenedWood = value;
            PickUpItem(item_ref, value);
        }
    }

    public int DarkWood
    {
        get
        {
            return darkWood;
        }
        set
        {
            item_ref = dataComps.itemDataBaseList_ref.getItemByID(101);

            CollectedItem(CollectName.DarkWood, darkWood, value);
            darkWood = value;
            PickUpItem(item_ref, value);
        }
    }

    public int HardenedDarkWood
    {
        get
        {
            return hardenedDarkWood;
        }
        set
        {
            item_ref = dataComps.itemDataBaseList_ref.getItemByID(106);

            CollectedItem(CollectName.HardenedDarkWood, hardenedDarkWood, value);
            hardenedDarkWood = value;
            PickUpItem(item_ref, value);
        }
    }

    public int Stone
    {
        get
        {
            return stone;
        }
        set
        {
            item_ref = dataComps.itemDataBaseList_ref.getItemByID(102);

            CollectedItem(CollectName.Stone, stone, value);
            stone = value;
            PickUpItem(item_ref, value);
        }
    }

    public int DarkStone
    {
        get
        {
            return darkStone;
        }
        set
        {
            item_ref = dataComps.itemDataBaseList_ref.getItemByID(103);

            CollectedItem(CollectName.DarkStone, darkStone, value);
            darkStone = value;
            PickUpItem(item_ref, value);
        }
    }

    public int Iron
    {
        get
        {
            return iron;
        }
        set
        {
            item_ref = dataComps.itemDataBaseList_ref.getItemByID(107);

            CollectedItem(CollectName.Iron, iron, value);
            iron = value;
            PickUpItem(item_ref, value);
        }
    }

    public int DarkIron
    {
        get
        {
            return darkIron;
        }
        set
        {
            item_ref = dataComps.itemDataBaseList_ref.getItemByID(108);

            CollectedItem(CollectName.DarkIron, darkIron, value);
            darkIron = value;
            PickUpItem(item_ref, value);
        }
    }

    public int Steel
    {
        get
        {
            return steel;
        }
        set
        {
            item_ref = dataComps.itemDataBaseList_ref.getItemByID(109);

            CollectedItem(CollectName.Steel, steel, value);
            steel = value;
            PickUpItem(item_ref, value);
        }
    }

    public int DarkSteel
    {
        get
        {
            return darkSteel;
        }
        set
        {
            item_ref = dataComps.itemDataBaseList_ref.getItemByID(110);

            CollectedItem(CollectName.DarkSteel, darkSteel, value);
            darkSteel = value;
            PickUpItem(item_ref, value);
        }
    }

    public int Charcoal
    {
        get
        {
            return charcoal;
        }
        set
        {
            item_ref = dataComps.itemDataBaseList_ref.getItemByID(111);

            CollectedItem(CollectName.Charcoal, charcoal, value);
            charcoal = value;
            PickUpItem(item_ref, value);
        }
    }

    public int Vines
    {
        get
        {
            return vines;
        }
        set
        {
            // Item 104 maps to save index 4, which Awake loads into vines. PickUpItem gets the
            // field after it is assigned, which at that point equals value.
            item_ref = dataComps.itemDataBaseList_ref.getItemByID(104);

            CollectedItem(CollectName.Vines, vines, value);
            vines = value;
            PickUpItem(item_ref, vines);
        }
    }

    public int Bonfire
    {
        get
        {
            return bonfire;
        }
        set
        {
            // Item 120 maps to save index 20, which Awake loads into bonfire.
            item_ref = dataComps.itemDataBaseList_ref.getItemByID(120);

            CollectedItem(CollectName.Bonfire, bonfire, value);
            bonfire = value;
            PickUpItem(item_ref, value);
        }
    }

    public int Cloth
    {
        get
        {
            return cloth;
        }
        set
        {
            item_ref = dataComps.itemDataBaseList_ref.getItemByID(112);

            CollectedItem(CollectName.Cloth, cloth, value);
            cloth = value;
            PickUpItem(item_ref, value);
        }
    }


    public int Meat
    {
        get
        {
            return meat;
        }
        set
        {
            item_ref = dataComps.itemDataBaseList_ref.getItemByID(127);

            CollectedItem(CollectName.Meat, meat, value);
            meat = value;
            PickUpItem(item_ref, value);
        }
    }

    public int Flare
    {
        get
        {
            return flare;
        }
        set
        {
            item_ref = dataComps.itemDataBaseList_ref.getItemByID(117);

            CollectedItem(CollectName.Flare, flare, value);
            flare = value;
            PickUpItem(item_ref, value);
        }
    }

    public int Landmine
    {
        get
        {
            return landmine;
        }
        set
        {
            item_ref = dataComps.itemDataBaseList_ref.getItemByID(118);

            CollectedItem(CollectName.Landmine, landmine, value);
            landmine = value;
            PickUpItem(item_ref, value);
        }
    }

    public int SpeedTreeSap
    {
        get
        {
            return speedTreeSap;
        }
        set
        {
            item_ref = dataComps.itemDataBaseList_ref.getItemByID(119);

            CollectedItem(CollectName.SpeedTreeSap, speedTreeSap, value);
            speedTreeSap = value;
            PickUpItem(item_ref, value);
        }
    }

    public int Turret
    {
        get
        {
            return turret;
        }
        set
        {
            item_ref = dataComps.itemDataBaseList_ref.getItemByID(121);

            CollectedItem(CollectName.Turret, turret, value);
            turret = value;
            PickUpItem(item_ref, value);
        }
    }

    public int FireTrap
    {
        get
        {
            return fireTrap;
        }
        set
        {
            item_ref = dataComps.itemDataBaseList_ref.getItemByID(122);

            CollectedItem(CollectName.FireTrap, fireTrap, value);
            fireTrap = value;
            PickUpItem(item_ref, value);
        }
    }

    public int ToughnessTreeSap
    {
        get
        {
            return toughnessTreeSap;
        }
        set
        {
            item_ref = dataComps.itemDataBaseList_ref.getItemByID(123);

            CollectedItem(CollectName.ToughnessTreeSap, toughnessTreeSap, value);
            toughnessTreeSap = value;
            PickUpItem(item_ref, value);
        }
    }

    public int HealthPack
    {
        get
        {
            return healthPack;
        }
        set
        {
            item_ref = dataComps.itemDataBaseList_ref.getItemByID(124);

            CollectedItem(CollectName.HealthPack, healthPack, value);
            healthPack = value;
            PickUpItem(item_ref, value);
        }
    }

    public int ChickenAtk
    {
        get
        {
            return chickenAtk;
        }
        set
        {
            // Item 136 maps to save index 36, which Awake loads into chickenAtk.
            item_ref = dataComps.itemDataBaseList_ref.getItemByID(136);

            CollectedItem(CollectName.ChickenAtk, chickenAtk, value);
            chickenAtk = value;
            PickUpItem(item_ref, value);
        }
    }

    public int BossStone
    {
        get
        {
            return bossStone;
        }
        // Only stores the count and reports a rise to collect missions; there is no Item lookup,
        // no save write and no panel update, and Awake does not load this field.
        set
        {
            CollectedItem(CollectName.BossStone, bossStone, value);
            bossStone = value;
        }
    }

    public int WoodArmor
    {
        get
        {
            return woodArmor;
        }
        set
        {
            item_ref = dataComps.itemDataBaseList_ref.getItemByID(131);

            CollectedItem(CollectName.WoodArmor, woodArmor, value);
            woodArmor = value;
            PickUpItem(item_ref, value);
        }
    }

    public int BallisticHelmet
    {
        get
        {
            return ballisticHelmet;
        }
        set
        {
            item_ref = dataComps.itemDataBaseList_ref.getItemByID(113);

            CollectedItem(CollectName.BallisticHelmet, ballisticHelmet, value);
            ballisticHelmet = value;
            PickUpItem(item_ref, value);
        }
    }

    public int Level2BodyArmor
    {
        get
        {
            return level2BodyArmor;
        }
        set
        {
            item_ref = dataComps.itemDataBaseList_ref.getItemByID(114);

            CollectedItem(CollectName.Level2BodyArmor, level2BodyArmor, value);
            level2BodyArmor = value;
            PickUpItem(item_ref, value);
        }
    }

    public int Level3BodyArmor
    {
        get
        {
            return level3BodyArmor;
        }
        set
        {
            item_ref = dataComps.itemDataBaseList_ref.getItemByID(115);

            CollectedItem(CollectName.Level3BodyArmor, level3BodyArmor, value);
            level3BodyArmor = value;
            PickUpItem(item_ref, value);
        }
    }

    public int Level4BodyArmor
    {
        get
        {
            return level4BodyArmor;
        }
        set
        {
            item_ref = dataComps.itemDataBaseList_ref.getItemByID(116);

            CollectedItem(CollectName.Level4BodyArmor, level4BodyArmor, value);
            level4BodyArmor = value;
            PickUpItem(item_ref, value);
        }
    }

    public int Grenade
    {
        get
        {
            return grenade;
        }
        set
        {
            // Item 130 maps to save index 30, which Awake loads into grenade.
            item_ref = dataComps.itemDataBaseList_ref.getItemByID(130);

            CollectedItem(CollectName.Grenade, grenade, value);
            grenade = value;
            PickUpItem(item_ref, value);
        }
    }

    /// <summary>
    /// Counts are loaded in Awake, before any Start runs. The fields behind the properties are set
    /// directly, so loading does not trigger saves or notices.
    /// </summary>
    void Awake()
    {
        // Gold cubes come from their own SaveSystem entry, not from the ItemValue array.
        goldCubes = SaveSystem.GetGoldCubes();

        // Each loaded field uses the index its property's item ID minus 100 gives, for example
        // wood at ItemValue[0] for item 100 and cloth at ItemValue[12] for item 112, so this table
        // and PickUpItem must change together.
        InventoryData data_Ref = SaveSystem.LoadInventory();

        //Materials
        wood = data_Ref.ItemValue[0];
        darkWood = data_Ref.ItemValue[1];
        stone = data_Ref.ItemValue[2];
        darkStone = data_Ref.ItemValue[3];
        vines = data_Ref.ItemValue[4];
        hardenedWood = data_Ref.ItemValue[5];
        hardenedDarkWood = data_Ref.ItemValue[6];
        iron = data_Ref.ItemValue[7];
        darkIron = data_Ref.ItemValue[8];
        steel = data_Ref.ItemValue[9];
        darkSteel = data_Ref.ItemValue[10];
        charcoal = data_Ref.ItemValue[11];
        cloth = data_Ref.ItemValue[12];

        //Items
        ballisticHelmet = data_Ref.ItemValue[13];
        level2BodyArmor = data_Ref.ItemValue[14];
        level3BodyArmor = data_Ref.ItemValue[15];
        level4BodyArmor = data_Ref.ItemValue[16];
        flare = data_Ref.ItemValue[17];
        landmine = data_Ref.ItemValue[18];
        speedTreeSap = data_Ref.ItemValue[19];
        bonfire = data_Ref.ItemValue[20];
        turret = data_Ref.ItemValue[21];
        fireTrap = data_Ref.ItemValue[22];
        toughnessTreeSap = data_Ref.ItemValue[23];
        healthPack = data_Ref.ItemValue[24];
        apple = data_Ref.ItemValue[25];
        meat = data_Ref.ItemValue[27];
        banana = data_Ref.ItemValue[28];
        coconut = data_Ref.ItemValue[29];
        grenade = data_Ref.ItemValue[30];
        woodArmor= data_Ref.ItemValue[31];
        chickenAtk = data_Ref.ItemValue[36];
    }

    /// <summary>
    /// Rebuilds every scene reference from the DatabaseComponents object. It must run before Start
    /// and before any setter that reads dataComps or the EventSystem if they were not wired in the
    /// inspector.
    /// </summary>
    public void LoadReferences()
    {
        if(dataComps == null)
        {
            // Only searched for when unset; with no object tagged "Database" the lookup returns
            // null and the GetComponent call throws.
            dataComps = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>();
        }

        // Overwrites existing entries rather than growing the array, so it needs at least three
        // elements.
        craftingSlotsText[0] = dataComps.craftingSlotTxt[0];
        craftingSlotsText[1] = dataComps.craftingSlotTxt[1];
        craftingSlotsText[2] = dataComps.craftingSlotTxt[2];

        eventSystem = dataComps.eventSystem_ref.GetComponent<EventSystem>();
        inputManager = eventSystem.gameObject.GetComponent<StandaloneInputModule>();

        inventoryInv = dataComps.mainInventory_ref.gameObject.transform;
        weaponSlotsInv = dataComps.hotbarWeapons_ref.gameObject.transform;

        playerInv_ref = dataComps.playerInventory_ref;

        // Each panel is found by exact name and its first child is taken as the first slot.
        // GameObject.Find only returns active objects, so these panels must be active and have at
        // least one child when this runs.
        eventSystemRefreshUI[0].firstSelectedUI = GameObject.Find("Slots - Inventory Items")
        .transform.GetChild(0).gameObject;
        eventSystemRefreshUI[1].firstSelectedUI = GameObject.Find("Slots - Inventory Materials")
        .transform.GetChild(0).gameObject;
        // Entries 2 and 3 both point at the first weapon hotbar slot, and entries 5 and 6 at the
        // first item hotbar slot.
        eventSystemRefreshUI[2].firstSelectedUI = GameObject.Find("Slots - Inventory WeaponsHotbar")
        .transform.GetChild(0).gameObject;
        eventSystemRefreshUI[3].firstSelectedUI = GameObject.Find("Slots - Inventory WeaponsHotbar")
        .transform.GetChild(0).gameObject;
        eventSystemRefreshUI[4].firstSelectedUI = GameObject.Find("Slots - Inventory Weapons")
        .transform.GetChild(0).gameObject;
        eventSystemRefreshUI[5].firstSelectedUI = GameObject.Find("Slots - Inventory Items Hotbar")
        .transform.GetChild(0).gameObject;
        eventSystemRefreshUI[6].firstSelectedUI = GameObject.Find("Slots - Inventory Items Hotbar")
        .transform.GetChild(0).gameObject;
        eventSystemRefreshUI[7].firstSelectedUI = GameObject.Find("Slots - Store Items")
        .transform.GetChild(0).gameObject;
    }

    //Others
    public void PickUpItem(Item item_ref, int ammount)
    {

                // ammount is the new total, not a change: it overwrites the stored value. The slot
                // index is itemID - 100, so item 125 lands in index 25. haveItem is set true in
                // memory even when the total is 0.
                dataComps.invItems_ref.itemsSaveInventory[0].haveItem[item_ref.itemID - 100] = true;
                dataComps.invItems_ref.itemsSaveInventory[0].value[item_ref.itemID - 100] = ammount;

                SaveSystem.SetItemValue(item_ref.itemID - 100,
                    dataComps.invItems_ref.itemsSaveInventory[0].value[item_ref.itemID - 100]);
                // The saved have flag follows the saved total, so a total of 0 or less is stored
                // as not owned, unlike the in-memory flag above.
                if (SaveSystem.GetItemValue(item_ref.itemID - 100) > 0)
                {
                    SaveSystem.SetHaveItem(item_ref.itemID - 100, true);
                }
                else
                {
                    SaveSystem.SetHaveItem(item_ref.itemID - 100, false);
                }

                // Only Consumable and Material items reach a panel; any other type stops after the
                // save.
                switch (item_ref.itemType)
                {
                    case ItemType.Consumable:

                        //equip into a item hotbar slot, if possible
                        dataComps.itemHotbarSlot[0].EquipCraftedIfPossible(item_ref);

                        // This notice appears on every call, whatever the change in amount, so a
                        // count set lower also shows it.
                        dataComps.notificationSystem_ref.Notification("<color=yellow>" + item_ref.itemName + "</color> collected.");

                        // An item already listed is left alone, so the panel never gets a second
                        // entry for the same ID; the return ends the method, and nothing follows
                        // the switch anyway.
                        if (dataComps.itemsInventory_ref.CheckIfItemAlreadyExistsWithoutAdding(item_ref.itemID))
                        {
                            return;
                        }
                        else
                        {
                            dataComps.itemsInventory_ref.addItemToInventory(item_ref.itemID);
                        }
                    break;
                    case ItemType.Material:

                        dataComps.notificationSystem_ref.Notification("<color=silver>" + item_ref.itemName + "</color> collected.");

                        if (dataComps.materialsInventory_ref.CheckIfItemAlreadyExistsWithoutAdding(item_ref.itemID))
                        {
                            return;
                        }
                        else
                        {
                            dataComps.materialsInventory_ref.addItemToInventory(item_ref.itemID);
                        }
                    break;
                }
    }

        /// <summary>
        /// Unlike PickUpItem this adds ammount to the stored total: a stored 2 plus a purchase of 3
        /// saves 5. The count fields such as apple are not touched and no collect notice is raised.
        /// </summary>
        public void PurchaseItem(Item item_ref, int ammount)
    {

                dataComps.invItems_ref.itemsSaveInventory[0].haveItem[item_ref.itemID - 100] = true;
                dataComps.invItems_ref.itemsSaveInventory[0].value[item_ref.itemID - 100] += ammount;

                SaveSystem.SetItemValue(item_ref.itemID - 100,
                    dataComps.invItems_ref.itemsSaveInventory[0].value[item_ref.itemID - 100]);
                if (SaveSystem.GetItemValue(item_ref.itemID - 100) > 0)
                {
                    SaveSystem.SetHaveItem(item_ref.itemID - 100, true);
                }
                else
                {
                    SaveSystem.SetHaveItem(item_ref.itemID - 100, false);
                }

                // Same panel handling as PickUpItem, with "purchased." in the notice instead of
                // "collected.".
                switch (item_ref.itemType)
                {
                    case ItemType.Consumable:

                        //equip into a item hotbar slot, if possible
                        dataComps.itemHotbarSlot[0].EquipCraftedIfPossible(item_ref);

                        dataComps.notificationSystem_ref.Notification("<color=yellow>" + item_ref.itemName + "</color> purchased.");

                        if (dataComps.itemsInventory_ref.CheckIfItemAlreadyExistsWithoutAdding(item_ref.itemID))
                        {
                            return;
                        }
                        else
                        {
                            dataComps.itemsInventory_ref.addItemToInventory(item_ref.itemID);
                        }
                    break;
                    case ItemType.Material:

                        dataComps.notificationSystem_ref.Notification("<color=silver>" + item_ref.itemName + "</color> purchased.");

                        if (dataComps.materialsInventory_ref.CheckIfItemAlreadyExistsWithoutAdding(item_ref.itemID))
                        {
                            return;
                        }
                        else
                        {
                            dataComps.materialsInventory_ref.addItemToInventory(item_ref.itemID);
                        }
                    break;
                }
    }

    //Select the first Item and Wep
    void InitializeItemHighlight()
    {
        // Restores the highlighted hotbar slot from the save and turns on only that slot's
        // highlight object.
        currentItemSlotEquipped = SaveSystem.GetPlayerLastEquippedItemSlot();

        for (int i = 0; i < dataComps.itemsHighlight.Length; i++)
        {
            if (i != currentItemSlotEquipped)
            {
                if (dataComps.itemsHighlight[i].activeSelf)
                {
                    dataComps.itemsHighlight[i].SetActive(false);
                }
            }
            else
            {
                dataComps.itemsHighlight[i].SetActive(true);
            }
        }

        StartCoroutine(FetchCurrentEquippedItem());
    }

    IEnumerator FetchCurrentEquippedItem()
    {
        // WaitForSeconds uses scaled time, so the read happens 0.7 seconds of game time after
        // Start. If the slot has no child, currentItemEquipped keeps its earlier value.
        yield return new WaitForSeconds(0.7f);
        if (dataComps.itemHotbarSlot[currentItemSlotEquipped].transform.childCount > 0)
        {
            currentItemEquipped = dataComps.itemHotbarSlot[currentItemSlotEquipped].itemID;
        }
    }

    //Highlight the selected Item
    public void ItemHighlight()
    {
        // Steps to the next slot and wraps: with 4 highlights, slot 3 becomes 4, which is not
        // below 4, so it resets to 0.
        if (currentItemSlotEquipped < dataComps.itemsHighlight.Length)
        {
            currentItemSlotEquipped++;
        }

        if (currentItemSlotEquipped >= dataComps.itemsHighlight.Length)
        {
            currentItemSlotEquipped = 0;
        }

        for (int i = 0; i < dataComps.itemsHighlight.Length; i++)
        {
            if (i != currentItemSlotEquipped)
            {
                if (dataComps.itemsHighlight[i].activeSelf)
                {
                    dataComps.itemsHighlight[i].SetActive(false);
                }
            }
            else if (i == currentItemSlotEquipped)
            {
                dataComps.itemsHighlight[i].SetActive(true);

                // An empty hotbar slot sets currentItemEquipped to 0, so 0 stands for no item
                // selected.
                if (dataComps.itemHotbarSlot[i].transform.childCount > 0)
                {
                    currentItemEquipped = dataComps.itemHotbarSlot[i].itemID;
                }
                else if (dataComps.itemHotbarSlot[i].transform.childCount == 0)
                {
                    currentItemEquipped = 0;
                }
            }
        }
    }  

    /// <summary>
    /// Jumps straight to slot val with no range check: a val outside the highlight range turns
    /// every highlight off. An empty target slot leaves currentItemEquipped unchanged, unlike
    /// ItemHighlight.
    /// </summary>
    public void SpecificItemHighlight(int val)
    {
        currentItemSlotEquipped = val;

        for (int i = 0; i < dataComps.itemsHighlight.Length; i++)
        {
            if (i != currentItemSlotEquipped)
            {
                if (dataComps.itemsHighlight[i].activeSelf)
                {
                    dataComps.itemsHighlight[i].SetActive(false);
                }
            }
            else if (i == currentItemSlotEquipped)
            {
                dataComps.itemsHighlight[i].SetActive(true);

                if (dataComps.itemHotbarSlot[i].transform.childCount > 0)
                {
                    currentItemEquipped = dataComps.itemHotbarSlot[i].itemID;
                }
            }
        }
    }

        /// <summary>
        /// Does nothing when the Xbox UI flag is set. The show branch skips missing entries through
        /// Unity's null check, while the hide branch reads activeSelf directly, so every entry must
        /// be assigned.
        /// </summary>
        void TogglePCHotbarKeysUI(bool activate)
    {
        if(!dataComps.GetComponent<DataBaseManager>().isXboxUI)
        {
            if (activate)
            {
                for (int i = 0; i < dataComps.hotbarWepKeysPC.Length; i++)
                {
                    if (dataComps.hotbarWepKeysPC[i])
                    {
                        dataComps.hotbarWepKeysPC[i].SetActive(true);
                    }
                    else
                    {
                        continue;
                    }
                }
            }
            else
            {
                for (int i = 0; i < dataComps.hotbarWepKeysPC.Length; i++)
                {
                    if (dataComps.hotbarWepKeysPC[i].activeSelf)
                    {
                        dataComps.hotbarWepKeysPC[i].SetActive(false);
                    }
                    else
                    {
                        continue;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Ignores the Xbox UI flag and hides every hint that is active; like the hide branch above, it
    /// reads activeSelf on each entry, so each must be assigned.
    /// </summary>
    void TogglePCHotbarKeysUIForced()
    {
        for (int i = 0; i < dataComps.hotbarWepKeysPC.Length; i++)
        {
            if (dataComps.hotbarWepKeysPC[i].activeSelf)
            {
                dataComps.hotbarWepKeysPC[i].SetActive(false);
            }
            else
            {
                continue;
            }
        }
    }

    void OnDestroy()
    {

    }
}
