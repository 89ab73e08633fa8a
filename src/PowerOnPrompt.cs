/*
 * Completes when the referenced power source reports it is powered.
 */
using UnityEngine;

public class PowerOnPrompt : Prompt 
{
    public PowerSource ObjectToPower;

	public override bool IsCompleted ()
	{
		return ObjectToPower.IsPowered;
	}
}
