/*
 * Pairs a planet object with its helix slot index; GetLocalYPosition reads the planet's local
 * height.
 */
using UnityEngine;

[System.Serializable]
public class HelixPlanetData
{
	public GameObject PlanetObject;
	public int PlanetIndex;

	public float GetLocalYPosition()
	{
		return PlanetObject.transform.localPosition.y;
	}
}
