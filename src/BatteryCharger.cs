/*
 * Adds a battery placed on the charger as an output of this power source, and removes it again
 * when the battery is taken off.
 */
using UnityEngine;

public class BatteryCharger : PowerSource 
{
    public void OnBatterySourcePlacedOnCharger(BatteryPowerSource InBatteryPower)
    {
        AddOutput(InBatteryPower);
    }

    public void OnBatterySourceRemovedFromCharger(BatteryPowerSource InBatteryPower)
    {
        RemoveOutput(InBatteryPower);
    }
}
