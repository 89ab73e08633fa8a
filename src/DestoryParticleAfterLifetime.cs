/*
 * When enabled, finds the first ParticleSystem under this object and destroys the whole object
 * once that system's start lifetime has passed.
 */
using UnityEngine;
using System.Collections;
using Object = UnityEngine.Object;

public class DestoryParticleAfterLifetime : MonoBehaviour 
{

	private ParticleSystem _particleSystem;

	void OnEnable()
	{
		_particleSystem = gameObject.GetComponentInChildren<ParticleSystem>();
		// The delay uses only the particle start lifetime, not how long the system keeps emitting.
		float lifetime = _particleSystem.startLifetime;
		StartCoroutine(destoryDelay(lifetime));
	}

	IEnumerator destoryDelay(float duration)
	{
		yield return new WaitForSeconds(duration);
		Destroy(gameObject);
	}

}
