/*
 * Button handler that sends the player back to the main menu scene.
 */
using UnityEngine;

public class MainMenuButton : MonoBehaviour {


	public void GoToMainMenu()
	{
		SceneManager.Inst.MainMenu ();
	}
}
