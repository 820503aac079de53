/*
 * Draws a laser from the gun to the AI's visible target, cut short at the first laserMask collider
 * in between, and hides it while the NPC shoots or has no visible target; OnEnable checks its
 * parts, then a coroutine redraws it each frame.
 */
using UnityEngine;
using System.Collections;

public class LaserSight : MonoBehaviour {
	
	private AI AIComponent;
	private  LineRenderer laser;
	public  Transform gun;                
    public  LayerMask laserMask;          
    
    private RaycastHit hit;                
	
	void OnEnable () {
		AIComponent = GetComponent<AI>();
		laser = GetComponent<LineRenderer>();
		if (!AIComponent || !laser || !gun)
			enabled = false;
		else
			StartCoroutine(updateLaser());
	}
	
    IEnumerator updateLaser () {
		// Checked on each pass, so disabling the component ends the loop.
		while (enabled) {
			if (AIComponent.target && AIComponent.targetVisible && !AIComponent.NPCAttackComponent.shooting) {
				// With nothing in the mask on the way, the laser ends at the target itself.
				if (!Physics.Raycast(gun.position, AIComponent.target.position - gun.position, out hit, Mathf.Infinity, laserMask))
					hit.point = AIComponent.target.position;
				laser.enabled = true;
				laser.SetPosition(0, gun.position);
				laser.SetPosition(1, hit.point);
			} else
				laser.enabled = false;
			yield return null;
		}
    }
}
