using UnityEngine;

public class deactivateexplodingObj : MonoBehaviour {
	public ExplosiveObject explObj; //explosive object's script

	public deactivateexplodingObj() {
	}

    void Start()
    {
    }
    
    /// <summary>
    /// Polled every frame; once audioPlayed is true, the whole GameObject is destroyed, not just
    /// this script.
    /// </summary>
    void Update()
    {
        //if explObj's audio has played, destroy the game object
        if (explObj.audioPlayed)
        {
            Destroy(this.gameObject);
        }
    }
}
