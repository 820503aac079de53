/*
 * Once the enemy's hit points fall below 10, plays the shell-hiding clip once and freezes the AI
 * for 10 seconds. Because isHidden, set true in Start, is then cleared, this happens a single
 * time.
 */
using UnityEngine;

public class turtleenemy : MonoBehaviour {

    public AI AIComponent;
	// Use this for initialization
	void Start () {
        isHidden = true;
        AIComponent.AnimationComponent["shellHide"].wrapMode = WrapMode.Once;
	}
    public NPCAttack NPCattackScript;
    public CharacterDamage charDmg;
    public bool isHidden;
	// Update is called once per frame
	void Update () {
        if (charDmg.hitPoints < 10 && isHidden == true)
        {
            AIComponent.AnimationComponent.CrossFade("shellHide");
            AIComponent.Freeze(10f);
            isHidden = false;
        }
        

	
	}
}
