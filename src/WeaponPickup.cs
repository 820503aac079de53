using UnityEngine;
using System.Collections;

/// <summary>
/// A gun lying in the world, e.g. dropped by a killed NPC. Touching it gives the player the weapon
/// through the weapon boxes, unless the player already owns it.
/// </summary>
public class WeaponPickup : MonoBehaviour
{
    [Tooltip("Index in PlayerWeapons.weaponOrder of the weapon this gun gives")]
    public int weaponNumber;
    [Tooltip("Sound to play when picking up this gun.")]
    public AudioClip pickupSound;

    private DatabaseComponents dataComps;

    void Start()
    {
        dataComps = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>();
    }

    /// <summary>
    /// Removes the gun after delay seconds.
    /// </summary>
    public IEnumerator DestroyWeapon(float delay)
    {
        yield return new WaitForSeconds(delay);
        Destroy(gameObject);
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            PickUp();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            PickUp();
        }
    }

    void PickUp()
    {
        WeaponBehavior weapon = dataComps.playerWeapons_ref.weaponOrder[weaponNumber].GetComponent<WeaponBehavior>();
        if (weapon.haveWeapon)
        {
            return;
        }

        // Each box hands the weapon down its chain to the first free box. Once one stores it the
        // weapon is owned, and every other box refuses it.
        foreach (SwitchWeapon box in FindObjectsOfType<SwitchWeapon>())
        {
            box.StoreNewWeapon(weaponNumber);
        }

        // With every box full the gun stays where it is.
        if (weapon.haveWeapon)
        {
            if (pickupSound)
            {
                PlayAudioAtPos.PlayClipAt(pickupSound, transform.position, 0.75f, 1f, 1f, 1f, 500f);
            }
            Destroy(gameObject);
        }
    }
}
