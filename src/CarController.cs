/*
 * Base for the behaviours that decide when a Car moves. Start binds one controller to its car and
 * initializes the car. The car then calls the empty virtual hooks below on power changes, path
 * ends and gates.
 */
using UnityEngine;

public abstract class CarController : MonoBehaviour
{
	public Car car;
	
	public virtual void Start()
	{
		if(car != null)
		{
			// A second controller for the same car disables itself, but the car still gets
			// initialized.
			if(car.controller != null)
			{
				Debug.LogWarning("Car " + car.name + " already has a controller");
				enabled = false;
			}
			else
			{
				car.controller = this;
			}

			// Calls Start on the car so the car has its spline position before subclasses read it.
			car.Start();
		}
		else
		{
			Debug.LogWarning("CarController " + name + " does not have a car assigned to it, disabling");
            enabled = false;
		}
	}
	
	public virtual void OnPoweredOn()
	{
	}
	
	public virtual void OnPoweredOff()
	{
	}
	
	public virtual void OnReachedEndOfSpline()
	{
	}
	
	public virtual void OnReachedBeginningOfSpline()
	{
	}
	
	public virtual void OnBlockedByGate(CarPathGateNode BlockingGate)
	{
	}
	
	public virtual void OnGateOpened(CarPathGateNode OpenGate)
	{
	}
}
