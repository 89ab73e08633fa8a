/*
 * A PowerSource whose drain animates through a child Animator. It opens with the grate effects
 * when power comes on, and closes when power goes off, stopping the sound and disabling the
 * particles.
 */
using UnityEngine;

public class WaterDrain : PowerSource
{
    private Animator _animator;
    public EventEffects grateOpenEffects;

    public override void Start()
    {
        base.Start();
        // Found after base.Start; power events before Start would use a null animator.
        _animator = GetComponentInChildren<Animator>();
    }

    public void Open()
    {
        _animator.SetTrigger("Open");
        grateOpenEffects.TriggerEventEffects(this.gameObject, null);
    }

    public void Close()
    {
        _animator.SetTrigger("Close");
        grateOpenEffects.StopSound();
        grateOpenEffects.DisableEventParticles();
    }

    public override void OnPoweredOn()
    {
        base.OnPoweredOn();
        Open();
    }

    public override void OnPoweredOff()
    {
        base.OnPoweredOff();
        Close();
    }

}
