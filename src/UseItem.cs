using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UseItem : MonoBehaviour
{
    /// <summary>
    /// These serialized references are overwritten in Awake, so values set in the inspector are not
    /// used.
    /// </summary>
    [SerializeField]
    DatabaseComponents dataComps;
    [SerializeField]
    FPSPlayer fpsPlayer_ref;
    [SerializeField]
    InventoryDatabase invDataBase;

    public float projSpawnForwardAmt = 1.0f;
    public float projectileForceAmt = 10.0f;

    GameObject projectile;
    Transform mainCamTransform;

    [Header("Unique Summons permit")]
    public bool canSpawn_ChickenAtk;
    public bool canSpawn_BabyDragon;

    bool grenadeTimer;

    /// <summary>
    /// Re-enables the given summon after timer seconds.
    /// </summary>
    public void SummonCooldown(float timer, UniqueSummon summon)
    {
        StartCoroutine(SummonCooldownCo(timer, summon));
    }

    IEnumerator SummonCooldownCo(float timer, UniqueSummon summon)
    {
        yield return new WaitForSeconds(timer);
        // If this object is inactive when the wait ends, the summon flag stays false.
        if (gameObject.activeSelf)
        {
            switch (summon)
            {
                case UniqueSummon.ChickenAtk:
                    canSpawn_ChickenAtk = true;
                    break;
                case UniqueSummon.BabyDragon:
                    canSpawn_BabyDragon = true;
                    break;
            }
        }
    }
    /// <summary>
    ///  Function determines whether we consume or we need to spawn an obj
    /// </summary>
    /// <param name="item"></param>
    public void UseItemObj(Item item)
    {
        // We are verifying it is not NULL item that we click on the inv
        if (item.itemID != 0)
        {
            // Means we use || check if we need to put it into action
            if (item.itemModel == null)
            {
                Consume(item); // Resposible to function the logic behind the usage of the item
            }
            else
            {
                // Means we want to spawn an object in our world space 
                SpawnObj(item);
            }
        }
    }

    /// <summary>
    /// This function is able to use any UsableItem
    /// The switch statement here will handle the usage of the Item
    /// </summary>
    /// <param name="item"></param>
    void Consume(Item item)
    {
        // Cases match itemName exactly, so renaming an item in the database requires renaming its
        // case. An unmatched name only logs an error and leaves the stock untouched.
        switch (item.itemName)
        {
            // Food Check
            case "Apple":
                // Conditions: CHK if we have Hunger to reduce and we have that item in our inv
                if (dataComps.invItems_ref.itemsSaveInventory[0].value[item.itemID - 100] > 0 && fpsPlayer_ref.HungerPoints != 0)
                {
                    PlayUseItemSfx(item);

                    RestoreHealth(item);
                    RestoreHunger(item);

                    // The stock count is lowered only after the effect is applied and only inside
                    // the guard, so a refused use keeps the item and plays no sound.
                    dataComps.invItems_ref.itemsSaveInventory[0].value[item.itemID - 100] -= 1;
                }
                break;
            case "Banana":
                // Conditions: CHK if we have Hunger to reduce and we have that item in our inv
                if (dataComps.invItems_ref.itemsSaveInventory[0].value[item.itemID - 100] > 0 && fpsPlayer_ref.HungerPoints != 0)
                {
                    PlayUseItemSfx(item);

                    RestoreHealth(item);
                    RestoreHunger(item);

                    dataComps.invItems_ref.itemsSaveInventory[0].value[item.itemID - 100] -= 1;
                }
                break;
            case "Coconut":
                // Conditions: CHK if we have Hunger to reduce and we have that item in our inv
                if (dataComps.invItems_ref.itemsSaveInventory[0].value[item.itemID - 100] > 0 && fpsPlayer_ref.HungerPoints != 0)
                {
                    PlayUseItemSfx(item);

                    RestoreHealth(item);
                    RestoreHunger(item);

                    dataComps.invItems_ref.itemsSaveInventory[0].value[item.itemID - 100] -= 1;
                }
                break;
            case "Meat":
                // Conditions: CHK if we have Hunger to reduce and we have that item in our inv
                if (dataComps.invItems_ref.itemsSaveInventory[0].value[item.itemID - 100] > 0 && fpsPlayer_ref.HungerPoints != 0)
                {
                    PlayUseItemSfx(item);

                    RestoreHealth(item);
                    RestoreHunger(item);

                    dataComps.invItems_ref.itemsSaveInventory[0].value[item.itemID - 100] -= 1;
                }
                break;
            // Health Check
            case "Health Pack":
                // A health pack is refused at full health, so it is never wasted.
                if (dataComps.invItems_ref.itemsSaveInventory[0].value[item.itemID - 100] > 0 && fpsPlayer_ref.HitPoints < fpsPlayer_ref.MaximumHitPoints) // If an amount is 0 in the dataBase instance 
                {
                    PlayUseItemSfx(item);

                    RestoreHealth(item);

                    dataComps.invItems_ref.itemsSaveInventory[0].value[item.itemID - 100] -= 1;
                }
                break;
            case "Speed Tree Sap": // Boolean that prevents us to use it multiple times
                // The isSpeedTreeSap flag blocks a second sap while one is active, so boosts do
                // not stack.
                if (dataComps.invItems_ref.itemsSaveInventory[0].value[item.itemID - 100] > 0 && !dataComps.playerRigid_ref.isSpeedTreeSap) // If an amount is 0 in the dataBase instance 
                {
                    PlayUseItemSfx(item);

                    dataComps.playerRigid_ref.SpeedTreeSap(item.pointsToGrant, item.duration);

                    dataComps.invItems_ref.itemsSaveInventory[0].value[item.itemID - 100] -= 1;
                }
                break;
            case "Toughness Tree Sap":

                if (dataComps.invItems_ref.itemsSaveInventory[0].value[item.itemID - 100] > 0 && !fpsPlayer_ref.isToughTreeSap)
                {
                    PlayUseItemSfx(item);

                    fpsPlayer_ref.BoostToughnessTreeSap(item.duration);
                    // pointsToGrant is used as the damage reduction amount, not as healing.
                    fpsPlayer_ref.toughTreeDamageReduction = item.pointsToGrant;

                    dataComps.invItems_ref.itemsSaveInventory[0].value[item.itemID - 100] -= 1;
                }
                break;
            // Wearable Search //
            case "Wood Armor":
                if (dataComps.invItems_ref.itemsSaveInventory[0].value[item.itemID - 100] > 0)
                {
                    print("Wood armor was called for use");
                    // Armor is refused only when exactly at maxArmorPoints. GrantArmor clamps the
                    // total, so it never goes above the maximum.
                    if (fpsPlayer_ref.ArmorPoints != fpsPlayer_ref.maxArmorPoints)
                    {
                        PlayUseItemSfx(item);

                        GrantArmor(item);

                        dataComps.invItems_ref.itemsSaveInventory[0].value[item.itemID - 100] -= 1;
                    }
                }
                break;
            case "Ballistic Helmet":
                if (dataComps.invItems_ref.itemsSaveInventory[0].value[item.itemID - 100] > 0)
                {
                    print("Ballistic Helmet was called for use");
                    if (fpsPlayer_ref.ArmorPoints != fpsPlayer_ref.maxArmorPoints)
                    {
                        PlayUseItemSfx(item);

                        GrantArmor(item);

                        dataComps.invItems_ref.itemsSaveInventory[0].value[item.itemID - 100] -= 1;
                    }
                }
                break;
            case "Level II Body Armor":
                if (dataComps.invItems_ref.itemsSaveInventory[0].value[item.itemID - 100] > 0)
                {
                    print("Level II Body Armor was called for use");
                    if (fpsPlayer_ref.ArmorPoints != fpsPlayer_ref.maxArmorPoints)
                    {
                        PlayUseItemSfx(item);

                        GrantArmor(item);

                        dataComps.invItems_ref.itemsSaveInventory[0].value[item.itemID - 100] -= 1;
                    }
                }
                break;
            case "Level III Body Armor":
                if (dataComps.invItems_ref.itemsSaveInventory[0].value[item.itemID - 100] > 0)
                {
                    print("Level III Body Armor was called for use");
                    if (fpsPlayer_ref.ArmorPoints != fpsPlayer_ref.maxArmorPoints)
                    {
                        PlayUseItemSfx(item);

                        GrantArmor(item);

                        dataComps.invItems_ref.itemsSaveInventory[0].value[item.itemID - 100] -= 1;
                    }
                }
                break;
            case "Level IV Body Armor":
                if (dataComps.invItems_ref.itemsSaveInventory[0].value[item.itemID - 100] > 0)
                {
                    print("Level IV Body Armor was called for use");
                    if (fpsPlayer_ref.ArmorPoints != fpsPlayer_ref.maxArmorPoints)
                    {
                        PlayUseItemSfx(item);

                        GrantArmor(item);

                        dataComps.invItems_ref.itemsSaveInventory[0].value[item.itemID - 100] -= 1;
                    }
                }
                break;
            default:
                Debug.LogError("<color=red><b> Item Name not Found Check IM Manager </b></color>");
                break;
        }
    }

    void PlayUseItemSfx(Item item)
    {
        if (item.useItemSfx)
        {
            dataComps.playerSpeaker_ref.PlayUISfx(item.useItemSfx);
        }
    }

    /// <summary>
    /// This function is created to spawn in obj in our world space.
    /// We check the name of items
    /// Based on which item is being consume we will spawn the item's obj prefab
    /// We decrease the amt from the dataBase instance
    /// </summary>
    /// <param name="item"></param>
    void SpawnObj(Item item)
    {
        // Names with no case here do nothing, with no error logged and no stock change.
        switch (item.itemName)
        {
            case "Landmine":
                if (dataComps.invItems_ref.itemsSaveInventory[0].value[item.itemID - 100] > 0) // If an amount is 0 in the dataBase instance
                {
                    // Spawns projSpawnForwardAmt in front of the camera, so with the default of 1
                    // it spawns one unit ahead, then throws it forward with an impulse.
                    projectile = AzuObjectPool.instance.SpawnPooledObj(item.itemModel.GetComponent<Explosion>().objectPoolIndex, mainCamTransform.position + (mainCamTransform.forward * projSpawnForwardAmt), item.itemModel.transform.rotation);

                    projectile.GetComponent<Rigidbody>().AddForce(mainCamTransform.forward * projectileForceAmt, ForceMode.Impulse);

                    PlayUseItemSfx(item);

                    dataComps.invItems_ref.itemsSaveInventory[0].value[item.itemID - 100] -= 1;
                }
                break;
            case "Grenade":
                // grenadeTimer allows at most one grenade per 3.5 seconds, whatever the stock
                // count.
                if (dataComps.invItems_ref.itemsSaveInventory[0].value[item.itemID - 100] > 0 && grenadeTimer == false)
                {
                    // The flag is set before spawning so a second use in the same window is
                    // refused.
                    grenadeTimer = true;
                    StartCoroutine(GrenadeTimerCo());
                    // Uses the camera rotation rather than the model's, so the grenade faces the
                    // throw direction.
                    projectile = AzuObjectPool.instance.SpawnPooledObj(item.itemModel.GetComponent<Explosion>().objectPoolIndex, mainCamTransform.position + (mainCamTransform.forward * projSpawnForwardAmt), mainCamTransform.rotation);

                    projectile.GetComponent<Rigidbody>().AddForce(mainCamTransform.forward * projectileForceAmt, ForceMode.Impulse);

                    PlayUseItemSfx(item);

                    dataComps.invItems_ref.itemsSaveInventory[0].value[item.itemID - 100] -= 1;
                }
                break;
            case "Turret":
                if (dataComps.invItems_ref.itemsSaveInventory[0].value[item.itemID - 100] > 0) // If an amount is 0 in the dataBase instance
                {
                    // Need to drop the turret at a distance but do not need to push it with force to be throw forward
                    projectile = AzuObjectPool.instance.SpawnPooledObj(item.itemModel.GetComponent<TrackingSystem>().objectPoolIndex, mainCamTransform.position + (mainCamTransform.forward * projSpawnForwardAmt * 3), Quaternion.Euler(item.itemModel.transform.rotation.eulerAngles.x, mainCamTransform.rotation.eulerAngles.y, item.itemModel.transform.rotation.eulerAngles.z));
                    PlayUseItemSfx(item);

                    dataComps.invItems_ref.itemsSaveInventory[0].value[item.itemID - 100] -= 1;

                }
                break;
            case "Bonfire":
                if (dataComps.invItems_ref.itemsSaveInventory[0].value[item.itemID - 100] > 0) // If an amount is 0 in the dataBase instance
                {
                    // The bonfire prefab's pool index is read through TrackingSystem, so the
                    // prefab must carry that component.
                    projectile = AzuObjectPool.instance.SpawnPooledObj(item.itemModel.GetComponent<TrackingSystem>().objectPoolIndex, mainCamTransform.position + (mainCamTransform.forward * projSpawnForwardAmt * 3), Quaternion.Euler(item.itemModel.transform.rotation.eulerAngles.x, mainCamTransform.rotation.eulerAngles.y, item.itemModel.transform.rotation.eulerAngles.z));

                    PlayUseItemSfx(item);

                    dataComps.invItems_ref.itemsSaveInventory[0].value[item.itemID - 100] -= 1;
                }
                break;

            case "Fire Trap":
                if (dataComps.invItems_ref.itemsSaveInventory[0].value[item.itemID - 100] > 0) // If an amount is 0 in the dataBase instance
                {
                    projectile = AzuObjectPool.instance.SpawnPooledObj(item.itemModel.GetComponent<Explosion>().objectPoolIndex, mainCamTransform.position + (mainCamTransform.forward * projSpawnForwardAmt), item.itemModel.transform.rotation);

                    projectile.GetComponent<Rigidbody>().AddForce(mainCamTransform.forward * projectileForceAmt, ForceMode.Impulse);

                    PlayUseItemSfx(item);

                    dataComps.invItems_ref.itemsSaveInventory[0].value[item.itemID - 100] -= 1;
                }
                break;

            case "Flare":
                if (dataComps.invItems_ref.itemsSaveInventory[0].value[item.itemID - 100] > 0) // If an amount is 0 in the dataBase instance
                {
                    projectile = AzuObjectPool.instance.SpawnPooledObj(item.itemModel.GetComponent<Flare>().objectPoolIndex, mainCamTransform.position + (mainCamTransform.forward * projSpawnForwardAmt), item.itemModel.transform.rotation);

                    // Ten times the normal impulse; with the defaults that is 100.
                    projectile.GetComponent<Rigidbody>().AddForce(mainCamTransform.forward * projectileForceAmt * 10, ForceMode.Impulse);

                    PlayUseItemSfx(item);

                    dataComps.invItems_ref.itemsSaveInventory[0].value[item.itemID - 100] -= 1;
                }
                break;
            case "Chicken Attack":
                // Gated by canSpawn_ChickenAtk, which SummonCooldown sets back to true.
                if (dataComps.invItems_ref.itemsSaveInventory[0].value[item.itemID - 100] > 0 && canSpawn_ChickenAtk == true) // If an amount is 0 in the dataBase instance
                {
                    canSpawn_ChickenAtk = false;
                    // Instantiated directly rather than taken from AzuObjectPool.
                    projectile = Instantiate(item.itemModel, mainCamTransform.position + (mainCamTransform.forward * projSpawnForwardAmt), item.itemModel.transform.rotation) as GameObject;

                    projectile.GetComponent<Rigidbody>().AddForce(mainCamTransform.forward * projectileForceAmt * 1f, ForceMode.Impulse);

                    PlayUseItemSfx(item);

                    dataComps.invItems_ref.itemsSaveInventory[0].value[item.itemID - 100] -= 1;
                }
                break;
        }
    }

    bool RestoreHealthCheck(Item item)
    {
        float healPoints = item.pointsToGrant;

        if (fpsPlayer_ref.MaximumHitPoints > fpsPlayer_ref.hitPoints)
        {
            if (fpsPlayer_ref.hitPoints + healPoints < fpsPlayer_ref.MaximumHitPoints)  // If the player is not full health after use
                fpsPlayer_ref.HealPlayer(healPoints, false);    // Heal full amt
            else // If the players health exceeds , some amt left MHP - PHP gives the exact amt we need to restore if we exceed max hp
                fpsPlayer_ref.HealPlayer(fpsPlayer_ref.MaximumHitPoints - fpsPlayer_ref.hitPoints, false); // Restore the diff amt needed to heal fully

            return true;
        }
        else
            return false; // This means that the player alr has max hp , we do not wanna consume the item
    }

    /// <summary>
    /// Heals by pointsToGrant, capped at the maximum. For example, hitPoints 80, maximum 100 and 30
    /// points gives 110, which is not below 100, so it heals the difference of 20.
    /// </summary>
    void RestoreHealth(Item item)
    {
        float healPoints = item.pointsToGrant;

        if (fpsPlayer_ref.hitPoints + healPoints < fpsPlayer_ref.MaximumHitPoints)  // If the player is not full health after use
            fpsPlayer_ref.HealPlayer(healPoints, false);    // Heal full amt
        else // If the players health exceeds , some amt left MHP - PHP gives the exact amt we need to restore if we exceed max hp
            fpsPlayer_ref.HealPlayer(fpsPlayer_ref.MaximumHitPoints - fpsPlayer_ref.hitPoints, false); // Restore the diff amt needed to heal fully
    }

    void RestoreHunger(Item item)
    {
        float restoreHungerPoints = item.pointsToGrant;

        // Eating lowers HungerPoints, clamped at 0. For example, hunger 10 minus 25 gives 0, and
        // hunger 40 minus 25 gives 15.
        if (fpsPlayer_ref.HungerPoints - restoreHungerPoints < 0)
        {
            fpsPlayer_ref.HungerPoints = 0; // Make it Zero so that it isnt -Number / Negative value
        }
        else
            fpsPlayer_ref.HungerPoints -= restoreHungerPoints;
    }

    void GrantArmor(Item item)
    {
        float armorPoints = item.pointsToGrant;

        // Adds armor up to the maximum. For example, armor 90, maximum 100 and 25 points adds only
        // 10.
        if (fpsPlayer_ref.ArmorPoints + armorPoints < fpsPlayer_ref.maxArmorPoints)
        {

            fpsPlayer_ref.ArmorPoints += armorPoints;
            Debug.Log("<color=darkblue> Armor granted is + </color> " + armorPoints);
        }
        else
        {
            fpsPlayer_ref.ArmorPoints += (fpsPlayer_ref.maxArmorPoints - fpsPlayer_ref.ArmorPoints);
        }
    }

    IEnumerator GrenadeTimerCo()
    {
        yield return new WaitForSeconds(3.5f);
        grenadeTimer = false;
    }

    void Awake()
    {
        // Requires objects tagged "Database" and "MainCamera" in the scene before this component
        // wakes.
        dataComps = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>(); 
        fpsPlayer_ref = dataComps.player_ref;
        invDataBase = dataComps.inv_ref;
        mainCamTransform = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Transform>();
        // The chicken summon is available from the start. canSpawn_BabyDragon keeps its serialized
        // value.
        canSpawn_ChickenAtk = true;
    }
}
