/*
 * Carried wind turbine: entering wind spins the fan and starts its powered effects, and leaving
 * wind stops both.
 */
using UnityEngine;

public class WindTurbine : ItemToCarry {
	
	public FanSpin fan;
    private bool AudioSpinning;
    public EventEffects StopWindmillEffects = new EventEffects();
	public override ItemType GetItemType(){
		return ItemType.WindTurbine;
	}
	
	public override void ItemName(){
		transform.name = "WindTurbine";
	}
	
	public void OnEnterWind(){
		fan.isSpinning = true;
        startSoundLoop();
	}
	public void OnExitWind(){
		fan.isSpinning = false;
        stopSoundLoop();
	}

    /// <summary>
    /// Stopping all looping sounds stops the wind loop as well.
    /// </summary>
    protected override void StopAllLoopingSounds()
    {
        stopSoundLoop();
    }

    private void startSoundLoop()
    {
        // AudioSpinning makes repeated enters fire the start effects only once per change.
        if (!AudioSpinning)
        {
            AudioSpinning = true;
            ItemPoweredEffects.TriggerEventEffects(gameObject, null);
        }
    }

    private void stopSoundLoop()
    {
        if (AudioSpinning)
        {
            AudioSpinning = false;
            StopWindmillEffects.TriggerEventEffects(gameObject, null);
        }
    }

    /// <summary>
    /// Left empty, so the powered effects play only on wind entry.
    /// </summary>
    protected override void PlayItemPoweredEffects()
    {
        //do nothing, we don't want to use this
    }
}
