using UnityEngine;

/// <summary>
/// A dropped material or item, e.g. wood from a felled tree or loot from a chest, a crate or an
/// enemy. When the player's magnet touches it, its amount is added to the item's count, and it
/// tells its own object it was picked up (a MonsterItemTrap beside it calls its monsters).
/// </summary>
public class ItemPickup : MonoBehaviour
{
    [Tooltip("ID of the item this drop gives, as in the item database")]
    public int itemID;
    [Tooltip("How many of the item this drop gives")]
    public int amount = 1;
    [Tooltip("Sound to play when picking up this item.")]
    public AudioClip pickupSound;

    private DatabaseComponents dataComps;

    private void Awake()
    {
        // Found in Awake, so a drop spawned inside the magnet can be picked up at once.
        dataComps = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("BlockMagnet"))
        {
            PickUpItem();
        }
    }

    private void PickUpItem()
    {
        // Crafting's id-to-count-property map, which also shows the "collected" notice, counts
        // the collect missions and saves.
        CraftSystem.SetAmount(dataComps, itemID, dataComps.invItems_ref.itemsSaveInventory[0].value[itemID - 100] + amount);

        if (pickupSound)
        {
            PlayAudioAtPos.PlayClipAt(pickupSound, transform.position, 0.75f, 1f, 1f, 1f, 500f);
        }

        SendMessage("ActivateObject", SendMessageOptions.DontRequireReceiver);
        Destroy(gameObject);
    }
}
