using UnityEngine;

public class OffsetPositionFromCamera : MonoBehaviour
{
	public float              offset;
    private Vector3           _startPosition = Vector3.zero;
	
	// *****************************************************************************
	
	void Start()
	{
        _startPosition = transform.localPosition;
	}
	
	// *****************************************************************************
	
	void Update()
	{		
        OffsetPosition();
	}
    
    // *****************************************************************************
	
	private void OffsetPosition()
	{
		// Direction from the camera to the object, converted into the parent's space (where
		// localPosition lives) so the offset lands along the viewing line under any parent rotation.
		Vector3 look_at_dir = Vector3.Normalize(transform.position - Camera.main.transform.position);
        
        look_at_dir = transform.parent != null ? transform.parent.InverseTransformDirection(look_at_dir) : look_at_dir;
        // A positive offset pushes the object away from the camera and a negative one pulls it
        // closer, always measured from its starting local position.
        transform.localPosition = _startPosition + look_at_dir * offset;
	}
}
