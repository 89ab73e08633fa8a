using UnityEngine;

public class ArcballReceiver : MonoBehaviour {

	public bool bUseParentRotationAxis;
	public Vector3 MovementAxis = Vector3.up;
	public float MovementSpeed = 1.0f;
	
	/// <summary>
	/// AngularSpeed is in degrees per frame, as Rotate takes it. The object also slides along the
	/// axis by MovementSpeed times that signed speed.
	/// </summary>
	public void HandleArcballRotation(Vector3 RotationAxis, float AngularSpeed) {
		if (bUseParentRotationAxis && transform.parent)
	    {
	      MovementAxis = transform.parent.transform.up;
	    }
	    else
	    {
	      MovementAxis = RotationAxis;
	    }
	
		transform.Rotate(MovementAxis, AngularSpeed, Space.World); 
	    transform.position += MovementAxis * MovementSpeed * AngularSpeed;
	  }
}
