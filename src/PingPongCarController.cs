/*
 * Moves a car back and forth along its path for as long as it has power. At each end and at a
 * closed gate the car keeps moving and only flips direction, so the next frame heads back.
 */
using UnityEngine;

public class PingPongCarController : CarController
{
	public float AdvanceSpeed = 0.3f;
	public float Direction = 1.0f;
	
	public override void Start()
	{
		base.Start();
		
		if(car.GetSplinePosition() >= 1.0f)
		{
			Direction = -1.0f;
		}
		else if(car.GetSplinePosition() <= 0.0f)
		{
			Direction = 1.0f;
		}
		else if(Direction != 1 && Direction != -1)
		{
			Direction = 1.0f;	
		}
	}
	
	public void Update()
	{
		if(car.IsMoving())
		{
			car.SetSplinePosition(car.GetSplinePosition() + Time.deltaTime * AdvanceSpeed * Direction);
		}
	}
	
	public override void OnPoweredOn()
	{
		base.OnPoweredOn();

        car.StartMovement();
	}
	
	public override void OnPoweredOff()
	{
		base.OnPoweredOff();
		
		car.EndMovement();
	}
	
	public override void OnReachedEndOfSpline()
	{
		Direction = -1;
	}

    public override void OnReachedBeginningOfSpline()
    {
        Direction = 1;
    }
	
	public override void OnBlockedByGate(CarPathGateNode BlockingGate)
	{
		// GateCheck has already held the car at the gate's clearance edge.
		Direction *= -1;
	}
}
