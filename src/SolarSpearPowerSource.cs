using UnityEngine;

[RequireComponent(typeof(SolarSpear))]
public class SolarSpearPowerSource : ItemPowerSource
{	// a power souce behaviour that checks for it's position being inside the sun's rays
	/// <summary>
	/// Set by trigger events from any child of a "SunRays" object.
	/// </summary>
	bool _isInSun;

	public void OnTriggerEnter(Collider other)
	{
		if(other.transform.parent && other.transform.parent.tag == "SunRays")
		{
			_isInSun = true;

			// With no outputs it only remembers being in sun; ShouldPowerOnPlacement powers it
			// once it is placed.
			if(HasAnyPowerOutputs())
			{
				TurnOnPower(this);
			}
		}
	}

	public void OnTriggerExit(Collider other)
	{
		if(other.transform.parent && other.transform.parent.tag == "SunRays")
		{
			_isInSun = false;
			TurnOffPower();
		}
	}

	protected override bool ShouldPowerOnPlacement()
	{
		return _isInSun && HasAnyPowerOutputs();
	}
}
