using UnityEngine;

// Faces the camera, with this object's up direction pointing towards ObjectToFace
public class BillboardRotateToFaceObject : MonoBehaviour
{
	public GameObject ObjectToFace;

	GameObject Cam;

	void Start()
	{
		Cam = Camera.main.gameObject;
	}

	void Update()
	{

		if (Cam != null && ObjectToFace != null)
		{
			Vector3 FaceDirVector = ObjectToFace.transform.position - transform.position;
			// Forward points at the camera, and the direction to ObjectToFace is the up hint, so
			// the top of the object leans toward it.
			gameObject.transform.LookAt(Cam.transform.position, FaceDirVector);
		}
	}
}
