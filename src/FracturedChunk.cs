using UnityEngine;

/// <summary>
/// Piece of a fractured object (layer 15). An impact breaks it loose: it leaves its parent and its
/// Rigidbody is handed to physics and pushed away from the impact point.
/// </summary>
public class FracturedChunk : MonoBehaviour
{
	[Tooltip("Impulse per point of damage.")]
	public float forcePerDamage = 0.2f;

	/// <summary>
	/// explosion true: pushed outward like a blast, weaker toward the edge of radius; false: pushed
	/// straight away from the point with the full impulse.
	/// </summary>
	public void Impact(Vector3 point, float damage, float radius, bool explosion)
	{
		transform.parent = null;
		Rigidbody body = GetComponent<Rigidbody>();
		if (!body)
			body = gameObject.AddComponent<Rigidbody>();
		body.isKinematic = false;
		if (explosion)
			body.AddExplosionForce(damage * forcePerDamage, point, radius, 0.0f, ForceMode.Impulse);
		else
			body.AddForce((transform.position - point).normalized * (damage * forcePerDamage), ForceMode.Impulse);
	}
}
