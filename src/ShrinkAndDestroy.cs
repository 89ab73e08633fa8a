/*
 * On clean-up, shrinks target to a tenth of its scale after a random delay, then destroys it;
 * iTween callbacks spawn startSpawnPrefabs as the shrink begins and deathSpawnPrefabs when it
 * ends, all under this transform. Triggers on the start spawns are fired at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShrinkAndDestroy : CleanUpTrigger
{
    public float duration = 0.25f;
	public float maxDelay = 0.75f;
	
	public float minDelay;
	public GameObject target;
    
    public List<GameObject> startSpawnPrefabs;
    public List<GameObject> deathSpawnPrefabs;
    
    public override void TriggerCleanUp ()
    {
        base.TriggerCleanUp();
        shrinkTween();   
        // Null entries are dropped so the spawn loops never instantiate an empty slot.
        startSpawnPrefabs.RemoveAll(item => item == null);
        deathSpawnPrefabs.RemoveAll(item => item == null);
    }
	
	// *****************************************************************************
	
	private void shrinkTween()
	{
		Hashtable args = new Hashtable();
		args.Add("time", duration);
	    args.Add("easeType", iTween.EaseType.easeInBack);
		args.Add("scale", new Vector3(0.1f, 0.1f, 0.1f));
		// With the defaults, minDelay 0 and maxDelay 0.75, the shrink starts somewhere between 0
		// and 0.75 s after the trigger.
		args.Add("delay", Random.Range(minDelay, maxDelay));
		
		// Both callbacks are sent by name to this object rather than to target.
		args.Add("onCompleteTarget", gameObject);
        args.Add("onComplete", "onTweenComplete");
        
        args.Add("onstartTarget", gameObject);
		args.Add("onstart", "onTweenStart");
		
		iTween.ScaleTo(target, args);
	}
    
    private void instantiateGameObjects(List<GameObject> allGameObjects)
    {
        int spawnCount = allGameObjects.Count;
        
        if( spawnCount > 0)
        {
            for ( int i = 0; i < spawnCount; ++i ) 
            {
                GameObject spawnObject = allGameObjects[i];
                GameObject spawnedObject = (Instantiate(spawnObject)) as GameObject;
                spawnedObject.transform.parent = transform; // default to the trigger (this will be the moving element)			
                // Each copy takes its prefab's local position and rotation relative to this
                // transform.
                spawnedObject.transform.localPosition = spawnObject.transform.localPosition;
                spawnedObject.transform.localRotation = spawnObject.transform.localRotation;
            }
        }
    }
    
    private void onTweenStart()
    {
        // A snapshot of the triggers present before spawning, compared against the set found
        // afterward.
        CleanUpTrigger[] before = GetComponentsInChildren<CleanUpTrigger>();
        instantiateGameObjects(startSpawnPrefabs);
        
        // Only the objects just spawned are cleaned up straight away; the triggers that were
        // already here, this one too, were fired along with it.
        TriggerCleanUpOnSpawnedObjects(before);
    }
    
    private void onTweenComplete()
    {
        Destroy(target);
        
        // recall the instantiate function so we can trigger when the shrink animation is complete
        instantiateGameObjects(deathSpawnPrefabs);
    }
    
    private void TriggerCleanUpOnSpawnedObjects(CleanUpTrigger[] before)
    {
        CleanUpTrigger[] after = GetComponentsInChildren<CleanUpTrigger>();
        for(int i = 0; i < after.Length; i++)
        {
            // A trigger missing from the earlier snapshot came with this spawn; Array.IndexOf
            // returns -1 for it.
            if(System.Array.IndexOf(before, after[i]) < 0)
                after[i].TriggerCleanUp();
        }
    }
    
}
