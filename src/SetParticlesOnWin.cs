using UnityEngine;

public class SetParticlesOnWin : CleanUpTrigger {
	public Mode particleBehavior = Mode.enable;
	
	public enum Mode
	{
		enable = 1,
		disable = 0
	}

	// set to true or false because we can't trust other Trigger scripts to run before this method is executed
	public override void TriggerCleanUp ()
	{
		ParticleSystem[] particles = gameObject.GetComponentsInChildren<ParticleSystem>();
		
		int length = particles.Length;
		
		for(int i = 0; i < length; i++)
		{
			ParticleSystem particle_sys = particles[i];
			particle_sys.enableEmission = getBool(particleBehavior);
		}
	}
	
	bool getBool (Mode mode)
	{
		if ( mode == Mode.disable ) return false;		
		return true;
	}
}
