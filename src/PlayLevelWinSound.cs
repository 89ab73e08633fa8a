/*
 * Posts the WinSound event on this object whenever the level manager reports a win, while enabled.
 */
using UnityEngine;

public class PlayLevelWinSound : MonoBehaviour
{
	public string WinSound;
	
	private void OnEnable()
	{
		LevelManager.Inst.onLevelWin += this.onLevelWin;
	}

	private void OnDisable()
	{
		LevelManager.Inst.onLevelWin -= this.onLevelWin;
	}
	
	private void onLevelWin()
	{
		AkSoundEngine.PostEvent ( WinSound, this.gameObject );
	}
}
