/*
 * Locks the battery in its item holder while the ferry car moves. Every stop made through
 * StopMovingFerryCar unlocks the holder again and turns off that battery's power source.
 */
using UnityEngine;

public class BatteryPoweredFerryCarController : FerryCarController {

    public ItemHolder BatteryItemHolder;

    private void DischargeBattery()
    {
        // An empty holder, or an item without a BatteryPowerSource, leaves nothing to turn off.
        BatteryPowerSource BatteryPower = BatteryItemHolder.Item != null ? BatteryItemHolder.Item.GetComponent<BatteryPowerSource>() : null;
        if(BatteryPower)
        {
            BatteryPower.TurnOffPower();
        }
    }

    protected override void StartMovingFerryCar()
    {
        base.StartMovingFerryCar();
        if(BatteryItemHolder != null)
        {
            BatteryItemHolder.allowItemPickup = false;
        }
    }

    protected override void StopMovingFerryCar()
    {
        base.StopMovingFerryCar();
        if (BatteryItemHolder != null)
        {
            BatteryItemHolder.allowItemPickup = true;
            DischargeBattery();
        }
    }
}
