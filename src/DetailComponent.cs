/*
 * At Start, destroys this object at once if the scene's detail mode is below the chosen level.
 */
using UnityEngine;

public class DetailComponent : MonoBehaviour
{

	public SceneManager.GameDetailMode DeleteIfDetailIsLessThan = SceneManager.GameDetailMode.HIGH;

	void Start()
	{
		if (SceneManager.Inst.DetailMode < DeleteIfDetailIsLessThan)
		{
			DestroyImmediate(gameObject);
		}
	}

}
