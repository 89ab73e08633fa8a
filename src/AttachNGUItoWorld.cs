/*
 * Keeps this UI element over TargetObject each frame by projecting its position through the main
 * camera to screen space, then back through UICamera, with z flattened to 0.
 */
using UnityEngine;

public class AttachNGUItoWorld : MonoBehaviour {

	private Camera MainCamera;
	public Camera UICamera;
	[HideInInspector]
	public UIButton ButtonData; //to update from external world
	public Transform TargetObject;

  	public void Awake(){
	  ButtonData = GetComponentInChildren<UIButton>();
	
	  MainCamera = Camera.main;
	}
	
	public void Update()
	{
	  
	  if(TargetObject){
		Vector3 pos = MainCamera.WorldToScreenPoint(TargetObject.position);
		
		 
		pos = UICamera.ScreenToWorldPoint(pos);
		
		transform.position = new Vector3(pos.x, pos.y,0);
		
	  }
	}

}
