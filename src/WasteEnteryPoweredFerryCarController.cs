/*
 * A ferry car that also resets the waste machine's count whenever it reaches either end of its
 * path, after the usual stop.
 */
using UnityEngine;

public class WasteEnteryPoweredFerryCarController : FerryCarController {

    public WasteToEnergyPower WasteMachine;

    public override void OnReachedEndOfSpline()
    {
        base.OnReachedEndOfSpline();
        WasteMachine.ResetWasteCount();
    }

    public override void OnReachedBeginningOfSpline()
    {
        base.OnReachedBeginningOfSpline();
        WasteMachine.ResetWasteCount();
    }
}
