/*
 * On each enable, waits one frame, reactivates the whole hierarchy and collects its legacy
 * particle emitters, then checks them every frame, hiding each emitter with no live particles and
 * disabling this object once a pass finds none.
 */
using UnityEngine;
using System.Collections;

public class DeactivateOnParticleEnd : MonoBehaviour {

	private ParticleEmitter[] particles;

	void OnEnable()
	{
		StartCoroutine (Activate ());
	}
	IEnumerator Activate()
	{
		yield return null;
		gameObject.SetActiveRecursively (true);
		
		particles = GetComponentsInChildren<ParticleEmitter> ();

		StartCoroutine (CheckEnding ());
	}
	IEnumerator CheckEnding()
	{
		yield return null;
		int activeParticles = 0;

		do 
		{
			activeParticles = 0;

			for (int i = 0; i < particles.Length; i++)
			{
				if (particles[i].particleCount == 0) 
				{
					particles[i].gameObject.SetActive(false);
				}
				else 
				{
					activeParticles++;
				}
			}

			yield return null;
		} 
		while (activeParticles > 0);

		gameObject.SetActive(false);
	}
}
