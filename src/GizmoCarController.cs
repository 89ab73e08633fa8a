/*
 * Moves a car by rotation input from a gizmo while the gizmo is touched and the car has power.
 * Each input becomes a spline step. Reaching an end stops the car and remembers that end, so only
 * input leading away from it starts the car again.
 */
using UnityEngine;

public class GizmoCarController : CarController
{
	private bool bReadyToMove;
    private bool bAtEnd, bAtBeginning;
	
	private bool bGizmoing = false;
	public float AdvanceSpeed = 1.0f;
	public float Direction = 1.0f;
	
	public override void Start()
	{
		base.Start();
		
		// Adds the receiver component if the object does not already have one.
		if(!GetComponent<GizmoCarReceiver>())
		{
			gameObject.AddComponent<GizmoCarReceiver>();
		}
		
		if(Direction != 1 && Direction != -1)
		{
			Direction = 1.0f;	
		}

        float pos = car.GetSplinePosition();
        if (pos >= 1.0f)
        {
            bAtEnd = true;
        }

        if (pos <= 0.0f)
        {
            bAtBeginning = true;
        }
    }

    public void GizmoTouched(BELMETOGizmo gizmo)
    {
        bGizmoing = true;
        if (car.IsPowered)
        {
            bReadyToMove = true;
        }
    }

    public void GizmoStopped(BELMETOGizmo gizmo)
    {
        bGizmoing = false;
        if (car.IsPowered)
        {
            bReadyToMove = false;
            if (car.IsMoving())
            {
                car.EndMovement();
            }
        }
    }

    public void SendRotationInput(BELMETOGizmo gizmo, float delta)
	{
        float splineStep = delta * AdvanceSpeed * Direction;

        // From 0.99, a step of 0.02 clamps to 1, stops the car and sets bAtEnd. Further positive
        // steps are then ignored, and a negative step restarts the car.
        if (!car.IsMoving() && bReadyToMove == true && ((splineStep < 0 && !bAtBeginning) || (splineStep > 0 && !bAtEnd)))
        {
            car.StartMovement();
        }

        if (car.IsMoving())
        {
            car.SetSplinePosition(car.GetSplinePosition() + splineStep);
            // Each end flag is cleared only once the position has moved off that end.
            if(car.GetSplinePosition() > 0)
            {
                bAtBeginning = false;
            }

            if(car.GetSplinePosition() < 1)
            {
                bAtEnd = false;
            }
        }
    }
	
	public override void OnPoweredOn()
	{
		base.OnPoweredOn();
        
		if(bGizmoing)
        {
			bReadyToMove = true;
        }
	}
	
	public override void OnPoweredOff()
	{
		base.OnPoweredOff();

		if(bGizmoing)
		{
			bReadyToMove = false;
            if(car.IsMoving())
            {
                car.EndMovement();
            }
		}
    }
	
	public override void OnReachedEndOfSpline()
	{
        car.EndMovement();
        bAtEnd = true;
    }

    public override void OnReachedBeginningOfSpline()
    {
        car.EndMovement();
        bAtBeginning = true;
    }
}
