/*
 * Gives a mesh object a health pool: each ApplyDamage tints its material with damageColor, a
 * coroutine restores the color cached in Start after 0.2 seconds, and the object is destroyed once
 * health falls to zero or below.
 */
using UnityEngine;
using System.Collections;

public class BreakablePart : MonoBehaviour {
	Color startingColor;
	MeshRenderer mesh;
	
	[Tooltip ("How much damage will it take to destroy this part")] public float health = 400f;
	public Color damageColor = Color.red;

	void Start () {
		mesh = gameObject.GetComponent<MeshRenderer>();

		startingColor = mesh.material.color;
	}
	
	public void ApplyDamage (float dmg) {
		ColorFlash();

		health -= dmg;

		if (health <= 0f) {
			Destroy (gameObject);
		}
	}

	void ColorFlash () {
		mesh.material.color = damageColor;
		StartCoroutine (RecoverColor());
	}

	IEnumerator RecoverColor () {
		yield return new WaitForSeconds(0.2f);
		mesh.material.color = startingColor;
	}
}
