using UnityEngine;

/// <summary>
/// Apple hanging in a tree: a hit knocks it down by handing its Rigidbody to physics.
/// </summary>
public class AppleFall : MonoBehaviour
{
	public void ApplyDamage(float dmg)
	{
		GetComponent<Rigidbody>().isKinematic = false;
	}
}
