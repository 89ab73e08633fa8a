/*
 * Sends the game to the main menu through SceneManager when TriggerGotoMainMenu runs.
 */
using UnityEngine;

public class GotoMainMenu : MonoBehaviour
{
	void TriggerGotoMainMenu()
	{
		SceneManager.Inst.MainMenu();
	}
}
