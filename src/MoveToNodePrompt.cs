/*
 * Completes when the player is stopped at the configured node.
 */
using UnityEngine;

public class MoveToNodePrompt : Prompt 
{
	public NavNode node;

	public override bool IsCompleted ()
	{
		return node != null && LevelManager.Inst.PlayerInst.CurrentNodeStoppedAt() == node;
	}

}
