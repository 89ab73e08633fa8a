/*
 * Spawns tap feedback for valid or invalid moves. The chosen prefab is instantiated and its
 * particle materials are tinted. It is then parented to the level's world and placed
 * ClickEffectOffsetFromWorld toward the camera from the tapped point, and the matching sound is
 * posted on it. A coroutine destroys the instance once its longest particle start lifetime has
 * passed. A missing prefab skips both the effect and the sound.
 */
using UnityEngine;
using System.Collections;

public class UserTapPing : MonoBehaviour 
{
	public GameObject ValidTapParticle;
	public GameObject InvalidTapParticle;

    public AkEvent ValidTapSound;
    public AkEvent InvalidTapSound;

    public float RaycastMaxDistance = 20f;
	public Color ParticleColorTint = Color.white;

	public float ClickEffectOffsetFromWorld = 1.5f;

	public void SpawnValidMoveTapPing(Vector3 WorldPosition)
	{
		SpawnParticle(WorldPosition, ValidTapParticle, ValidTapSound);
	}

	public void SpawnInvalidMoveTapPing(Vector3 WorldPosition)
	{
		SpawnParticle(WorldPosition, InvalidTapParticle, InvalidTapSound);
	}

    private void SpawnParticle(Vector3 WorldPosition, GameObject ParticlePrefab, AkEvent Sound)
	{
		if(ParticlePrefab == null)
		{
			return;
		}

		//Spawn the particle effect
		GameObject ParticleSpawned = Instantiate(ParticlePrefab) as GameObject;
		SetParticleTint(ParticleSpawned, ParticleColorTint);

		//Offset the particle effect from the world
		Vector3 OffsetVector = Vector3.Normalize(Camera.main.transform.position - WorldPosition);

		// Parenting to the world makes the effect follow the world if the world is moved or
		// rotated.
		ParticleSpawned.transform.parent = LevelManager.Inst.world.transform;
		ParticleSpawned.transform.position = WorldPosition + (OffsetVector * ClickEffectOffsetFromWorld);
		
		StartCoroutine(DestroyParticleOnDeath(ParticleSpawned));
        if (Sound) Sound.HandleEvent(ParticleSpawned);
	}

	private void SetParticleTint(GameObject Go, Color ParticleColor)
	{
		// Particles can potentially have multiple children with a particle system
		ParticleSystem[] ParticleSystems = Go.GetComponentsInChildren<ParticleSystem>();
		
		for (int i = 0; i < ParticleSystems.Length; ++i)
		{
			// The tint is written to _TintColor, so it shows only with shaders that expose that
			// property.
			ParticleSystems[i].renderer.material.SetColor("_TintColor", ParticleColor);
		}
	}

	IEnumerator DestroyParticleOnDeath(GameObject Particle)
	{
		// Waits for the longest-lived of its particle systems.
		float lifetime = 0f;
		foreach(ParticleSystem particle_sys in Particle.GetComponentsInChildren<ParticleSystem>())
			lifetime = Mathf.Max(lifetime, particle_sys.startLifetime);
		// If the prefab has no particle systems, the wait is zero.
		yield return new WaitForSeconds(lifetime);
	
        Destroy(Particle);
	}
}
