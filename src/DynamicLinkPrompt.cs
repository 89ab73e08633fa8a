/*
 * Completes when the first link's connectable contains the second link's connectable.
 */
using UnityEngine;

public class DynamicLinkPrompt : Prompt 
{
	public DynamicLink LinkObject1, LinkObject2;

	public override bool IsCompleted ()
	{
        IConnectable Connectable1 = LinkObject1.Connectable;
        IConnectable Connectable2 = LinkObject2.Connectable;

		// A missing connectable on either side counts as complete rather than blocking the
		// sequence.
		if (Connectable1 == null || Connectable2 == null)
		{
			return true;
		}

		return Connectable1.Contains(Connectable2);
	}

}
