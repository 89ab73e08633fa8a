using UnityEngine;
using Object = UnityEngine.Object;

public class CleanUpTrigger : MonoBehaviour
{
    protected CleanUpRegion cleanUpRegion;

	// We made these virtual so other classes can override them
    public virtual void SetCleanUpRegion(CleanUpRegion region)
	{
		// A trigger is meant to belong to one region. A second assignment only logs, and the
		// latest region is kept.
		if (cleanUpRegion != null)
		{
			Debug.Log("Duplicate CleanUpTrigger found please fix! -- this trigger is already part of " + cleanUpRegion.name, region);
		}
        cleanUpRegion = region;
	}

    /// <summary>
    /// The base does nothing. Subclasses supply the effect.
    /// </summary>
    public virtual void TriggerCleanUp()
	{
	}
};
