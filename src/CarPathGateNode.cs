/*
 * A gate on a car path whose open state comes from a DoorNode on the same object; CarPath fills in
 * its spline fields. While a controller is listening, Update checks every frame and calls that
 * controller's OnGateOpened on each frame the door is open, until the listener is cleared.
 */
using UnityEngine;

public class CarPathGateNode : MonoBehaviour
{
	public float Clearance = 1f;
	
    [HideInInspector]
	public float SplinePosition, SplineClearance;
    
    private CarController OpenGateListener;
	private DoorNode Door;

    public void Start()
    {
        Door = GetComponent<DoorNode>();
    }

    public void Update()
    {
        if (OpenGateListener != null && IsGateOpen())
        {
            OnDoorOpened();
        }
    }

    public bool IsGateOpen()
    {
        return Door.CanNavigate();
    }

    public void SetOpenGateListener(CarController ListeningController)
    {
        OpenGateListener = ListeningController;
    }

    public void OnDoorOpened()
    {
        if (OpenGateListener != null)
        {
            OpenGateListener.OnGateOpened(this);
        }
    }
}
