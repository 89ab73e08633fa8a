using UnityEngine;

public class PlaceItemPrompt : Prompt 
{
	public ItemHolder itemHolder;

	public override bool IsCompleted ()
	{
		bool ExpectedValue = true;
		// Null holder counts as not done.
		return itemHolder != null && itemHolder.HasItem() == ExpectedValue;
	}
}
