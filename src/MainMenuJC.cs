/*
 * Menu button handlers that load a scene by build index or by name, or quit the application.
 */
using UnityEngine;

public class MainMenuJC : MonoBehaviour
{
	public void PlayButton(int index)
	{
		Application.LoadLevel (index);
	}
	
	public void PlayButton(string levelName)
	{
		Application.LoadLevel (levelName);
	}
	
	public void ExitButton()
	{
		Application.Quit ();
	}
}
