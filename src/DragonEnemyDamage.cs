/*
 * Acts as the hitbox for one part of a dragon: damage sent to this collider is scaled by that
 * part's multiplier and passed on to the dragon's ApplyDamage.
 */
using UnityEngine;

public class DragonEnemyDamage : MonoBehaviour {

    [SerializeField]
    private DragonDamageParts dragonPart;

    [Header("Collider part")]
    private Collider col;

    [Header("Damage Multiplier from part")]
    [SerializeField]
    private float dmgMult;

    [SerializeField]
    private DragonEnemy dragon_ref;

    void Start() {

        col = GetComponent<Collider>();

        GetMultiplier();
    }

    public void ApplyDamage(float dmg) {

        #region Check for Dependencies

        if (!col)
            col = GetComponent<Collider>();

        // A zero multiplier retries the lookup on each hit; if partList still has no matching
        // part, it stays zero and the hit passes on 0 damage.
        if (dmgMult == 0)
            GetMultiplier();

        #endregion

        if (dragon_ref) {
            dragon_ref.ApplyDamage(dmg * dmgMult);
        }
    }

    /// <summary>
    /// Gets the multiplier from the vector list in the dragonenemy script
    /// </summary>
    private void GetMultiplier() {

        if (dragon_ref) {

            // The first match wins; for example, a multiplier of 2 turns a 10 damage hit into 20.
            for (int i = 0; i < dragon_ref.partList.Length; i++) {

                if (dragonPart == dragon_ref.partList[i].part) {
                    dmgMult = dragon_ref.partList[i].multiplier;
                    break;
                }
            }
        }
    }
}
