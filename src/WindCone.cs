/*
 * Supplies a wind direction and a gust strength that changes over time: Start picks a random
 * strength, and Update picks a new one from the range once GustDurationInSeconds has passed since
 * the last pick.
 */
using UnityEngine;

public class WindCone : MonoBehaviour {
	public Vector3 LocalSpaceWindDirection = new Vector3(0.0f, -1.0f, 0.0f);
	
	public float MinGustStrength = 0.0f;
	public float MaxGustStrength = 400.0f;
	public float GustDurationInSeconds = 0.25f;
	
	private float Gust;
	private float GustBeginTime = 0.0f;

	// Use this for initialization
	void Start () {
		Gust = Random.Range(MinGustStrength, MaxGustStrength);
	}
	
	// Update is called once per frame
	void Update () {
		if(Time.timeSinceLevelLoad > GustBeginTime + GustDurationInSeconds)
		{
			Gust = Random.Range(MinGustStrength, MaxGustStrength);
			GustBeginTime = Time.timeSinceLevelLoad;
		}
	}
	
	public Vector3 GetWorldSpaceWindDirection()
	{
		// Only rotation applies, so scale never changes the vector's length.
		return gameObject.transform.TransformDirection(LocalSpaceWindDirection);
	}
	
	public float GetGustStrength()
	{
		return Gust;
	}
}
