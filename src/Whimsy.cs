/*
 * Reacts to taps, power source on/off, animation events and triggers from other Whimsy components
 * by picking one matching entry from WhimsyParams and running its effects. Start subscribes to the
 * monitored power source and hides every particle object, and OnDestroy unsubscribes the same
 * handlers. TriggerWhimsy refuses while the shared cooldown is positive, then walks the list in
 * order and runs the first entry whose event type and optional name match and whose chance roll
 * succeeds. HandleWhimsyEvent restarts the cooldown and fires the entry's sound, particles, spawn,
 * animator trigger, linked Whimsy components and tutorial prompt, while Update counts the cooldown
 * down.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Whimsy : MonoBehaviour {

	public PowerSource PowerSourceToMonitor;
    public List<WhimsyParameters> WhimsyParams = new List<WhimsyParameters>();
	/// <summary>
	/// One cooldown shared by all entries; zero or below means a new trigger is allowed.
	/// </summary>
	private float Cooldown = 0.0f;

	// Use this for initialization
	void Start () {

        if(PowerSourceToMonitor)
        {
            PowerSourceToMonitor.OnPowerSourceOn += OnPowerSourceOn;
            PowerSourceToMonitor.OnPowerSourceOff += OnPowerSourceOff;
        }
        for (int i = 0; i < WhimsyParams.Count; i++)
        {
            if (WhimsyParams[i].ParticleToPlay != null)
            {
                WhimsyParams[i].ParticleToPlay.gameObject.SetActive(false);
            }
        }
	}

    void OnDestroy()
    {
        if (PowerSourceToMonitor)
        {
            PowerSourceToMonitor.OnPowerSourceOn -= OnPowerSourceOn;
            PowerSourceToMonitor.OnPowerSourceOff -= OnPowerSourceOff;
        }
    }

    bool CanWhimsy()
    {
        return Cooldown <= 0.0f;
    }

    void Update()
    {
        if (Cooldown > 0.0f)
        {
            Cooldown -= Time.deltaTime;
        }
    }

	void HandleWhimsyEvent(WhimsyParameters WhimsyParam)
	{
		// Set before any effect runs, so a chain of linked components that leads back here is
		// refused while this value is positive; a cooldown of 0 allows the next trigger at once.
		Cooldown = WhimsyParam.Cooldown;

		if(WhimsyParam.SoundToPlay != null)
			WhimsyParam.SoundToPlay.HandleEvent(this.gameObject);
		
		// Particles
		if(WhimsyParam.ParticleToPlay != null)
		{
			WhimsyParam.ParticleToPlay.gameObject.SetActive(true);
			WhimsyParam.ParticleToPlay.Play();
			
			// Deactivates the particle object again after its start lifetime, restoring the hidden
			// state that Start sets up.
			StartCoroutine(DisableParticleAfterLifetime(WhimsyParam.ParticleToPlay));
		}
		
		if(WhimsyParam.SpawnObject != null)
		{
            // if we've specified a transform with a specific offset, then use it
			Vector3 pos = transform.position;
			Quaternion rot = transform.rotation;
			
			if(WhimsyParam.SpawnObjectTransform != null)
			{
				pos = WhimsyParam.SpawnObjectTransform.position;
				rot = WhimsyParam.SpawnObjectTransform.rotation;
			}
			
			GameObject SpawnedObject = Instantiate(WhimsyParam.SpawnObject, pos, rot) as GameObject;

            // Without a parent the object stays at the root, placed at the chosen position and
            // rotation.
            if (WhimsyParam.SpawnObjectParent != null)
            {
                SpawnedObject.transform.parent = WhimsyParam.SpawnObjectParent;
                SpawnedObject.transform.position = pos;
                SpawnedObject.transform.rotation = rot;
            }
		}

		if(WhimsyParam.AnimatorToTrigger != null)
		{
			WhimsyParam.AnimatorToTrigger.SetTrigger(WhimsyParam.TriggerName);
		}
		
		// Linked components receive the WhimsyTrigger type with no name, so any of their
		// WhimsyTrigger entries can match, and each one checks its own cooldown.
		foreach(var OtherWhimsy in WhimsyParam.OtherWhimsyToTrigger)
		{
            if (OtherWhimsy != null)
            {
                OtherWhimsy.TriggerWhimsy(WhimsyParameters.WhimsyEventType.WhimsyTrigger);
            }
		}
		
		if(WhimsyParam.TutorialPrompt != null)
		{
			WhimsyParam.TutorialPrompt.HandleEvent();
		}
	}
	
	IEnumerator DisableParticleAfterLifetime(ParticleSystem system)
	{
		yield return new WaitForSeconds(system.startLifetime);
		system.gameObject.SetActive(false);
	}

    void TriggerWhimsy(WhimsyParameters.WhimsyEventType WhimsyEventType, string WhimsyName = "")
    {
        if (!CanWhimsy())
        {
            return;
        }

        foreach (var WhimsyParam in WhimsyParams)
        {
            if (WhimsyParam.WhimsyEvent == WhimsyEventType)
            {
                // An empty name matches every entry of the type; a non-empty name needs an exact
                // match.
                if (WhimsyName != string.Empty)
                {
                    if (WhimsyParam.WhimsyName != WhimsyName)
                    {
                        continue;
                    }
                }

				// A failed roll moves on to the next matching entry and a success stops the loop,
				// so at most one entry runs per call; with chances 0.5 then 1.0, the second runs
				// about half the time.
				if(Random.Range(0.0f, 1.0f) < WhimsyParam.ChanceToTrigger)
				{
					HandleWhimsyEvent(WhimsyParam);
					break;
				}
            }
        }
    }

    //
    // Animator Events
    //

    public void TriggerAnimationEvent(string WhimsyName)
    {
        TriggerWhimsy(WhimsyParameters.WhimsyEventType.AnimationEvent, WhimsyName);
    }

    void OnTap() 
    {
        TriggerWhimsy(WhimsyParameters.WhimsyEventType.Tap);
    }

    public void OnPowerSourceOn()
    {
        TriggerWhimsy(WhimsyParameters.WhimsyEventType.PowerSourceOn);
    }

    public void OnPowerSourceOff()
    {
        TriggerWhimsy(WhimsyParameters.WhimsyEventType.PowerSourceOff);
    }

    /// <summary>
    /// Destroying the object also runs OnDestroy, which removes the power source handlers.
    /// </summary>
    public void DeleteWhimsyObjectTrigger()
    {
        Destroy(this.gameObject);
    }
}

[System.Serializable]
public class WhimsyParameters
{
    public enum WhimsyEventType
    {
        Tap,
        WhimsyTrigger,
        PowerSourceOn,
        PowerSourceOff,
        AnimationEvent
    }

    public WhimsyEventType WhimsyEvent;
    public string WhimsyName = string.Empty;
    public Animator AnimatorToTrigger;
    public string TriggerName;

    public float Cooldown = 0.0f;
    /// <summary>
    /// Compared against a random roll between 0 and 1; 0 never triggers.
    /// </summary>
    public float ChanceToTrigger = 1.0f;

    public AkEvent SoundToPlay;
    public ParticleSystem ParticleToPlay;
    public GameObject SpawnObject;
    public Transform SpawnObjectTransform;
    public Transform SpawnObjectParent;

	public EventPrompt TutorialPrompt;

    public List<Whimsy> OtherWhimsyToTrigger = new List<Whimsy>();
}
