/*
 * Drives a boss enemy's two attacks, a ground slam when the target is near and a thrown rock when
 * it is far, on top of a separate AI component. Start makes an inactive copy of the slam particle,
 * reads the AI and its animation component, and launches the TrollThePlayer loop. That loop sets
 * onCooldown before starting either attack coroutine, and each attack clears it only after its
 * animations and the extra cooldown have elapsed, so only one attack runs at a time. SplashAttack
 * and RockThrow do the damage and physics at the timed points inside those attacks.
 */
using UnityEngine;
using System.Collections;

public class NightTrollBoss : MonoBehaviour {

	// Ground slam Code
	public GameObject slamParticle;

	[Header("Rock Throw")]
	public GameObject rockPrefab;
	public Transform rockInitialPosition;

	AI AIComponent;
	Animation Animations;
	float distance;
	[Tooltip("Time between attacks")] public float cooldown = 4;
	bool onCooldown;

	WaitForSeconds AIStep = new WaitForSeconds(0.3f);
	public float roarAnimSpeed = 1.5f;

	[Header("Ground Slam")]
	public float slamDamage = 25;
	public float slamRange = 16;
	public float slamRadius = 8;
	public float slamForce = 100;

	public float rockLaunchSpeed = 1;

	void Start () {

		// Ground slam Code
		slamParticle = Instantiate(slamParticle);
		slamParticle.SetActive(false);
		AIComponent = GetComponent<AI>();
		Animations = AIComponent.AnimationComponent;

		if(!AIComponent.useMecanim) {
			Animations["groundslam"].wrapMode = WrapMode.Once;
			Animations["roar"].wrapMode = WrapMode.Once;
			Animations["roar"].speed = roarAnimSpeed;
			Animations["throw"].wrapMode = WrapMode.Once;

			// Legacy Animation gives higher layers priority, so the slam (5) overrides the throw
			// (4), which overrides the roar (3).
			Animations["groundslam"].layer = 5;
			Animations["roar"].layer = 3;
			Animations["throw"].layer = 4;
		}
	
		StartCoroutine (TrollThePlayer ());
	}
	

	IEnumerator TrollThePlayer () {

		// The first attack can happen only after one full cooldown has passed since Start.
		yield return new WaitForSeconds(this.cooldown);

		//start Ground Slam Behavior
		while(true) {
			// Polled every 0.3 s through the cached AIStep, and only while no attack is running
			// and a target is both set and visible.
			if(!onCooldown && AIComponent.target && AIComponent.targetVisible) {

				yield return new WaitForSeconds (1);
			    // Distance is measured after the one-second delay, so it reflects where the target
			    // is at that point.
			    distance = Vector3.Distance (transform.position, AIComponent.target.position);

				if (distance < slamRange) {
					// Set here rather than inside the attack so the next poll cannot start a
					// second attack.
					onCooldown = true;
					StartCoroutine(SlamAttack ());
				} else {
					onCooldown = true;
					StartCoroutine(RockThrowAttack ());
				}

			}
			yield return AIStep;
		}
	}

	IEnumerator SlamAttack () {
		Animations.CrossFade("groundslam");

		AIComponent.SpecialAttacking(Animations["groundslam"].length);
			
		AIComponent.BannerBuff(1.6f);
		// Wait for animation to give force hammer stomp -------------------

		yield return new WaitForSeconds(1.6f);
		// The hit lands 1.6 s into the slam animation, centred 4 units in front of the boss.
		SplashAttack(transform.position + transform.forward * 4);

		AIComponent.Stun(Animations["groundslam"].length - 1.6f);
		// For example, with a 3 s slam clip the roar starts 1.0 s after the hit, 2.6 s into the
		// slam.
		yield return new WaitForSeconds(Animations["groundslam"].length - 2);
		Animations.CrossFade("roar");

		AIComponent.Stun(Animations["roar"].length / Animations["roar"].speed);
		// With a 3 s roar at speed 1.5 and cooldown 4, this waits 2 + 4 = 6 s before another
		// attack is allowed.
		yield return new WaitForSeconds(Animations["roar"].length / Animations["roar"].speed + this.cooldown);
		onCooldown = false;
	}

