/*
 * Makes a boss rotate through configurable weapon loadouts as its health drops. Start hides every
 * gun model, then runs two coroutines that share the phase and switchTimer fields. CheckThreshold
 * checks the health fraction once per second and moves phase from 1 to 2 to 3. SwitchWeapons
 * randomly swaps weapons, copying the chosen loadout's stats into the NPCAttack and AI components.
 * In phase 3 the switching stops and the boss keeps the first weapon in the list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MultiWeaponBoss : MonoBehaviour
{
    /// <summary>
    /// One loadout: its stat fields are copied onto the attack and AI components when it is
    /// selected, and gun is the model shown while it is active.
    /// </summary>
    [System.Serializable]
    public class BossWeapon
    {
        public float damage;
        public float fireRate;
        public float range;
        public int burstShots;
        public float inaccuracy;
        public float force;
        public float shotDuration;
        public float delayShootTime;
        public float randShotDelay;
        public bool laserSight;
        public GameObject gun;
    }
    private AI AIComponent;
    private NPCAttack NPCAttackComp;
    private LineRenderer laser;
    private LaserSight laserScript;
    private float InitialHP;
    private int phase;
    private float switchTimer;

    [EasyEditor.Inspector]
    [Tooltip("This boss cycles through these weapons. The first weapons are the last discarded in later phases." )]
    public List<BossWeapon> weapons;
    [Tooltip("How frequently the boss switches weapons at phase 1" )]
    public float phase1WepSwitchInterval = 10f;
    [Tooltip("How frequently the boss switches weapons at phase 2" )]
    public float phase2WepSwitchInterval = 5f;
    [Tooltip("If health gets lower than this fraction, the boss starts phase 2")]
    public float phase2Threshold = 0.6f;
    [Tooltip("If health gets lower than this fraction, the boss starts phase 3")]
    public float phase3Threshold = 0.3f;
    [Tooltip("Number of weapons the boss cycles through at phase 2. This removes the higher numbered ones from the random pool. Always has to be lower than the number of total available weapons.")]
    public int weaponsAtPhase2 = 2;

    void Start()
    {
        phase = 1;
        switchTimer = phase1WepSwitchInterval;
        AIComponent = GetComponent<AI>();
        NPCAttackComp = AIComponent.NPCAttackComponent;
        InitialHP = AIComponent.CharacterDamageComponent.hitPoints;
        laser = GetComponent<LineRenderer>();
        laserScript = GetComponent<LaserSight>();
        for (int i = 0; i < weapons.Count; i++)
        {
            weapons[i].gun.SetActive(false);
        }
        StartCoroutine(CheckThreshold());
        StartCoroutine(SwitchWeapons());
    }

    IEnumerator CheckThreshold()
    {
        while (AIComponent.CharacterDamageComponent.hitPoints / InitialHP > phase2Threshold)
        {
            yield return new WaitForSeconds(1);
        }
        phase = 2;
        // Only affects waits started after this point; a switch wait already in progress keeps its
        // phase 1 length.
        switchTimer = phase2WepSwitchInterval;
        while (AIComponent.CharacterDamageComponent.hitPoints / InitialHP > phase3Threshold)
        {
            yield return new WaitForSeconds(1);
        }
        phase = 3;
    }

    IEnumerator SwitchWeapons()
    {
        int oldWeapon = -1;
        int newWeapon = -1;
        while (phase < 3)
        {
            // Both indices start at -1, so the first pass always picks a weapon. The loop retries
            // until the pick differs from the current weapon, yielding one frame per try.
            // Random.Range excludes its upper bound, so phase 1 picks from 0 to Count-1 and phase
            // 2 only from 0 to weaponsAtPhase2-1.
            while (oldWeapon == newWeapon)
            {
                if (phase == 1)
                {
                    newWeapon = Random.Range(0, weapons.Count);
                }
                else
                {
                    newWeapon = Random.Range(0, weaponsAtPhase2);
                }

                yield return null;
            }

            // Skipped on the first switch, when no gun is showing yet.
            if (oldWeapon != -1)
            {
                weapons[oldWeapon].gun.SetActive(false);
            }
            weapons[newWeapon].gun.SetActive(true);
            oldWeapon = newWeapon;
            NPCAttackComp.damage = weapons[newWeapon].damage;
            NPCAttackComp.fireRate = weapons[newWeapon].fireRate;
            NPCAttackComp.range = weapons[newWeapon].range;
            AIComponent.shootRange = weapons[newWeapon].range;
            NPCAttackComp.burstShots = weapons[newWeapon].burstShots;
            NPCAttackComp.inaccuracy = weapons[newWeapon].inaccuracy;
            NPCAttackComp.force = weapons[newWeapon].force;
            AIComponent.shotDuration = weapons[newWeapon].shotDuration;
            AIComponent.delayShootTime = weapons[newWeapon].delayShootTime;
            AIComponent.randShotDelay = weapons[newWeapon].randShotDelay;
            // The line renderer and the LaserSight script are toggled together, so the beam
            // appears only for loadouts with laserSight set.
            laser.enabled = weapons[newWeapon].laserSight;
            laserScript.enabled = weapons[newWeapon].laserSight;
            // The phase is rechecked only after this wait, so with the default 10 second interval
            // a boss that crosses a threshold mid-wait keeps its current weapon for up to 10 more
            // seconds.
            yield return new WaitForSeconds(switchTimer);
        }
        // Phase 3 settles on index 0 for good, hiding whichever gun was active and applying the
        // first loadout once.
        newWeapon = 0;

        if (oldWeapon != -1)
        {
            weapons[oldWeapon].gun.SetActive(false);
        }
        weapons[newWeapon].gun.SetActive(true);
        oldWeapon = newWeapon;
        NPCAttackComp.damage = weapons[newWeapon].damage;
        NPCAttackComp.fireRate = weapons[newWeapon].fireRate;
        NPCAttackComp.range = weapons[newWeapon].range;
        AIComponent.shootRange = weapons[newWeapon].range;
        NPCAttackComp.burstShots = weapons[newWeapon].burstShots;
        NPCAttackComp.inaccuracy = weapons[newWeapon].inaccuracy;
        NPCAttackComp.force = weapons[newWeapon].force;
        AIComponent.shotDuration = weapons[newWeapon].shotDuration;
        AIComponent.delayShootTime = weapons[newWeapon].delayShootTime;
        AIComponent.randShotDelay = weapons[newWeapon].randShotDelay;
        laser.enabled = weapons[newWeapon].laserSight;
        laserScript.enabled = weapons[newWeapon].laserSight;

    }
}
