/*
 * Groups the effects fired for one event: an optional animator trigger, an optional sound and a
 * list of particle objects. TriggerEventEffects fires them all and turns the particle objects on.
 * The other methods turn the particles off or stop their emission, or stop the sound. Null
 * particle entries are skipped every time.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EventEffects {

	public AkEvent EventSound;
	public List<GameObject> EventParticles = new List<GameObject>();
	public string AnimationTrigger = string.Empty;

	public void TriggerEventEffects(GameObject InGameObject, Animator EventAnimator = null)
	{
		// The animator trigger fires only when an animator is passed and the trigger name is not
		// empty.
		if (EventAnimator != null && AnimationTrigger != string.Empty)
		{
			EventAnimator.SetTrigger(AnimationTrigger);
		}

		if (EventSound != null)
		{
			// The sound is played on the given object, not on the object that holds this data.
			EventSound.HandleEvent(InGameObject);
		}

		SetParticlesActive(true);
	}

	public void DisableEventParticles()
	{
		SetParticlesActive(false);
	}

	/// <summary>
	/// Turns emission on or off in every particle system under each entry, including nested ones,
	/// while the objects stay active.
	/// </summary>
	public void SetParticleSystemEmitter(bool active)
	{
		foreach (GameObject EventParticle in EventParticles)
		{
			if (EventParticle != null)
			{
				ParticleSystem[] ParticleSystems = EventParticle.GetComponentsInChildren<ParticleSystem>();
				foreach (ParticleSystem ParticleSystem in ParticleSystems)
				{
					ParticleSystem.enableEmission = active;
				}
			}
		}
	}


	public void StopSound()
	{
		if (EventSound != null)
		{
			// Stops the sound with a linear fade of 100.
			EventSound.Stop(100, AkCurveInterpolation.AkCurveInterpolation_Linear);
		}
	}

	private void SetParticlesActive(bool bActive)
	{
		foreach (GameObject EventParticle in EventParticles)
		{
			if (EventParticle != null)
			{
				EventParticle.SetActive(bActive);
			}
		}
	}
};
