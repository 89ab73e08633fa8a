using UnityEngine;

public class RotateWorldPrompt : Prompt 
{
	public GameObject ObjectOnWorld;

	public float AngleWithinDegrees = 15f;

	public override bool IsCompleted ()
    {
        //This logic is based on comparing the camera's pose to the ObjectOnWorld's pose
        //The calculation for CosAngle assumes that the vector(Camera to World) is the same as the vector(ObjectOnWorld to World)

        Vector3 WorldOrigin = LevelManager.Inst.world.transform.position;
        Vector3 OriginToObject = ObjectOnWorld.transform.position - WorldOrigin;
        
        Vector3 CameraPosition = Camera.main.transform.position;

        float CosAngle = Vector3.Dot(OriginToObject.normalized, (CameraPosition - WorldOrigin).normalized);

		// With the default 15 degrees the threshold is cos 15 ≈ 0.966.
		return (CosAngle > Mathf.Cos(Mathf.Deg2Rad * AngleWithinDegrees));
	}

}
