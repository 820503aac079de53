/*
 * Holds a CharacterDamage reference and a flag that Hit sets to mark a custom shot.
 */
using UnityEngine;

public class customColShot : MonoBehaviour {
    public CharacterDamage curEnemyDmg;
    public bool isCustomShot;
    
	// Use this for initialization
	void Start () {
	
	}

    public void Hit()
    {
        isCustomShot = true;
    }

}
