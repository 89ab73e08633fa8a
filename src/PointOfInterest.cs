/*
 * Each frame keeps this marker DistanceFromWorld from the World's position along its current
 * direction, facing the World, with its up axis toward the main camera.
 */
using UnityEngine;

public class PointOfInterest : MonoBehaviour 
{

	public GameObject World;
	public float DistanceFromWorld = 4.5f;
	
	void Update () 
	{
		if(World != null)
		{
			Vector3 MarkerPosition = transform.position;
			Vector3 WorldPosition = World.transform.position;

			Vector3 Up = Camera.main.gameObject.transform.position - MarkerPosition;
			transform.LookAt(WorldPosition, Up);
			// For example, a marker 9 units out along x from a world at the origin moves to (4.5,
			// 0, 0).
			transform.position = ((MarkerPosition - WorldPosition).normalized * DistanceFromWorld) + WorldPosition;
		}

	}

}
