/*
 * Shows one pip from an array at a time. SetPip hides the current pip and shows the requested one,
 * and ResetPips hides the rest and shows the first.
 */
using UnityEngine;

public class TogglePips : MonoBehaviour {
	
	public GameObject[] allPips;
	
	int _activeIndex = 0;
	
	public void SetPip(int index)
	{
		allPips[_activeIndex].SetActive(false);
		
		// Out-of-range indexes are clamped: with 4 pips, 7 selects index 3 and -2 selects 0.
		_activeIndex = Mathf.Clamp(index, 0, allPips.Length - 1);
		
		allPips[_activeIndex].SetActive(true);
	}
	
	public void ResetPips()
	{
		for(int i = 1; i < allPips.Length; i++)
		{
			allPips[i].SetActive(false);	
		}	
		// Back to the first pip, shown.
		SetPip(0);
	}
}
