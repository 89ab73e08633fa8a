using UnityEngine;

[RequireComponent(typeof(WaterTreatment))]
public class WaterTreatmentPowerSource : ItemPowerSource
{
	private WaterTreatment _waterTreatment;

	public int numPumpsRequired = 3;

	public override void Start ()
	{
		_waterTreatment = GetComponent<WaterTreatment>();
		// Must run before base.Start, which may power on and reach _waterTreatment.
		_waterTreatment.SetTotalPumpsRequired(numPumpsRequired);
		base.Start();
	}
	
	// ----------- tap methods -------------
	void OnTap(TapInfo tapInfo)
	{
		_waterTreatment.Pump();
		
		// Pumps beyond the requirement call TurnOnPower again, which does nothing while powered and
		// powers the pump again after it was out of water.
		if(CheckCharge() && HasAnyPowerOutputs())
		{
			TurnOnPower(this);
		}
	}
	
	private bool CheckCharge()
	{
		bool isCharged = false;
		if(_waterTreatment != null && _waterTreatment.numPumps >= numPumpsRequired)
		{
			isCharged = true;
		}
		
		return isCharged;
	}
	
	protected override bool ShouldPowerOnPlacement()
	{
		return CheckCharge();
	}

	public override void OnItemPickedUp ()
	{
		base.OnItemPickedUp ();
		// base.OnItemPickedUp only cuts outputs; this source is its own input, so it must also be
		// turned off here.
		TurnOffPower();
		_waterTreatment.ResetPumps();
	}

	public override void OnPoweredOn ()
	{
		base.OnPoweredOn ();
		_waterTreatment.NotifyPower(true);
	}

	public override void OnPoweredOff ()
	{
		base.OnPoweredOff ();
		_waterTreatment.NotifyPower(false);
	}
}
