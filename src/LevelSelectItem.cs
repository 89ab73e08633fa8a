/*
 * Level menu entry; SetLevelState shows either its clean or its dirty model, skipping unassigned
 * ones.
 */
using UnityEngine;

public class LevelSelectItem : MonoBehaviour {
	public string LevelFileName;
	public GameObject CleanLevel;
	public GameObject DirtyLevel;
	public void SetLevelState(bool Clean)
	{

		if(CleanLevel)
		{
			CleanLevel.SetActive(Clean);
		}
		if(DirtyLevel)
		{
			DirtyLevel.SetActive(!Clean);
		}
	}
}
