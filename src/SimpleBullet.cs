/*
 * Moves the object along its forward axis each frame and destroys it after a time or distance
 * limit.
 */
using UnityEngine;

[System.Serializable]
public partial class SimpleBullet : MonoBehaviour
{
	public SimpleBullet()
	{
		speed = 10;
		lifeTime = 0.5f;
		dist = 10000;
	}
	
	public void OnEnable()
	{
		tr = transform;
		spawnTime = Time.time;
	}
	
	public void Update()
	{
		tr.position = tr.position + tr.forward * speed * Time.deltaTime;
		// Remaining distance shrinks by the step just moved.
		dist = dist - speed * Time.deltaTime;
		if(Time.time > spawnTime + lifeTime || dist < 0)
		{
			Destroy(gameObject);
		
		}
	
	}
	
	public void Main()
	{
	}
		
}
