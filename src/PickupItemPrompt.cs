/*
 * Completes when the watched holder is empty, meaning its item has been taken.
 */
using UnityEngine;

public class PickupItemPrompt : Prompt 
{
	public ItemHolder itemHolder;

	public override bool IsCompleted ()
	{
		return itemHolder != null && !itemHolder.HasItem();
	}

}
