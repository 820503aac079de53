using UnityEngine;

/// <summary>
/// Arrow stuck in a body. When the body goes, the arrow is detached and set falling; it comes to
/// rest where it lands, to be picked up again.
/// </summary>
public class ArrowObject : MonoBehaviour
{
	public Rigidbody myRigidbody;
	public BoxCollider myBoxCol;
	[HideInInspector] public bool falling;

	void Awake()
	{
		if (!myRigidbody)
			myRigidbody = GetComponent<Rigidbody>();
		if (!myBoxCol)
			myBoxCol = GetComponent<BoxCollider>();
	}

	void OnCollisionEnter(Collision collision)
	{
		if (falling)
		{
			falling = false;
			myRigidbody.isKinematic = true;
		}
	}
}
