using UnityEngine;
using UnityEngine.UI;

//Script previously known as Autoincrement
public class WeaponSlots : MonoBehaviour {

    #region Member variables
    //To determine the current equipped weapon
    [Header("Weapon index per slot")] public int[] slotWeaponIndex;
    //Hide equipped weapons while in inventory checks slotIndex for hiding
    [SerializeField] private bool hideEquippedWeaponsInInventory;
    //True for AutoSwitch Crafted Weapon
    [Header("True for AutoSwitch Crafted Weapon")] public bool autoSwitchCrafted;
    //A categorized array (setting in blue print) just to hold our statbar weapon icons
    [Header("Weapon buttons for activation or deactivation in inventory")] public GameObject[] weaponsIconSelection;
    [Header("Current Selected Slot")] public int currentSelectedSlot; //Current slot selected
    [Header("Current Weapon Slot Grabbed")] public int currentWeaponGrabbed; //Current weapon grabbed

    //Hide owned weapon items in store
    [Header("Weapon Store items")]
    [SerializeField, Header("Allocate weapon Store items to hide them if already owned")] private GameObject[] weaponStoreItems;

    [SerializeField] private PlayerWeapons playerWeps_ref;
    [SerializeField] private SwitchWeapon switchWeapon_ref;

    #endregion

    
    #region Unity Events

    public delegate void RefreshWeaponSlots();
    public static event RefreshWeaponSlots refreshWeaponSlotsEvent;

    #endregion

    #region Main methods
    /// <summary>
    /// A first run without a completed game saves the inspector slot values as the starting
    /// collection. Otherwise, saved slots overwrite them.
    /// </summary>
    void Start ()
    {
        if (SaveSystem.IsFirstTime() == true && SaveSystem.GetGameCompleted() == false)
        {
            SaveWeaponCollection();
        }
        else
        {
            LoadWeaponCollection();
        }
    }
    /// <summary>
    /// Method to save our equipped slot when it's changed
    /// </summary>
    public void SaveWeaponCollection()
    {
        // Starts from the loaded record so only the six slot fields are changed here.
        EquipmentData equipmentData = SaveSystem.LoadEquipment();
        // slotWeaponIndex needs at least six entries. Any entries past the sixth are not saved or
        // loaded.
        equipmentData.WeaponSlot1 = slotWeaponIndex[0];
        equipmentData.WeaponSlot2 = slotWeaponIndex[1];
        equipmentData.WeaponSlot3 = slotWeaponIndex[2];
        equipmentData.WeaponSlot4 = slotWeaponIndex[3];
        equipmentData.WeaponSlot5 = slotWeaponIndex[4];
        equipmentData.WeaponSlot6 = slotWeaponIndex[5];
        SaveSystem.SaveEquipment(equipmentData);
    }

    /// <summary>
    /// Method to load our equipped slot when the game starts (Or when player transitions scenes)
    /// </summary>
    public void LoadWeaponCollection()
    {
        EquipmentData equipmentData = SaveSystem.LoadEquipment();
        slotWeaponIndex[0] = equipmentData.WeaponSlot1;
        slotWeaponIndex[1] = equipmentData.WeaponSlot2;
        slotWeaponIndex[2] = equipmentData.WeaponSlot3;
        slotWeaponIndex[3] = equipmentData.WeaponSlot4;
        slotWeaponIndex[4] = equipmentData.WeaponSlot5;
        slotWeaponIndex[5] = equipmentData.WeaponSlot6;
        // The slot boxes re-read their weapons from the loaded slots.
        if (refreshWeaponSlotsEvent != null)
            refreshWeaponSlotsEvent();
    }

    //ShowWeaponIcon if weapon is obtained
    public void WeaponIconsChecker()
    {
        // Icon i is the weapon at weaponOrder[i], so weaponOrder must be at least as long as this
        // array.
        for (int i = 0; i < weaponsIconSelection.Length; i++)
        {
            if (weaponsIconSelection[i] != null)
            {
                if (playerWeps_ref.weaponOrder[i].GetComponent<WeaponBehavior>().haveWeapon == true)
                {
                    weaponsIconSelection[i].SetActive(true);
                }

                if (playerWeps_ref.weaponOrder[i].GetComponent<WeaponBehavior>().haveWeapon == false)
                {
                    weaponsIconSelection[i].SetActive(false);
                }
            }

            //Hide equipped weapons option in menu
            if (hideEquippedWeaponsInInventory == true)
            {
                // Runs after the owned check so that equipped weapons stay hidden even when owned.
                for (int y = 0; y < slotWeaponIndex.Length; y++)
                {
                    if (i == slotWeaponIndex[y] && weaponsIconSelection[i] != null)
                    {
                        weaponsIconSelection[i].SetActive(false);
                    }
                }
            }
        }
    }

    //This switches automatically to crafted weapon
    public void AutoEquippCraftedWeapon(int weaponIndex)
    {
        // Goes to the first slot box, which passes the weapon along the chain until a free box
        // takes it.
        switchWeapon_ref.StoreNewCraftedWeapon(weaponIndex);
    }

    //Hide owned weapons from the store
    public void HideOwnedWeapons(bool toggle)
    {
        if (toggle == true)
        {
            for (int i = 0; i < weaponStoreItems.Length; i++)
            {

                // weaponStoreItems[i] must refer to the same weapon as weaponOrder[i].
                if (playerWeps_ref.weaponOrder[i].GetComponent<WeaponBehavior>().haveWeapon == true && weaponStoreItems[i] != null)
                {
                    weaponStoreItems[i].SetActive(false);
                }
            }

            toggle = false;
        }
    }

    #endregion
}
