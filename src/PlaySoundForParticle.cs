/*
 * Keeps a looping sound in step with a child particle system: it plays while the system emits or
 * still has live particles, and stops otherwise and on disable, destroy or scene unload.
 */
using UnityEngine;

public class PlaySoundForParticle : MonoBehaviour {
	public AkEvent PlayEvent;
	public AkEvent StopEvent;
	public string  SoundEvent;
	public string  StopSoundEvent;
	
	/// <summary>
	/// Guards StartSound and StopSound so each event fires only on a real change of state, however
	/// often they are called.
	/// </summary>
	private bool PlayingSound = false;
	private ParticleSystem ChildParticle;
	
	public void OnEnable() {
		ChildParticle = gameObject.GetComponentInChildren<ParticleSystem>();
		
		SceneManager.Inst.onSceneUnLoadStarted += this.UnLoadLevelTransition;
	}
	
	public void OnDisable()
	{
		SceneManager.Inst.onSceneUnLoadStarted -= this.UnLoadLevelTransition;
		StopSound();
	}

	void Update ()
	{
		if(!PlayingSound)
		{
			if(ChildParticle.enableEmission || ChildParticle.particleCount > 0 )
			{
				StartSound();
			}
		} 
		else if( ( !ChildParticle.enableEmission && ChildParticle.particleCount <= 0 ) || enabled == false )
		{
			StopSound();
		}
	}
	
	void OnDestroy()
	{
		StopSound();
	}
	
	private void UnLoadLevelTransition() {
		StopSound();
	}
	
	public void StartSound() {
		if(!PlayingSound)
		{
			PlayingSound = true;
			PlayEvent.HandleEvent(gameObject);
		}
	}
	
	public void StopSound() {
		if(PlayingSound)
		{
			PlayingSound = false;
			StopEvent.HandleEvent(gameObject);
		}
	}
}
