/*
 * Completes as soon as the watched holder holds any item.
 */
using UnityEngine;

public class PlaceItemPrompt : Prompt 
{
	public ItemHolder itemHolder;

	public override bool IsCompleted ()
	{
		return itemHolder != null && itemHolder.HasItem();
	}
}
