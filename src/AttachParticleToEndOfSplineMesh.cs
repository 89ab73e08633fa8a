/*
 * Keeps one copy of the prefab, parented to this object, at either the start or the end parameter
 * of a spline mesh's segment, moving it every frame. The copy gets a fixed Euler rotation and a
 * local offset. OnEnable creates the copy and OnDisable destroys it, so Update depends on OnEnable
 * having run first.
 */
using UnityEngine;

public class AttachParticleToEndOfSplineMesh : MonoBehaviour {

	public enum AttachmentPosition
	{
		Start,
		End
	}
	
	public AttachmentPosition attachmentPos;
	public Vector3 orientation = Vector3.zero;
	public Vector3 positionOffset = Vector3.zero;
	
	public GameObject prefab;
	
	public SplineMesh splineMesh;
	
	private GameObject _instance;
	
	public void OnEnable()
	{
		CreateGOInstance();	
	}
	
	public void OnDisable()
	{
		DestoryGOInstance();	
	}
	
	void Update () 
	{
		UpdateInstancePosition();
	}
	
	void DestoryGOInstance()
	{
		if(_instance != null)
		{
			Destroy(_instance);	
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
		
		float param = GetParam();
		
		Vector3 position = splineMesh.spline.GetPositionOnSpline(param);
		
		_instance.transform.position = position;
		// The offset is added to the local position after the world position is set, so this
		// object's rotation and scale apply to it.
		_instance.transform.localPosition += positionOffset;
	}

	float GetParam()
	{
		float param = 0;
		// If attachmentPos holds neither enum value, the parameter stays 0.
		switch(attachmentPos)
		{
			case AttachmentPosition.Start:
				param = splineMesh.segmentStart;
			break;
			
			case AttachmentPosition.End:
				param = splineMesh.segmentEnd;
			break;
		}
		return param;
	}	
}
