using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Desc: Weapon switch class for switching between slots and weapons.
/// </summary>

public class SwitchWeapon : MonoBehaviour {

    //Attach each weapon box obj to each weapon box ID
    [SerializeField, Header("Weapon box Slot id number")] private int weaponBoxSlot;
    //Controlled by weapon files unlocked (0 = No weapon)
    [SerializeField, Header("Stored weapon index")] private int weaponIndex;
    //Checks if the weapon slot is storing a weapon
    [SerializeField, Header("Is Storing Weapon")] private bool isStoring;
    //To determine if the weapon box has a weapon equipped
    [Header("The player is equipping a weapon.")] public bool currentEquippedWeapon;
    //The next swap weapon ref for storing leftover weapon

    [SerializeField, Header("Next Slot Box")] private SwitchWeapon switchWeapon_ref;

    //Attach weapon box ammo text component
    [SerializeField, Header("Get stored weapon Ammo")] private Text ammotext;
    //Get stored weaponammo count
    [SerializeField] private int storedWeaponAmmo;
    /// <summary>
    /// Categorized weapon switching by storing our weapons from database (Inventory)
    /// </summary>
    [Header("PlayerPrefs Weapons Ref")] [SerializeField] private PlayerWeapons playerWeapons_ref;

    //Weapon sprite canvas component
    [SerializeField, Header("Weapon sprite component")] private Image imageSprite_ref;
    //Weapon slot component
    [SerializeField, Header("Weapon Slot image")] private Image slotSprite_ref;

    //To toggle on or off sprite and colour changing for our weapon slot object
    [Header("Check if slot is changing colour while equipped")] [SerializeField] private bool slotSwitchingColour;
    //To assign a colour to change for our weapon slot
    [SerializeField, Header("Weapon Slot Colour Change")] private Color32 equippedSlotColour;
    //To assign a starting colour
    [Header("Weapon Slot Starting White colour")] [SerializeField] private Color32 normalSlotColour;

    //To toggle on or off sprite changing slot
    [Header("Check if slot is changing sprite while equipped")] [SerializeField] private bool slotSwitchingSprites;
    //Weapon Slot sprite for when equipped
    [SerializeField, Header("Weapon slot sprite for when Equipped status")] private Sprite slotSpriteOnEquipped;
    //Weapon Slot sprite for when unequipped
    [Header("Weapon slot sprite for when UnEquipped status")] [SerializeField] private Sprite slotSpriteUnEquipped;

    /// <summary>
    /// Awake replaces whatever is assigned here.
    /// </summary>
    [SerializeField, Header("Weapon Slots script from parent")] private WeaponSlots weaponSlots_ref;

    #region UnityEvents

    /// <summary>
    /// The event is static, so raising it notifies every slot box, including the one raising it.
    /// </summary>
    public delegate void UnEquipWeapon();
    //Our Static event
    public static event UnEquipWeapon unEquipWeaponEvent;

    #endregion

    //This is to assign new weapon when picked up (Only applies to coinstore weapon or findable weapons)
    public void StoreNewWeapon(int weapon_id)
    {
        //If our weapon db has a weapon, it'll prevent it from equipping
        if (playerWeapons_ref.weaponOrder[weapon_id].GetComponent<WeaponBehavior>().haveWeapon == false)
        {
            //Let the next slot box store any leftover weapons
            if (isStoring == true && 
                playerWeapons_ref.weaponOrder[weapon_id].GetComponent<WeaponBehavior>().haveWeapon == false &&
                switchWeapon_ref != null)
                switchWeapon_ref.StoreNewWeapon(weapon_id);
            /////////////

            //If this weapon box is not already storing a weapon then store the new weapon
            if (isStoring == false)
            {
                // Marking the weapon as owned here makes the outer check reject the same weapon on
                // later pickups.
                playerWeapons_ref.weaponOrder[weapon_id].GetComponent<WeaponBehavior>().haveWeapon = true;
                weaponIndex = weapon_id;
                isStoring = true;
                // Never null here, because Awake subscribed this box. The event clears
                // currentEquippedWeapon on every box, so this box must set it back to true
                // afterwards, not before.
                unEquipWeaponEvent(); //Unequip other weapons
                currentEquippedWeapon = true;
                SwitchToAcquiredWeapon(weapon_id);
                // Persists the slot immediately so the saved collection matches the new weapon.
                SaveCurrentSlot();
                playerWeapons_ref.OwnedWeaponsCounter();
            }
            //////////////
        }
    }

    /// <summary>
    /// Same chaining as StoreNewWeapon, but without the ownership check or marking the weapon
    /// owned. A full box hands the weapon to the next one. The last box has no next box, so a
    /// weapon arriving when every box is storing is not stored.
    /// </summary>
    public void StoreNewCraftedWeapon (int weapon_id)
    {
        //Let the next slot box store any leftover weapons
        if (isStoring == true && switchWeapon_ref != null)
            switchWeapon_ref.StoreNewCraftedWeapon(weapon_id);
        /////////////

        //If this weapon box is not already storing a weapon then store the new weapon
        if (isStoring == false)
        {
            weaponIndex = weapon_id;
            isStoring = true;
            unEquipWeaponEvent(); //Unequip other weapons
            currentEquippedWeapon = true;
            SwitchToAcquiredWeapon(weapon_id);
            SaveCurrentSlot();
            playerWeapons_ref.OwnedWeaponsCounter();
        }
        //////////////

    }

    public void SwitchToAcquiredWeapon(int wepID)
    {
        playerWeapons_ref.StartWeaponSelect(wepID);
    }

