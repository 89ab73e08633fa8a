using UnityEngine;

public class GateCarController : CarController {

    private CarPathGateNode BlockingGate;

    private bool EndReached = false;

    public float AdvanceSpeed = 0.3F;
    public float Direction = 1.0f;

    public override void Start()
    {
        base.Start();

        if (car.GetSplinePosition() >= 1.0f)
        {
            Direction = -1.0f;
        }
        else if (car.GetSplinePosition() <= 0.0f)
        {
            Direction = 1.0f;
        }
        else if (Direction != 1 && Direction != -1)
        {
            Direction = 1.0f;
        }
    }

    public void Update()
    {
        if (car.IsMoving())
        {
            car.SetSplinePosition(car.GetSplinePosition() + Time.deltaTime * AdvanceSpeed * Direction);
        }
    }

    /// <summary>
    /// Starts moving on any power-on, including at an end. The direction flip means it heads away
    /// from that end.
    /// </summary>
    public override void OnPoweredOn()
    {
        base.OnPoweredOn();
        
        car.StartMovement();
        EndReached = false;

        if(BlockingGate)
        {
            BlockingGate.SetOpenGateListener(null);
            BlockingGate = null;
        }
    }

    public override void OnPoweredOff()
    {
        base.OnPoweredOff();

        // A car that has reached an end or waits at a gate has already called EndMovement, so it
        // is not stopped twice.
        if(!EndReached && !BlockingGate)
        {
            car.EndMovement();
        }
    }

    public override void OnReachedEndOfSpline()
    {
        Direction = -1;
        EndReached = true;
        car.EndMovement();
    }

    public override void OnReachedBeginningOfSpline()
    {
        Direction = 1;
        EndReached = true;
        car.EndMovement();
    }

    public override void OnBlockedByGate(CarPathGateNode Gate)
    {
        car.EndMovement();
        BlockingGate = Gate;
        Gate.SetOpenGateListener(this);
    }

    /// <summary>
    /// Starts again as soon as the gate opens if there is power; else power-on picks it up later.
    /// </summary>
    public override void OnGateOpened(CarPathGateNode OpenGate)
    {
        if(!car.IsPowered) return;
        OpenGate.SetOpenGateListener(null);
        BlockingGate = null;
        car.StartMovement();
    }
}