	IEnumerator RockThrowAttack () {
		Animations.CrossFade("throw");
		AIComponent.Stun(Animations["throw"].length);
		// The rock is released 1.5 s before the throw clip ends.
		yield return new WaitForSeconds (Animations["throw"].length - 1.5f);

		RockThrow ();

		Animations.CrossFade("roar");

		AIComponent.Stun(Animations["roar"].length / Animations["roar"].speed);
		yield return new WaitForSeconds(Animations["roar"].length / Animations["roar"].speed + this.cooldown);

		onCooldown = false;
	}

	void OnDrawGizmos () {
		Gizmos.color = new Color(0.5f,0.5f,0.5f,0.3f);
		// Draws the same sphere that SplashAttack tests, so the slam area can be seen in the
		// editor.
		Gizmos.DrawSphere (transform.position + transform.forward * 4, slamRadius );
	}

	void SplashAttack(Vector3 center) {
		
		slamParticle.transform.position = center;
		slamParticle.SetActive(true);
		
		RaycastHit hit;
		
		Collider[] hitColliders = Physics.OverlapSphere(center, slamRadius);
		for (int i = 0; i < hitColliders.Length; i++) {
			
			// Fills hit, whose point FracturedChunk objects on layer 15 use as their impact
			// position.
			Physics.Linecast(hitColliders[i].transform.position, center, out hit);
				
			Collider col = hitColliders[i].GetComponent<Collider>();
			
			switch(col.gameObject.layer) {
			case 0:
				if(col.gameObject.GetComponent<BreakableObject>()) {
					col.gameObject.GetComponent<BreakableObject>().ApplyDamage(slamDamage);
				} else if(col.gameObject.GetComponent<ExplosiveObject>()) {
					col.gameObject.GetComponent<ExplosiveObject>().ApplyDamage(slamDamage);
				} else if(col.gameObject.GetComponent<Explosion>()) {
					col.gameObject.GetComponent<Explosion>().ApplyDamage(slamDamage);
				} else if(col.gameObject.GetComponent<MineExplosion>()) {
					col.gameObject.GetComponent<MineExplosion>().ApplyDamage(slamDamage);
				} else if(col.gameObject.GetComponent<AppleFall>()) {
					col.gameObject.GetComponent<AppleFall>().ApplyDamage(slamDamage);
				} else if(col.gameObject.GetComponent<HarvestingCollider>()) {
					col.gameObject.GetComponent<HarvestingCollider>().SubstractHP((int)slamDamage);
				} else if(col.gameObject.GetComponent<BridgeTree>()) {
					col.gameObject.GetComponent<BridgeTree>().ApplyDamage(slamDamage);
				}
				break;
			case 11:
				if(col.gameObject.GetComponent<FPSPlayer>()) {
					col.gameObject.GetComponent<FPSPlayer>().ApplyDamage(slamDamage, null, false);
				}
				break;
			case 15:
				FracturedChunk chunk = col.gameObject.GetComponent<FracturedChunk>();
				if(chunk) {
					chunk.Impact(hit.point, slamDamage, slamRadius, true);
				}
				break;
			}
			
			//add force to ragdoll
			if(hitColliders[i].GetComponent<Rigidbody>()) {
				Rigidbody body = hitColliders[i].GetComponent<Rigidbody>();
				// Multiplying by mass makes every body get the same speed change whatever its
				// weight.
				body.AddExplosionForce(slamForce * body.mass, center, slamRadius, 1.0f, ForceMode.Impulse);
			}
		}
	}

	void RockThrow() {
		Vector3 from = rockInitialPosition.position + transform.forward * 5;
		Vector3 to = AIComponent.target.position - from;
		// Adds an upward part equal to 0.3 of the distance: aiming (10,0,0) away gives a force of
		// (10,3,0) × rockLaunchSpeed.
		Vector3 force = (to + new Vector3(0, 0.3f, 0) * to.magnitude) * rockLaunchSpeed;

		GameObject rock = Instantiate(rockPrefab, from, transform.rotation) as GameObject;

		rock.GetComponent<Rigidbody>().AddForce(force, ForceMode.Impulse);
		rock.GetComponent<Rigidbody>().angularVelocity = new Vector3(Random.Range(-5000f, 5000f), Random.Range(-5000f, 5000f), Random.Range(-5000f, 5000f));

    }
}
