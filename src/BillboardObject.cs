using UnityEngine;
using Object = UnityEngine.Object;


public class BillboardObject : MonoBehaviour
{
	private GameObject _camera;

	void Start()
	{
		// Cached once, so a camera tagged MainCamera must exist at Start.
		_camera = Camera.main.gameObject;
	}

	/// <summary>
	/// Copying the camera's rotation keeps every billboard parallel to the view plane.
	/// </summary>
	void Update()
	{
		//this always makes the object look at the camera, creating a "billboard" effect.
		transform.rotation = _camera.transform.rotation;
	}
}
