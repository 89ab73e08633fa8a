/*
 * On level win, sets the player's levelWin animation trigger and disables the player component;
 * the subscription to LevelManager.Inst lasts only while enabled.
 */
using UnityEngine;

public class PlayerWinAnimation : MonoBehaviour 
{
	private LevelManager _levelManager;

	void OnEnable()
	{
		_levelManager = LevelManager.Inst;
		_levelManager.onLevelWin += onLevelWin;
	}

	void OnDisable()
	{
		_levelManager.onLevelWin -= onLevelWin;
	}

	void onLevelWin()
	{
		GameObject playerObj = _levelManager.PlayerInst.gameObject;
		Animator playerAnimator = playerObj.GetComponent<Animator>();
		playerAnimator.SetTrigger("levelWin");
		_levelManager.PlayerInst.enabled = false;
	}
}
