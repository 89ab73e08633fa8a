/*
 * When a movie finishes, loads the scene named by LevelFileName, or logs and stops if it is empty.
 */
using UnityEngine;

public class GotoLevel : OnMovieFinished
{
	public string LevelFileName;
	
	public override void MovieFinishedCallback()
	{
		if (LevelFileName == string.Empty)
		{
			Debug.Log("GotoLevel script, could not load level, no Level File Name specified.");
			return;
		}
		SceneManager.Inst.LoadScene(LevelFileName, false);
	}
}
