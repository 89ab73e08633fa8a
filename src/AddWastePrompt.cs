/*
 * Completes once the waste-to-energy machine in WasteMachineItemHolder reports at least WasteCount
 * waste; an empty holder or an item without WasteToEnergyPower leaves it incomplete.
 */
using UnityEngine;

public class AddWastePrompt : Prompt
{
    public WasteToEnergyHolder WasteMachineItemHolder;
    public int WasteCount = 1;

    public override bool IsCompleted()
    {
        WasteToEnergyPower WasteComponent = null;
        if (WasteMachineItemHolder != null && WasteMachineItemHolder.HasItem())
        {
            WasteComponent = WasteMachineItemHolder.Item.GetComponent<WasteToEnergyPower>();
        }

        return (WasteComponent != null && WasteComponent.GetWasteCount() >= WasteCount);
    }
}
