/*
 * On clean-up, grows its object from zero scale to its current scale after a random delay; when
 * that growth starts it may spawn a dove effect and spawns each GrowSpawnObjects entry under
 * spawnedObjectsParent.
 */
using UnityEngine;
using System.Collections;
using System;

public class TreeTransition : CleanUpTrigger
{	
	private MeshRenderer 		     _renderer;
	public float 					maxRandomDelay = 2.0f;
	public GameObject[]  	     GrowSpawnObjects;
	public float percentChanceDovesSpawn = 25.0f;
	public GameObject    DoveParticlePrefab;
    public Transform     spawnedObjectsParent = null;
    
    // *****************************************************************************
    
    public void OnEnable()
    {
        _renderer = GetComponentInChildren<MeshRenderer>();
        
        if(spawnedObjectsParent == null)
        {
            // With no parent set, spawned objects go under this transform.
            spawnedObjectsParent = transform;
        }
    }
	
	public override void TriggerCleanUp ()
	{
		// scale from (0, 0, 0) going to (full, full, full) in a random amount of time
		Hashtable args = new Hashtable();
		// The delay is 0.5 s plus up to maxRandomDelay, so 0.5 to 2.5 s with the default of 2.
		args.Add("delay", .5f + UnityEngine.Random.value * maxRandomDelay);
		args.Add("scale", Vector3.zero);
		// iTween sends OnTweenStart to this object when the delay ends and growth begins.
		args.Add("onStart", "OnTweenStart");
		args.Add("time", UnityEngine.Random.Range(0.35f, 0.5f));
	    args.Add("easetype", iTween.EaseType.easeOutBack);
		
		iTween.ScaleFrom(gameObject, args);
		_renderer.enabled = true;
	}
	
	private void OnTweenStart()
	{
		SpawnDoves();
		SpawnAllObjects();
	}
	
	private void SpawnAllObjects ()
	{
		for(int i=0; i<GrowSpawnObjects.Length; i++)
		{
			SpawnGameObject(GrowSpawnObjects[i]);	
		}
	}
	
	// Generate Doves on the tree (may or may not)
	private void SpawnDoves ()
	{		
		float percent = UnityEngine.Random.value * 100.0f;
		
		// dependent on the designer
		if(percent < percentChanceDovesSpawn) {
			// With the default 25, a roll of 0.2 gives 20, which is under 25 and spawns doves; a
			// roll of 0.3 gives 30 and spawns none.
			SpawnGameObject(DoveParticlePrefab);	
		}
	}
	
	private void SpawnGameObject(GameObject SpawnObject)
	{
		// Null entries, including an unset dove prefab, are skipped.
		if(SpawnObject == null) return;
		GameObject spawnedObject = (Instantiate(SpawnObject)) as GameObject;	
		spawnedObject.transform.parent = spawnedObjectsParent;
		spawnedObject.transform.localPosition = SpawnObject.transform.localPosition;
		spawnedObject.transform.localRotation = SpawnObject.transform.localRotation;
	}
}
