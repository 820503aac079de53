/*
 * Flies in a straight line at speed units per second toward where the target plus offset stood
 * when FireProjectile ran.
 */
using UnityEngine;

public class NormalProjectile : BaseProjectile 
{
	private Vector3 m_direction;
	private bool m_fired = false;
	public Vector3 offset;
	
	void Update()
	{
		if(m_fired == true)
			transform.position += m_direction * (speed * Time.deltaTime);
	}
	
	public override void FireProjectile (GameObject launcher, GameObject target, int damage)
	{
		if(launcher && target)
		{
			m_direction = (target.transform.position + offset - launcher.transform.position).normalized;
			m_fired = true;
		}
	}
}
