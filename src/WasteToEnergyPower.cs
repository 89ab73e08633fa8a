/*
 * Counts added waste and powers on once the count reaches numWasteItemsRequiredToPower; resetting
 * zeroes the count and powers off.
 */
using UnityEngine;

public class WasteToEnergyPower : ItemPowerSource
{
	int _numWasteItemAdded;
 	public int numWasteItemsRequiredToPower = 3;
	
	// ---------- waste methods -----------
	public int GetWasteCount()
	{
		return _numWasteItemAdded;
	}
	
	public void AddWaste()
	{
		_numWasteItemAdded++;
		
		// With the default 3, the third call powers on; later calls only repeat TurnOnPower.
		if(_numWasteItemAdded >= numWasteItemsRequiredToPower)
		{
			TurnOnPower(this);
		}
		
		GetComponent<WasteToEnergy>().SetPip(_numWasteItemAdded);
	}
	
	public void ResetWasteCount()
	{
		_numWasteItemAdded = 0;
		TurnOffPower();
		GetComponent<WasteToEnergy>().ResetPips();
	}

	protected override bool ShouldPowerOnPlacement()
	{
		return _numWasteItemAdded >= numWasteItemsRequiredToPower && HasAnyPowerOutputs();
	}
}
