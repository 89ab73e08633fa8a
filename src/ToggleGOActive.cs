using UnityEngine;

/// <summary>
/// Shows or hides targetGO to match the toggle state.
/// </summary>
public class ToggleGOActive : Toggleable
{
	public GameObject targetGO;
	
	public override void SetOn ( bool isOnFlag )
	{
		targetGO.SetActive(isOnFlag);
		
		base.SetOn (isOnFlag);
	}
}
