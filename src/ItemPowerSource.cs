/*
 * Base for carriable power sources. It caches the ItemToCarry in Start and passes power changes on
 * to it. On placement it powers on only when the subclass's ShouldPowerOnPlacement agrees, and
 * pickup always turns power off.
 */
using UnityEngine;
public abstract class ItemPowerSource : PowerSource
{
    protected abstract bool ShouldPowerOnPlacement();
    protected ItemToCarry PowerItem;

    public override void Start()
    {
        PowerItem = GetComponent<ItemToCarry>();
        base.Start();
    }

    public override void OnPoweredOn()
    {
        base.OnPoweredOn();

        PowerItem.OnNodePowerOn();
    }

    public override void OnPoweredOff()
    {
        base.OnPoweredOff();

        PowerItem.OnNodePowerOff();
    }

    public override void OnItemPlaced()
    {
        base.OnItemPlaced();
        if (ShouldPowerOnPlacement())
            TurnOnPower(this);
    }

    public override void OnItemPickedUp()
    {
        base.OnItemPickedUp();
        TurnOffPower();
    }
}
