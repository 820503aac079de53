//this is to geenrate the next level from this particular button
using UnityEngine;

public class ButtonNextLevel : MonoBehaviour {



	/// <summary>
	/// Two overloads let a UI button pass either a build index or a scene name.
	/// </summary>
	public void NextLevelButton(int index) {
		Application.LoadLevel(index);//we click on the screen and it generates the next level

	}
	public void NextLevelButton(string levelName)//this is teh button to appply it to the next level or restart or generate the same oe
	{
		Application.LoadLevel (levelName);
	}
}
//this would manage, when generating the next level, how button activates it 
