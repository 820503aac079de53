/*
 * Enemy component that shows a full or half shield according to its shield count. It damages the
 * player on trigger contact, with a cooldown between hits, and turns on an existing portal object
 * when it is destroyed. Start records the starting shield count, which the ShieldCount setter uses
 * to decide when to swap the full shield for the half one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EasyEditor;

public class IslandKing : MonoBehaviour
{
    [SerializeField]
    private bool activatesPortal;
    [SerializeField]
    [Tooltip("It Activates, it does not Instantiates the portal")]
    private GameObject portal;


    [SerializeField]
    [ReadOnly]
    private bool damageCooldown;
    DatabaseComponents dataComps;
    [SerializeField]
    private bool hasShield;
    [SerializeField]
    [Header("Set the initial shield count")]
    private int shieldCount;
    /// <summary>
    /// Shield count taken in Start, used as the base for the half-shield swap.
    /// </summary>
    int startingShields;
    [SerializeField]
    [Header("Shield Prefabs")]
    private GameObject fullShield;
    [SerializeField]
    private GameObject halfShield;

    public int ShieldCount
    {
        get
        {
            return shieldCount;
        }
        set
        {
            shieldCount = value;
            // This uses integer half of the starting count. With 5 shields, a count of 2 or less
            // swaps the full shield for the half one, and 0 or less hides both.
            if (shieldCount <= startingShields / 2)
            {
                // A missing fullShield or halfShield is skipped, as Start treats both as optional.
                if (fullShield && fullShield.activeSelf)
                {
                    fullShield.SetActive(false);
                }
                if (halfShield)
                {
                    halfShield.SetActive(true);
                }
            }

            if (shieldCount <= 0)
            {
                if (fullShield && fullShield.activeSelf)
                {
                    fullShield.SetActive(false);
                }
                if (halfShield && halfShield.activeSelf)
                {
                    halfShield.SetActive(false);
                }
            }
        }
    }

    [SerializeField]
    float damageTimer = 2f;
    [SerializeField]
    float halfShieldDamage = 5f;

    void Start()
    {
        startingShields = shieldCount;
        if (hasShield)
        {
            if(fullShield)
            {
            fullShield.SetActive(true);
            }
            if (halfShield)
            {
                halfShield.SetActive(false);
            }
        }
        else
        {
            if (fullShield)
            {
                fullShield.SetActive(false);
            }
            if (halfShield)
            {
                halfShield.SetActive(false);
            }
        }

        dataComps = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>();
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "Player")
        {
            print("Player collided with half shield");
            // Applies halfShieldDamage, then ignores contacts for damageTimer seconds, so 5 damage
            // lands at most once every 2 s.
            if(!damageCooldown)
            {
                dataComps.player_ref.ApplyDamage(halfShieldDamage, null, false);
                damageCooldown = true;
                StartCoroutine(DamageCooldown());
            }
        }
    }

    IEnumerator DamageCooldown()
    {
        yield return new WaitForSeconds(damageTimer);
        damageCooldown = false;
    }

    [Space(15)]
    [Header("Multiple WEapons Type King")]
    [Space(5)]
    private bool hasMultipleWeapons;

    void OnDestroy()
    {
        // Runs when this object is destroyed, turning on the portal object already in the scene.
        if(activatesPortal && portal)
        {
            portal.SetActive(true);
        }
    }

}
