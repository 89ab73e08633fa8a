/*
 * Stays incomplete until HandleEvent is called, after which this class never clears the flag.
 */
using UnityEngine;

public class EventPrompt : Prompt
{

	bool Completed;

	public override bool IsCompleted ()
	{
		return Completed;
	}

	public void HandleEvent ()
	{
		Completed = true;
	}

}
