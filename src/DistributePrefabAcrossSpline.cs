/*
 * Spreads copies of a prefab evenly along a spline, with about distributionRatio copies per unit
 * of spline length. Each copy takes the spline's orientation plus rotationOffset and is raised
 * along world up. OnEnable first removes clones left under this object, then lays out a fresh
 * pool. Update can redo the layout every frame, and the pool grows or shrinks to the current
 * count.
 */
using UnityEngine;
using System.Collections.Generic;

public class DistributePrefabAcrossSpline : MonoBehaviour {
	
	public Spline spline;
	
	public Vector3 rotationOffset = Vector3.zero;
	
	public float distanceFromSpline = 1;
	
	public float distributionRatio = 0.5f;
	
	public GameObject prefab;
	
	int _numGameObjects;
	
	public bool updateEveryFrame;
	
	List<GameObject> _allGameObjects;
	
	void OnEnable ()
	{
		removeChildPrefabs();
		
		_allGameObjects = new List<GameObject>();
		
		distributeAcrossSpline();
	}
	
	void Update()
	{		
		if(updateEveryFrame)
			distributeAcrossSpline();
	}
	
	void distributeAcrossSpline()
	{
		if(distributionRatio < 0)
		{
			distributionRatio = 0;	
		}
		
		// For example, length 10 with ratio 0.5 gives 5 copies. The cast truncates, so length 1
		// with ratio 0.99 gives 0.
		_numGameObjects = (int)(spline.Length * distributionRatio);
		
		checkNumGameObjects();
		
		for(int i = 0; i < _numGameObjects; i++)
		{			
			GameObject go = _allGameObjects[i];

			// Ratios run from 0 up to but not including 1. With 5 copies they are 0, 0.2, 0.4, 0.6
			// and 0.8, so no copy sits at the spline's end.
			float ratio = (float)i / (float)_numGameObjects;

			go.transform.rotation = spline.GetOrientationOnSpline(ratio);
			go.transform.position = spline.GetPositionOnSpline(ratio) + Vector3.up * distanceFromSpline;

			go.transform.Rotate(rotationOffset);
		}
	}
	
	void checkNumGameObjects()
	{
		while(_numGameObjects > _allGameObjects.Count)
		{
			GameObject go = Instantiate(prefab) as GameObject;
			go.transform.parent = transform;
			
			_allGameObjects.Add(go);
		}

		while(_numGameObjects < _allGameObjects.Count)
		{
			// Surplus copies are removed from the front of the list and destroyed at once.
			GameObject go = _allGameObjects[0];
			
			DestroyImmediate(go);
		
			_allGameObjects.RemoveAt(0);
		}	
	}
	
	void removeChildPrefabs()
	{
		// Looks for children by the clone name Unity gives instances. Each lookup returns one
		// child, so the loop repeats until none is left. DestroyImmediate is needed so the next
		// lookup no longer finds the child just removed.
		Transform child = transform.FindChild(prefab.name + "(Clone)");	
		while(child != null)
		{
			DestroyImmediate(child.gameObject);
			child = transform.FindChild(prefab.name + "(Clone)");
		}
	}
}
