/*
 * Drives a car at a steady speed along its path while it has power, stopping at ends and at closed
 * gates. A one-way car stays stopped after reaching an end; a two-way car turns around on the next
 * power-on. A blocked car listens to its gate and moves on when the gate opens with power, or on
 * power-on. Starting and stopping also tell the player whether the cart they stand on is moving.
 */
using UnityEngine;

public class FerryCarController : CarController
{
	public bool OneWay;
    public NavNode[] CartNavNodes;

    private bool EndReached = false;
	
    private CarPathGateNode BlockingGate;
	public float AdvanceSpeed = 0.3f;
	public float Direction = 1.0f;
	
	public override void Start()
	{
		base.Start();
		
		// Starting at an end points the car away from it. Between the ends, an inspector value
		// other than 1 or -1 becomes 1.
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

        CartNavNodes = GetComponentsInChildren<NavNode>();
    }

    public void Update()
	{
		if(car.IsMoving())
		{
			// At speed 0.3 the full path takes about 3.3 seconds.
			car.SetSplinePosition(car.GetSplinePosition() + Time.deltaTime * AdvanceSpeed * Direction);
		}
	}
	
	public override void OnPoweredOn()
	{
		base.OnPoweredOn();
        
		if(OneWay == false)
		{
            if (BlockingGate)
            {
                // When powered on while still blocked by a closed gate, a two-way car turns back
                // instead of waiting.
                if (BlockingGate.IsGateOpen() == false)
                {
                    Direction *= -1f;
                }
                BlockingGate.SetOpenGateListener(null);
                BlockingGate = null;
            }
            StartMovingFerryCar();
        }
		else if(OneWay == true && EndReached == false)
		{
            // A one-way car that has reached an end stays there. Otherwise it waits until its gate
            // is open.
            if (!BlockingGate || BlockingGate.IsGateOpen())
            {
                if (BlockingGate)
                {
                    BlockingGate.SetOpenGateListener(null);
                    BlockingGate = null;
                }
				StartMovingFerryCar();
			}
		}
	}
	public override void OnPoweredOff()
	{
		base.OnPoweredOff();
        if (car.IsMoving())
        {
            StopMovingFerryCar();
        }
	}
	
	public override void OnReachedEndOfSpline()
	{
		if(OneWay == false)
		{
			Direction = -1;
		}

        EndReached = true;
        StopMovingFerryCar();
	}

    public override void OnReachedBeginningOfSpline()
    {
		if(OneWay == false)
		{
	        Direction = 1;
		}

        EndReached = true;
        StopMovingFerryCar();
    }
	
	public override void OnBlockedByGate(CarPathGateNode Gate)
	{
        StopMovingFerryCar();
        BlockingGate = Gate;
        Gate.SetOpenGateListener(this);
    }
	
	public override void OnGateOpened(CarPathGateNode OpenGate)
	{
        // Without power the listener stays set, so the gate keeps calling every frame until
        // OnPoweredOn clears it.
        if(car.IsPowered)
        {
            OpenGate.SetOpenGateListener(null);
            BlockingGate = null;
            StartMovingFerryCar();
        }
	}

    protected virtual void StartMovingFerryCar()
    {
        car.StartMovement();
        EndReached = false;

        if(PlayerIsOnCart())
        {
            LevelManager.Inst.PlayerInst.SetOnMovingCart(true);
        }
    }

    protected virtual void StopMovingFerryCar()
    {
        car.EndMovement();

        if (PlayerIsOnCart())
        {
            LevelManager.Inst.PlayerInst.SetOnMovingCart(false);
        }
    }

    protected bool PlayerIsOnCart()
    {
        foreach(NavNode Node in CartNavNodes)
        {
            if(LevelManager.Inst.PlayerInst.CurrentNodeStoppedAt() == Node)
            {
                return true;
            }
        }

        return false;
    }
}
