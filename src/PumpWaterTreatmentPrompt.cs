/*
 * Completes once the water treatment machine has been pumped at least PumpCount times.
 */
using UnityEngine;

public class PumpWaterTreatmentPrompt : Prompt 
{
	public WaterTreatment WaterTreatmentMachine;
	public int PumpCount = 1;

	public override bool IsCompleted ()
    {
        return WaterTreatmentMachine != null && WaterTreatmentMachine.numPumps >= PumpCount;
	}

}
