/*
 * Holds one prefab copy, parented to this object, at a fixed parameter along a spline with a fixed
 * rotation. The copy can be pushed outward from the level's world object. OnEnable creates the
 * copy and OnDisable destroys it. Placement runs on enable and on start, and every frame when
 * updateEveryFrame is set.
 */
using UnityEngine;

public class SpawnGameObjectAlongSpline : MonoBehaviour {
	
	public Spline spline;
	
	public Vector3 orientation = Vector3.zero;
	
	public float offsetFromWorld;
	
	public GameObject prefab;
	
	[Range(0, 1)]
	public float paramPosition;
	
	public bool updateEveryFrame;
	
	GameObject _instance;
	
	GameObject _world;
	
	void Start()
	{
		_world = LevelManager.Inst.world;
		
		// OnEnable runs before Start, so the copy already exists here.
		UpdateInstancePosition();
	}
	
	void OnEnable()
	{
		_world = LevelManager.Inst.world;
		
		CreateGOInstance();
		
		UpdateInstancePosition();
	}
	
	void OnDisable()
	{
		Destroy(_instance);
	}
	
	void Update () 
	{
		if(updateEveryFrame == true)
		{
			UpdateInstancePosition();
		}
	}
	
	void CreateGOInstance()
	{
		_instance = Instantiate(prefab) as GameObject;
		_instance.transform.rotation = Quaternion.Euler(orientation);
		_instance.transform.parent = transform;
	}
	
	void UpdateInstancePosition()
	{
		_instance.transform.rotation = Quaternion.Euler(orientation);
		
		Vector3 position = spline.GetPositionOnSpline(paramPosition);
		
		// Without a world object, the copy sits exactly on the spline point.
		if(_world != null)
		{
			// The push direction runs from the world's centre through the spline point.
			Vector3 splineFromWorld = position - _world.transform.position;
			// The push scales with the point's distance from the world: a point 10 units out with
			// offset 0.1 moves 1 unit further out.
			_instance.transform.position = position + (splineFromWorld* offsetFromWorld);	
		}
		else
		{
			_instance.transform.position = position;
		}
	}
}
