using UnityEngine;
using System.Collections;

//This script just loads a menu after x ammount of seconds
public class LogosEnd: MonoBehaviour {
	public float  delay;

	void OnEnable () 
	{
		StartCoroutine(LoadMainMenuDelayed());
	}


IEnumerator LoadMainMenuDelayed()
	{
		yield return new WaitForSeconds (delay);
        // The "menu_test" scene must be in the build settings for this to load.
        Application.LoadLevelAsync("menu_test");
	}
}
