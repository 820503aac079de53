/*
 * Refills ammo for the player's currently equipped weapon when an object tagged BlockMagnet stays
 * inside this crate's trigger, but only after a one-second delay from Start. Start finds the
 * DatabaseComponents, starts that delay, attaches a highlight particle effect and caches the
 * Animator. On each OnTriggerStay frame the crate reads the equipped weapon. A ranged weapon goes
 * through PickUpItem, which adds ammo, notifies the player, plays a sound and destroys the crate.
 * A melee weapon, or one with wepIndex 0, instead prompts the player to equip a weapon that uses
 * ammo, at most once every three seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AmmoCratePickup : MonoBehaviour
{
    /// <summary>
    /// Stays false until PickUpTimerCo sets it one second after Start; until then the trigger
    /// neither collects nor prompts.
    /// </summary>
    bool canPickUp;

    [Tooltip("Sound to play when picking up this item.")]
    public AudioClip pickupSound;

    [SerializeField] private AudioClip askRangedsfx;

    /// <summary>
    /// Index into weaponOrder, refreshed on every BlockMagnet stay, so PickUpItem uses the weapon
    /// held at the moment of pickup.
    /// </summary>
    private int currentWeapon;

    private DatabaseComponents dataComps;
    private GameObject particles;
    private Animator anim;

    [SerializeField] private string askForRangedAnimTrigger;
    [SerializeField] private GameObject canvas;

    /// <summary>
    /// True while a prompt is cooling down; TimerCo clears it after three seconds.
    /// </summary>
    private bool canNotify;
    private WaitForSeconds waitThreeSec;

    private void Start ()
    {
        dataComps = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>();

        StartCoroutine(PickUpTimerCo());

        // The highlight is only created when the asset exists. It sits 0.8 units above the crate
        // and is parented to it, so it moves with the crate and is destroyed along with it.
        if (Resources.Load("Particles/PickupAmmo_highlight_p"))
        {
            particles = Instantiate(Resources.Load("Particles/PickupAmmo_highlight_p"), new Vector3(transform.position.x, transform.position.y + 0.8f, transform.position.z), transform.rotation) as GameObject;
            particles.transform.SetParent(transform);
        }

        if (GetComponent<Animator>())
        {
            anim = GetComponent<Animator>();
        }

        waitThreeSec = new WaitForSeconds(3.0f);
    }


    private void PickUpItem()
    {
        // The amount added is one clip of the equipped weapon, so a 30-round clip adds 30.
        int ammoToAdd = dataComps.playerWeapons_ref.weaponOrder[currentWeapon].GetComponent<WeaponBehavior>().bulletsPerClip;

        // A clip size of 0 or 1 falls back to 10 rounds.
        if (ammoToAdd <= 1)
            ammoToAdd = 10;

        // Ammo totals live in saved inventory entry 0, indexed by the same weapon index as
        // weaponOrder.
        dataComps.invItems_ref.weaponsSaveInventory[0].ammoList[currentWeapon] += ammoToAdd;

        // Copies the new total onto the live weapon so the equipped weapon can use it at once.
        dataComps.playerWeapons_ref.CurrentWeaponBehaviorComponent.ammo = dataComps.invItems_ref.weaponsSaveInventory[0].ammoList[currentWeapon];
        dataComps.notificationSystem_ref.Notification("<color=#6699CC>" + ammoToAdd + " ammo </color>collected. ");

        if (pickupSound)
        {
            PlayAudioAtPos.PlayClipAt(pickupSound, transform.position, 0.75f, 1f, 1f, 1f, 500f);
        }
       
        Destroy(gameObject);
    }

    private IEnumerator PickUpTimerCo()
    {
        yield return new WaitForSeconds(1f);
        canPickUp = true;
    }


    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("BlockMagnet"))
        {
            currentWeapon = dataComps.playerWeapons_ref.currentWeapon;

            if (canPickUp)
            {
                // Checks player currently equipped weapon
                bool validCondition = !dataComps.playerWeapons_ref.weaponOrder[currentWeapon].GetComponent<WeaponBehavior>().isMelee && (dataComps.playerWeapons_ref.weaponOrder[currentWeapon].GetComponent<WeaponBehavior>().wepIndex != 0);

                // Only a weapon that is not melee and whose wepIndex is not 0 collects ammo.
                if (validCondition)
                {
                    PickUpItem();
                }
            }

            // Ask for player to switch weapons condition
            bool canAskPlayer = anim && canPickUp && !canNotify;
            if (canAskPlayer)
            {
                // This is the exact opposite of validCondition, so a ranged weapon never triggers
                // the prompt.
                bool criteria = dataComps.playerWeapons_ref.weaponOrder[currentWeapon].GetComponent<WeaponBehavior>().isMelee || dataComps.playerWeapons_ref.weaponOrder[currentWeapon].GetComponent<WeaponBehavior>().wepIndex == 0;
                if (criteria)
                {
                    // Set before TimerCo starts so later stay frames skip the prompt until three
                    // seconds pass.
                    canNotify = true;

                    StartCoroutine(TimerCo());
                    AskPlayerForRangedWeapon();
                }
            }
        }

    }

    private IEnumerator TimerCo()
    {
        yield return waitThreeSec;
        canNotify = false;
    }

    private void AskPlayerForRangedWeapon()
    {
        dataComps.notificationSystem_ref.Notification("Equip a weapon that uses <color=red>ammo</color>");

        // Fetches the Animator again in case it was absent at Start.
        if (!anim && GetComponent<Animator>())
        {
            anim = GetComponent<Animator>();
        }

        if (anim)
        {
            if (GetComponent<AudioSource>())
            {
                GetComponent<AudioSource>().PlayOneShot(askRangedsfx, 1);
            }

            // Enables the canvas before firing the trigger so the prompt animation has its UI
            // visible.
            if (canvas && !canvas.activeSelf)
                canvas.SetActive(true);

            anim.SetTrigger(askForRangedAnimTrigger);
        }


    }
}
