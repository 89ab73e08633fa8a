using UnityEngine;
using System.Collections.Generic;

public class SunEdge : MonoBehaviour
{	
	private CapsuleCollider capsule;
	
	/// <summary>
	/// Shader values are cached here and pushed into each material by
	/// ApplySunEdgeMaterialProperties.
	/// </summary>
	private Dictionary<string, float> SunEdgeMaterialFloatProperties = new Dictionary<string, float>();
	private Dictionary<string, Vector3> SunEdgeMaterialVectorProperties = new Dictionary<string, Vector3>();
	
	private HashSet<GameObject> SunEdgeRequestors = new HashSet<GameObject>();
	
	public void ApplySunEdgeMaterialProperties(Material Mat)
	{
		foreach (KeyValuePair<string, float> floatParameter in SunEdgeMaterialFloatProperties)
		{
			Mat.SetFloat(floatParameter.Key, floatParameter.Value);
		}
		
		foreach (KeyValuePair<string, Vector3> vectorParameter in SunEdgeMaterialVectorProperties)
		{
			Mat.SetVector(vectorParameter.Key, vectorParameter.Value);
		}
	}
	
	public void RequestSunEdge(GameObject requestor)
	{
		// Reference counting: the effect turns on only at the first distinct requestor, and adding
		// the same one twice has no effect.
		if (SunEdgeRequestors.Add(requestor) && SunEdgeRequestors.Count == 1)
			ShowSunEdgeEffect();
	}
	
	public void RemoveSunEdgeRequest(GameObject requestor)
	{
		// Hidden only when the last requestor leaves; removing one that was never added does
		// nothing.
		if (SunEdgeRequestors.Remove(requestor) && SunEdgeRequestors.Count == 0)
			HideSunEdgeEffect();
	}
	
	void Awake ()
	{
		capsule = GetComponent<CapsuleCollider>();
		
		SunEdgeRequestors.Clear();
		
		// artists frequently forget to hide the collision geometry that doesn't have a supporting object
		HideSunEdgeEffect();
	}
	
	void Update ()
	{		
		if (SunEdgeRequestors.Count > 0 && capsule != null)
		{
			SetShaderCollisionInfo();
		}
	}
	
	void ShowSunEdgeEffect ()
	{
		if (capsule != null)
		{
			// set properties being sent to the shader
			SetShaderCollisionInfo();
		}
	}
	
	void HideSunEdgeEffect ()
	{
		// back to defaults:
		SunEdgeMaterialFloatProperties["_SunCylinderBoundingSphereRadiusSquared"] = 0.0f;
	}
	
	void SetShaderCollisionInfo()
	{
		Matrix4x4 localToWorld = gameObject.transform.localToWorldMatrix;
		
		Vector4 localDirection = Vector4.zero;
		// capsule.direction is 0, 1 or 2 for x, y or z, so this builds the local axis vector of
		// the capsule.
		localDirection[capsule.direction] = 1.0f;
		
		// Colliders record data in local space, but shader uses world space
		
		SunEdgeMaterialVectorProperties["_SunCylinderCenter"] = localToWorld.MultiplyPoint(capsule.center);
		SunEdgeMaterialVectorProperties["_SunCylinderDirection"] = localToWorld.MultiplyVector(localDirection);
		
		Vector3 scale = gameObject.transform.localScale;
		
		// take the max of the x and z scales to account for odd scales [1, 0.1, 1] NOTE: does not account for [1, 0.1, -1]
		float maxScale = Mathf.Max (gameObject.transform.localScale.x, gameObject.transform.localScale.z);
		
		float radius = maxScale * capsule.radius;
		
		SunEdgeMaterialFloatProperties["_SunCylinderRadiusSquared"] = radius * radius;
		
		// get local height
		
		float localHeight = scale.y;
		
		float halfHeight = localHeight * capsule.height / 2;
		
		// Uses only the y scale; for example a height of 4 with a y scale of 1.5 gives a half
		// height of 3 and a value of 9.
		SunEdgeMaterialFloatProperties["_SunCylinderBoundingSphereRadiusSquared"] = halfHeight * halfHeight;
	}
}
