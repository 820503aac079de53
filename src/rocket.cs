/*
 * On collision, spawns a detonator and a scorch mark at the first contact point, orients the mark
 * to the surface, attaches it to the hit object, then destroys itself.
 */
using UnityEngine;

[System.Serializable]
public partial class rocket : MonoBehaviour
{
	public rocket()
	{
	}
	
	public void Start()
	{
	}
	
	public void Update()
	{
	}
	
	public void FixedUpdate()
	{
	}
	
	public void OnCollisionEnter(Collision other)
	{
		ContactPoint contact = other.contacts[0];
		Quaternion rotation = Quaternion.FromToRotation(Vector3.up, contact.normal);
		Vector3 pos = contact.point;
		Instantiate(detonator, pos, rotation);
		scorchMark = (GameObject)Instantiate(scorchMark, Vector3.zero, Quaternion.identity);
		scorchMark.transform.position = pos;
		scorchMark.transform.Translate(Vector3.up);
		scorchMark.transform.rotation = rotation;
		scorchMark.transform.up = contact.normal;
		Vector3 euler = scorchMark.transform.eulerAngles;
		// Randomizes the y Euler angle within 0 to 90 degrees so marks vary.
		euler.y = Random.Range(0f, 90f);
		scorchMark.transform.eulerAngles = euler;
		scorchMark.transform.parent = other.transform;
		Destroy(gameObject);
	}
	
	public void Main()
	{
	}
		
}
