/*
 * Every time it is enabled, grows each listed flower from a near-zero scale back to its current
 * scale. Each flower gets its own random duration and start delay, so they appear scattered
 * instead of all at once.
 */
using UnityEngine;
using System.Collections;
using Object = UnityEngine.Object;

public class FlowerScatterGrow : MonoBehaviour {
	
	//min and max duration the grow takes per flower
	public float minDuration = 0.5f;
	public float maxDuration = 0.75f;
	public GameObject[] flowers;
	
	public float minDelay;
	public float maxDelay = 0.75f;
	
	void OnEnable()
	{
		addTweensToChildren();
	}
	
	private void addTweensToChildren()
	{
		int flowerCount = flowers.Length;
		for(int index = 0; index < flowerCount; index++)
		{
			tweenGameObject(flowers[index]);
		}
	}
	
	private void tweenGameObject(GameObject target)
	{
		float duration = Random.Range(minDuration, maxDuration);
		float delay = Random.Range(minDelay, maxDelay);
		Hashtable hash = new Hashtable();
		hash.Add("time", duration);
		hash.Add("easeType", iTween.EaseType.easeOutBack);
		// ScaleFrom starts at 0.01 and goes back to the flower's current scale; easeOutBack
		// overshoots a little before settling.
		hash.Add("scale", new Vector3(0.01f,0.01f, 0.01f));
		hash.Add ("delay", delay);
		
		iTween.ScaleFrom(target, hash);
	}
	
}
