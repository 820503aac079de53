/*
 * Plays trapSound once at full volume each time this component is enabled.
 */
using UnityEngine;

public class trapAudioPlay : MonoBehaviour {

	public AudioClip trapSound;
	public AudioSource audio;

	public trapAudioPlay() {
	}

	public void OnEnable () {
		
		audio.PlayOneShot(trapSound, 1.0F);
	}
}
