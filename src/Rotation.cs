/*
 * Spins the object every frame about a fixed axis, optionally picking a random axis and speed once
 * at Start.
 */
using UnityEngine;

public class Rotation : MonoBehaviour 
{
	public bool PickRandomSpeed = false;
	public bool PickRandomAxis = true;

	public Vector3 AxisOfRotation = new Vector3(0,0,1);
	public float RandomSpeedMax = 11;
	public float RandomSpeedMin = 8;
	public float VectorRotationSpeed = 10;
	
	// Use this for initialization
	void Start () 
	{
		if (PickRandomAxis)
		{
			// Each component lies between -0.5 and 0.5 before normalising, giving a random
			// direction.
			AxisOfRotation = new Vector3(Random.value - 0.5f,Random.value - 0.5f, Random.value - 0.5f);
			AxisOfRotation.Normalize();	
		}
	
		if (PickRandomSpeed)
			VectorRotationSpeed = Random.Range(RandomSpeedMin, RandomSpeedMax);
	}
	
	// Update is called once per frame
	void Update () 
	{
		transform.Rotate(AxisOfRotation * Time.deltaTime * VectorRotationSpeed);
	}
}
