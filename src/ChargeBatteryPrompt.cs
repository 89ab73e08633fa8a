/*
 * Completes when the charger is powered and the ItemHolder on the charger's own object holds an
 * item.
 */
using UnityEngine;

public class ChargeBatteryPrompt : Prompt 
{
	public BatteryCharger batteryCharger;

	public override bool IsCompleted ()
	{
		ItemHolder itemHolder = batteryCharger.GetComponent<ItemHolder>();

		return batteryCharger.IsPowered && itemHolder != null && itemHolder.HasItem();
	}

}
