/*
 * Collects every CleanUpTrigger under this object when it is enabled and calls TriggerCleanUp on
 * each one when the level is won. It subscribes to the win event on enable and unsubscribes on
 * disable.
 */
using UnityEngine;

public class CallCleanUpTriggerInChildren : MonoBehaviour
{
    private CleanUpTrigger[] allEventTriggers;

    private void OnEnable()
	{
		allEventTriggers = GetComponentsInChildren<CleanUpTrigger>();
		if (LevelManager.Inst != null)
			LevelManager.Inst.onLevelWin += OnLevelWin;

	}

	private void OnDisable()
	{
		if (LevelManager.Inst != null)
			LevelManager.Inst.onLevelWin -= OnLevelWin;
	}

	private void OnLevelWin()
	{
		for (int i = 0; i < allEventTriggers.Length; i++)
		{
			// Triggers destroyed since OnEnable compare as false here and are skipped.
			if (allEventTriggers[i])
			{
				allEventTriggers[i].TriggerCleanUp();
			}
		}
	}
}
