/*
 * A PowerSource with a grate animated by a child Animator. Open plays the grate effects and turns
 * their particle emitter on. Close stops the sound and the emitter. Gaining power closes the
 * grate.
 */
using UnityEngine;

public class CarbonGrate : PowerSource {

    private Animator _animator;
    public EventEffects grateOpenEffects;

	public override void Start()
	{
		base.Start();
        // Found after base.Start; Open or Close called before Start would use a null animator.
        _animator = GetComponentInChildren<Animator>();
	}

    public void Open()
    {
        _animator.SetTrigger("Open");
        grateOpenEffects.TriggerEventEffects(this.gameObject, null);
        grateOpenEffects.SetParticleSystemEmitter(true);
    }

    public void Close()
    {
        _animator.SetTrigger("Close");
        grateOpenEffects.StopSound();
        grateOpenEffects.SetParticleSystemEmitter(false);
    }

    public override void OnPoweredOn()
    {
        base.OnPoweredOn();
        Close();
    }

}
