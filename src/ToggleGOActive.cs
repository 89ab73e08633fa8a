/*
 * Activates targetGO on On and deactivates it on Off, before running the base toggle logic.
 */
using UnityEngine;

public class ToggleGOActive : Toggleable
{
	public GameObject targetGO;
	
	public override void On ()
	{
		targetGO.SetActive(true);
		
		base.On ();
	}
	
	public override void Off ()
	{
		targetGO.SetActive(false);
		
		base.Off ();
	}
}
