/*
 * Damages the player while they stay inside the dragon's flame trigger, only during a sweep when
 * flamesActive is set, and at most once per flamesDamageRate seconds.
 */
using UnityEngine;
using System.Collections;

public class DragonFlames : MonoBehaviour {

    [SerializeField]
    private DragonEnemy dragon_ref;

    private FPSPlayer player;

    private WaitForSeconds damageRate;

    private bool canDamage = true;

    private Collider mycol;

    private DatabaseComponents dataComps;

	// Use this for initialization
	void Start () {
        dataComps = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>();
        

        mycol = GetComponent<Collider>();
	}

    void OnTriggerStay(Collider col) {
        if (col.tag == "Player") {
            
            if(!dataComps)
                dataComps = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>();
        
            if (!player) {
                player=dataComps.player_ref;
                // The wait is built once, on first contact, from the dragon's rate at that moment.
                damageRate = new WaitForSeconds(dragon_ref.flamesDamageRate);
            } 

            if (canDamage && dragon_ref.flamesActive) {
                player.ApplyDamage(dragon_ref.flamesDamage, dragon_ref.transform, true);
                // canDamage closes the gate until DamageRateCo reopens it after the wait.
                canDamage = false;
                StartCoroutine(DamageRateCo());
            }
             

            
        }
    }

    IEnumerator DamageRateCo() {
        yield return damageRate;
        canDamage = true;
    }
}
