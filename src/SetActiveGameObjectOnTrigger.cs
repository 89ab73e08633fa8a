/*
 * On clean-up, activates or deactivates target according to mode and, when a cleanUpRegion is set,
 * hands it the target afterward.
 */
using UnityEngine;

public class SetActiveGameObjectOnTrigger : CleanUpTrigger
{
	public GameObject target;
	public Mode mode = Mode.enable;

	public enum Mode
	{ 
		enable = 1,
		disable = 0
	}
	
	bool getBool (Mode mode)
	{
		// Only disable maps to false.
		if ( mode == Mode.disable ) return false;		
		return true;
	}	
	
	public override void TriggerCleanUp ()
	{
		if( target )
		{
			target.SetActive( getBool(mode) );
            if( cleanUpRegion != null )
                cleanUpRegion.SetGoToMaterialInstance(target);
		}
	}
}