    //This is to switch between weapon boxes, if a weapon has been stored
    public void SwitchtoCurrentWeapon()
    {
        // 0 marks an empty slot, so nothing is selected for it.
        if (weaponIndex != 0)
        {
            playerWeapons_ref.StartWeaponSelect(weaponIndex);
            // Unequips all boxes first, then marks this one, in the same order as the store
            // methods.
            unEquipWeaponEvent(); //Unequip other weapons
            currentEquippedWeapon = true;

        }
    }

    /// <summary>
    /// Runs every frame so the ammo label follows the stored weapon's live ammo count.
    /// </summary>
    private void Update()
    {
        //Enforce boolean checkup if weapon is removed
        if(weaponIndex == 0)
        {
            // Keeps isStoring consistent when the index was reset to 0 from outside this box.
            isStoring = false;
        }
        
        if (isStoring)
        {
            //Get currently equipped weapon ammo count
            if (weaponIndex != 0 && weaponIndex != 100)
            {
                // weaponIndex is used as an index into weaponOrder, so it must be within that
                // array.
                storedWeaponAmmo = playerWeapons_ref.weaponOrder[weaponIndex].GetComponent<WeaponBehavior>().ammo;
                // This must run before the check below, which blanks the label again for the
                // listed indices.
                ammotext.text = string.Empty + storedWeaponAmmo;
            }

            //If weapon does not have ammo (machete, knife, unitybat etc.)
            if (weaponIndex == 0 || weaponIndex == 1 || weaponIndex == 8 || weaponIndex == 17
                || weaponIndex == 22 || weaponIndex == 23 || weaponIndex == 24)
                ammotext.text = string.Empty;
        }
    }

    private void Awake()
    {
        // Requires an object tagged "Database" with a child named "WeaponSlots Database".
        weaponSlots_ref = GameObject.FindGameObjectWithTag("Database").gameObject.transform.
                                    FindChild("WeaponSlots Database").GetComponent<WeaponSlots>();

        if (weaponSlots_ref == null)
            Debug.LogError("Missing weapon slots reference");

        // GetComponentInChildren also searches this object itself before its children.
        if (imageSprite_ref == null)
            imageSprite_ref = gameObject.GetComponentInChildren<Image>();

        //Event subscription
        unEquipWeaponEvent += UnEquipWeaponSlot;
        // Both events are static and keep a reference to this instance, so OnDestroy removes both
        // handlers.
        WeaponSlots.refreshWeaponSlotsEvent += RefreshWeaponOrder;
    }

    #region Secondary Code

   /// <summary>
   /// weaponBoxSlot is 1-based. Slot 1 writes slotWeaponIndex[0], so it must be between 1 and the
   /// array length.
   /// </summary>
   private void SaveCurrentSlot()
    {
        //Update the slot in the weaponslot component and save it
        weaponSlots_ref.slotWeaponIndex[weaponBoxSlot-1] = weaponIndex;
        weaponSlots_ref.SaveWeaponCollection();
    }

    //Switch weapon colour and icons to red when this slot is not equipped
    void UnEquipWeaponSlot()
    {
        currentEquippedWeapon = false;
        // The delay lets whichever box is being equipped set currentEquippedWeapon back to true
        // before its look is updated. The method is invoked by name, so renaming ChangeSlotAspect
        // breaks this silently.
        Invoke("ChangeSlotAspect", .15f);
    }

    /// <summary>
    /// Applies colour and sprite separately, so a slot can switch either one, both or neither.
    /// </summary>
    void ChangeSlotAspect()
    {
        //If this box is equipping a weapon.. set the weapon slot to be in that color
        if (slotSwitchingColour && currentEquippedWeapon)
            slotSprite_ref.color = equippedSlotColour;

        //else if slot is sprite switchable and its equipped.. change that sprites to equipped
        if (slotSwitchingSprites && currentEquippedWeapon)
            slotSprite_ref.sprite = slotSpriteOnEquipped;

        //Reset this slot to not equipped
        if (slotSwitchingColour && !currentEquippedWeapon)
            slotSprite_ref.color = normalSlotColour;
        //Reset this slot to not equipped
        if (slotSwitchingSprites && !currentEquippedWeapon)
            slotSprite_ref.sprite = slotSpriteUnEquipped;
    }

    //For decrement refreshing of weapon slot order when a weapon box is cleared
    public void RefreshWeaponOrder()
    {
        // The slot array in WeaponSlots is the source of truth. This box re-reads it after slots
        // have been shuffled.
        weaponIndex = weaponSlots_ref.slotWeaponIndex[weaponBoxSlot-1];
        if (weaponSlots_ref.slotWeaponIndex[weaponBoxSlot-1] == 0)
        {
            isStoring = false;
            currentEquippedWeapon = false;
            ammotext.text = string.Empty;
        }
        if (weaponSlots_ref.slotWeaponIndex[weaponBoxSlot-1] != 0)
        {
            weaponIndex = weaponSlots_ref.slotWeaponIndex[weaponBoxSlot-1];
            isStoring = true;
            // Every non-empty box runs this in subscription order, and each call unequips all the
            // others. The last non-empty box to handle the refresh ends up equipped.
            SwitchtoCurrentWeapon();
        }
        // Updates the look now. The unequip event also triggers a delayed update 0.15 seconds
        // later.
        ChangeSlotAspect();
    }

    //Deselect our unequipweaponevent when this script is destroyed
    private void OnDestroy()
    {
        unEquipWeaponEvent -= UnEquipWeaponSlot;
        WeaponSlots.refreshWeaponSlotsEvent -= RefreshWeaponOrder;
    }

    #endregion
}
