using UnityEngine;

public class SpawnGameObject : CleanUpTrigger
{
    public GameObject spawnObject; // the game object we want to spawn
    private GameObject clonedObject;
	
	void Start()
	{
		// The spawned copy lives as long as the trigger; clean-up only turns off its emission and
		// leaves it in place.
		GameObject spawnedObject = (Instantiate(spawnObject, transform.position, transform.rotation)) as GameObject;	
		spawnedObject.transform.parent = transform;
        spawnedObject.transform.localPosition = spawnObject.transform.localPosition;
        spawnedObject.transform.localRotation = spawnObject.transform.localRotation;
        
        clonedObject = spawnedObject;
	}
    
    public override void TriggerCleanUp()
    {
        base.TriggerCleanUp();
        // Every particle system in the copy is stopped, as SetParticlesOnWin does.
        foreach(ParticleSystem particle_sys in clonedObject.GetComponentsInChildren<ParticleSystem>())  // turn the particles off of the object
        {
            particle_sys.enableEmission = false;
        }
    }
}
