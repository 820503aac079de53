/*
 * Takes hits on one part of an enemy and scales them by damageAug. Every hit starts an emission
 * flash. An armorBody part also forwards the scaled damage to character_ref, and a destructible
 * part subtracts it from its own hit points. When those points run out, the DestructiblePartHp
 * setter calls DestroyPart, which plays optional particles and sound through the tagged Database
 * object and removes the part. ColorFlash caches the material's starting emission, and
 * FlashingRedCo drives the emission to damageColor and back.
 */
using UnityEngine;
using System.Collections;
using EasyEditor;

public class CustomPartsEnemyDamage : MonoBehaviour {

	public CustomEnemyPart enemyType;
	Transform player_T;

	#region Enemy AI components based on type
	[Header ("Enemy AI components by type")]
	[SerializeField] private CharacterDamage character_ref;
	#endregion

	#region Flashing color damage feedback
	[SerializeField] private Color32 damageColor;
	private bool isFlashing;
	[Header ("Flashing damage")]
	private Color32 startingColor = new Color32 (0,0,0,0);
	[Tooltip ("How fast will the flashing be")]
	[SerializeField] private float
		flashingTime = 0.5f;

	public MeshRenderer mesh;
	private Color lerpedColor;
	#endregion

	#region When destroyed
	[Header ("Check if this part can be destroyed")]
	[SerializeField] private bool isDestructible;
	[SerializeField] private float destructiblePartHp;
	[SerializeField] private GameObject destroyParticles;
	[SerializeField] private AudioClip destroySfx;
	private GameObject spawnedParticles;
	#endregion

	#region Optional References
	DatabaseComponents dataComps;
	#endregion

	/// <summary>
	/// A write at or below zero calls DestroyPart, which ends the part's destructibility, so more
	/// hits in the same frame do not call it again.
	/// </summary>
	float DestructiblePartHp {
		get {return destructiblePartHp;}
		set { destructiblePartHp = value; if (destructiblePartHp <= 0) DestroyPart (); }
	}

	[Header ("Damage Amplification or reduction depending on hit part")]
	[Range (0.1f, 8f)][Tooltip ("This number will multiply the damage")] 
	[SerializeField] private float 
		damageAug = 1f;

	public void ApplyDamage (float damage, Vector3 attackDir, Vector3 attackerPos, Transform attacker,
	                         bool isPlayer, bool isExplosion) {
		// damageAug is kept between 0.1 and 8 in the inspector; for example, 50 damage at 1.5
		// becomes 75 for both the forwarded hit and this part's own points.
		var newDmg = damage * damageAug;
		print ("Body amror damage is " + newDmg);
		ColorFlash();
		// Only armorBody parts pass damage on, with the incoming flags and this part's body.
		switch (enemyType) {
		case CustomEnemyPart.armorBody:
			if (character_ref) {
				character_ref.ApplyDamage (newDmg, attackDir, attackerPos, attacker, isPlayer, isExplosion, GetComponentInParent<Rigidbody>(), 0);
			}
			break;
		}

		if (isDestructible) {
			// Writing through the property rather than the field is what triggers destruction;
			// with 100 points, 40 damage and damageAug 2.5, the points reach 0 and DestroyPart
			// runs.
			DestructiblePartHp -= damage * damageAug;
		}
	}

	public void DestroyPart () {
		isDestructible = false;
		// Needs an object tagged Database in the scene; its sfxVolume sets the loudness of the
		// destruction sound.
		dataComps = GameObject.FindGameObjectWithTag("Database").GetComponent<DatabaseComponents>();

		if (destroyParticles != null) {
			if (destroySfx != null) {
				spawnedParticles = Instantiate (destroyParticles, gameObject.transform.position, Quaternion.identity) as GameObject;
				// The spawned particle object is destroyed 5 seconds later, apart from this part's
				// own removal.
				Destroy (spawnedParticles, 5);
				if (spawnedParticles.GetComponent<AudioSource>() && destroySfx)
				spawnedParticles.GetComponent<AudioSource>().PlayOneShot (destroySfx, dataComps.sfxVolume);
				Destroy (gameObject);
				return;
			} else {
				spawnedParticles = Instantiate (destroyParticles, gameObject.transform.position, Quaternion.identity) as GameObject;
				Destroy (spawnedParticles, 5);
				Destroy (gameObject);
				Destroy (gameObject);
			}
		} 

		Destroy (gameObject);
	}

	[Inspector]
	public void ColorFlash () {
		// The starting emission is read on the first flash, whether or not mesh was set.
		if (mesh == null) {
			mesh = gameObject.GetComponent<MeshRenderer>();
		}
		if (!isFlashing) {
			startingColor = (Color32)mesh.material.GetColor ("_EmissionColor");
			lerpedColor = startingColor;
		}
		isFlashing = true;
		StartCoroutine (FlashingRedCo());
	}

	IEnumerator FlashingRedCo () {
		float elapsedTime = 0;
		while (elapsedTime < flashingTime) {
			elapsedTime += Time.deltaTime;
			// The lerp factor reaches 1 at half of flashingTime, and Color32.Lerp clamps it. With
			// 0.5 seconds, the emission is fully damageColor at 0.25 seconds and holds there until
			// 0.5, and the second loop mirrors this back to the starting color.
			lerpedColor = Color32.Lerp(startingColor, damageColor, (elapsedTime / (flashingTime / 2)));
			mesh.material.SetColor ("_EmissionColor", lerpedColor);
			yield return null;
		}
		elapsedTime = 0;
		while (elapsedTime < flashingTime) {
			elapsedTime += Time.deltaTime;
			lerpedColor = Color32.Lerp(damageColor, startingColor, (elapsedTime / (flashingTime / 2)));
			mesh.material.SetColor ("_EmissionColor", lerpedColor);
			yield return null;
		}
	}
}
