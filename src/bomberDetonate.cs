using UnityEngine;

public class bomberDetonate : MonoBehaviour {
    public GameObject playerObj;
    public ExplosiveObject explObj;
    public NPCAttack enemAttack;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        // Explode is called on every frame the attack script reports firing.
        if (enemAttack.firing)
        {
            Debug.Log("detonated!");
            explObj.Explode();
        }
	
	}
}
