/*
 * A water body whose filled state follows how many power inputs feed it, until DrainWater empties
 * it for good.
 */
using UnityEngine;

public class WaterPowerSource : PowerSource
{
	public Animator animator;
	public string animationTrigger;
	public bool isWaterEmptyOnStart;
	public int minPowerInputs = 1;
	bool _isWaterEmpty;
	bool _hasBeenDrained;

	public override void Start ()
	{
		_isWaterEmpty = isWaterEmptyOnStart;
		// Set before base.Start, which may power this node and call AddInput, so a filled state
		// from that call is not overwritten with the start value.
		base.Start ();
	}

	public bool IsWaterEmpty
	{
		get
		{
			return _isWaterEmpty;
		}
	}

	public override void AddInput (PowerSource powerSource)
	{
		base.AddInput (powerSource);

		animator.SetTrigger(animationTrigger);
		if(_powerInputs.Count >= minPowerInputs && !_hasBeenDrained)
		{
			_isWaterEmpty = false;
		}
	}

	public override void RemoveInput (PowerSource powerSource)
	{
		base.RemoveInput (powerSource);

		// The water runs out once fewer than minPowerInputs feed it.
		if(_powerInputs.Count < minPowerInputs)
		{
			_isWaterEmpty = true;
		}
	}

	public void DrainWater()
	{
		_isWaterEmpty = true;
		_hasBeenDrained = true;
	}
}
