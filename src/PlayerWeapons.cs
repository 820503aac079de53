using UnityEngine;
using System.Collections;

/// <summary>
/// On "FPS Weapons": the player's weapon objects, one active at a time. Switches, drops and counts
/// the owned weapons, and keeps ownership in step with the weapon save inventory.
/// </summary>
public class PlayerWeapons : MonoBehaviour
{
    [Tooltip("Weapon objects, each with a WeaponBehavior; the index is the weapon id and 0 is unarmed")]
    public GameObject[] weaponOrder;
    [Tooltip("Index in weaponOrder of the equipped weapon")]
    public int currentWeapon;
    public WeaponBehavior CurrentWeaponBehaviorComponent;
    public FPSPlayer FPSPlayerComponent;

    [Header("Owned weapons")]
    public int totalWeapons;
    public int maxWeapons = 6;

    [Header("Switching")]
    [Tooltip("Seconds between putting one weapon away and drawing the next")]
    public float switchTime = 0.3f;
    public AudioClip switchSound;

    private int lastWeapon;
    private InventoriesItems invItems;

    void Awake()
    {
        FPSPlayerComponent = FindObjectOfType<FPSPlayer>();
        for (int i = 0; i < weaponOrder.Length; i++)
        {
            weaponOrder[i].SetActive(i == currentWeapon);
        }
        CurrentWeaponBehaviorComponent = weaponOrder[currentWeapon].GetComponent<WeaponBehavior>();
    }

    void Start()
    {
        GameObject database = GameObject.FindGameObjectWithTag("Database");
        if (database)
        {
            invItems = database.GetComponent<DatabaseComponents>().invItems_ref;
        }
        StartCoroutine(FirstCountCo());
    }

    /// <summary>
    /// One frame later, so the weapon save inventory has loaded in its own Start; the weapon in hand
    /// then takes its saved stats.
    /// </summary>
    IEnumerator FirstCountCo()
    {
        yield return null;
        OwnedWeaponsCounter();
        if (invItems)
        {
            CurrentWeaponBehaviorComponent.UpdateWeaponValues();
        }
    }

    /// <summary>
    /// Switches to weaponOrder[index] with the switch time and sound.
    /// </summary>
    public void StartWeaponSelect(int index)
    {
        StartCoroutine(SelectWeapon(index, false, false));
    }

    /// <summary>
    /// Puts the current weapon away at once and draws weaponOrder[index], with its saved stats, after
    /// the switch time. instant skips the switch time; silent skips the switch sound. If another
    /// switch was asked for meanwhile, that one wins.
    /// </summary>
    public IEnumerator SelectWeapon(int index, bool instant, bool silent)
    {
        if (index != currentWeapon)
        {
            weaponOrder[currentWeapon].SetActive(false);
            lastWeapon = currentWeapon;
            currentWeapon = index;
            CurrentWeaponBehaviorComponent = weaponOrder[index].GetComponent<WeaponBehavior>();
        }
        if (!instant)
        {
            yield return new WaitForSeconds(switchTime);
        }

        if (currentWeapon == index)
        {
            weaponOrder[index].SetActive(true);
            CurrentWeaponBehaviorComponent.UpdateWeaponValues();
            if (!silent && switchSound)
            {
                AudioSource.PlayClipAtPoint(switchSound, transform.position, 0.75f);
            }
        }
    }

    /// <summary>
    /// The weapon is no longer owned. Dropping the equipped one goes back to the weapon held before
    /// it, or to unarmed.
    /// </summary>
    public void DropWeapon(int index)
    {
        WeaponBehavior weapon = weaponOrder[index].GetComponent<WeaponBehavior>();
        weapon.haveWeapon = false;
        if (invItems)
        {
            invItems.weaponsSaveInventory[0].haveWeapon[weapon.wepIndex] = false;
        }

        if (index == currentWeapon)
        {
            bool backToLast = lastWeapon != index && weaponOrder[lastWeapon].GetComponent<WeaponBehavior>().haveWeapon;
            StartWeaponSelect(backToLast ? lastWeapon : 0);
        }
        UpdateTotalWeapons();
    }

    /// <summary>
    /// Counts the owned weapons that take up a place.
    /// </summary>
    public void UpdateTotalWeapons()
    {
        totalWeapons = 0;
        for (int i = 0; i < weaponOrder.Length; i++)
        {
            WeaponBehavior weapon = weaponOrder[i].GetComponent<WeaponBehavior>();
            if (weapon.haveWeapon && weapon.addsToTotalWeaps)
            {
                totalWeapons++;
            }
        }
    }

    /// <summary>
    /// A weapon owned in the save inventory or on its WeaponBehavior is made owned in both (loaded
    /// saves, crafted and picked-up weapons), then the owned weapons are counted.
    /// </summary>
    public void OwnedWeaponsCounter()
    {
        if (invItems)
        {
            bool[] saved = invItems.weaponsSaveInventory[0].haveWeapon;
            for (int i = 0; i < weaponOrder.Length; i++)
            {
                WeaponBehavior weapon = weaponOrder[i].GetComponent<WeaponBehavior>();
                if (weapon.haveWeapon || saved[weapon.wepIndex])
                {
                    weapon.haveWeapon = true;
                    saved[weapon.wepIndex] = true;
                }
            }
        }
        UpdateTotalWeapons();
    }
}
