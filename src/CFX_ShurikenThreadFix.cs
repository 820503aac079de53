/*
 * Turns off emission on every child particle system when enabled, then waits one frame in a
 * coroutine before re-enabling emission and replaying each system with its children.
 */
using UnityEngine;
using System.Collections;

public class CFX_ShurikenThreadFix : MonoBehaviour {

	ParticleSystem[] systems ;
	void OnEnable () {
		systems = GetComponentsInChildren<ParticleSystem>();
			foreach(ParticleSystem ps in systems){
				#pragma warning disable 0618
				#pragma warning disable 0114
				ps.enableEmission = false;
			}
		StartCoroutine("WaitFrame");
	}
	
	IEnumerator WaitFrame(){
		yield return null;
		foreach(ParticleSystem ps in systems){
			#pragma warning disable 0618
			#pragma warning disable 0114
			ps.enableEmission = true;
			ps.Play(true);
		}
	}
}
