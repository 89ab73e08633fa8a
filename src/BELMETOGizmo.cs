using UnityEngine;

/// <summary>
/// A touch-turned handle that rotates about one local axis, snaps to multiples of SnapAngle plus
/// its starting offset when released, and passes each angle change to its receivers.
/// </summary>
public class BELMETOGizmo : MonoBehaviour {

	public enum GizmoRotationAxis
	{
		X,
		Y,
		Z
	}
	
	public enum GizmoDirection
	{
		CLOCKWISE,
		COUNTER_CLOCKWISE,
	}

	//The rotation axis for this gizmo.
    public GizmoRotationAxis RotationAxis;

	//One of the rotation axis direction the matching clockwise/counter-clockwise makes it rotate positively.
	public GizmoDirection PositiveRotationDirection = GizmoDirection.CLOCKWISE;
	
	//The speed for snapping to the snap angle.
	public float SnapSpeed = 5.0f;

	//The turn increment of the snap.
	public float SnapAngle = 90.0f;

	//All of the receivers that will receive callback with these gizmo specific details.
    public GizmoReceiver[] AllReceivers;

    //The handles object for extending and retracting.
    public GameObject GizmoHandles;

	public GameObject TurnFX;
	
	//How many degrees to have moved before when to trigger a re pitch of the turning sound
	public const float DEGREES_ROTATED_SOUND_TRIGGER = 45.0f;
    //The default scale.
    private Vector3 GizmoHandlesBaseScale;

    private bool bSelected = false;
    private float MouseStartAngle;
	
	private Vector3 GizmoRotation;
	private Vector3 GizmoSnapOffset;

    private float TriggerRotateSound = 0;
	
	//setting the wwise sounds for BELMETOGizmo
	public AkEvent GizmoExtendSFX;
	public AkEvent GizmoRetractSFX;
    private float DeltaAngle;

	//If false it means the Gizmo will not receive or be able to send input.
	private bool Activated = false;

	//Whether it is currently able to recieve and send input.
	private bool InputEnabled = false;

	public bool Selected
	{
		get
		{
			return bSelected;
		}
	}

	public float GetDelta()
	{
		return DeltaAngle;
	}

	//Enables the ability to turn the gizmo. The gizmo's attached object will now rotate according to gizmo.
	public void ActivateGizmo()
	{
		Activated = true;
		// Grow plays the extend event and tweens the handles back to their saved base scale.
		Grow();
		collider.enabled = true;
	}

	//Disables the ability to turn the gizmo. The gizmo's attached object will now stop rotating.
	public void DeactivateGizmo()
	{
		if(bSelected)
		{
			bSelected = false;
			SendStopToReceivers();
		}
		Activated = false;
		Shrink();
		SetTurnFXState(false);
		collider.enabled = false;
	}
	
	private void SetTurnFXState(bool bActive)
	{
		if(TurnFX)
		{
			TurnFX.SetActive(bActive);
		}
	}
	
    void Start()
    {
        if (GizmoHandles)
        {
            GizmoHandlesBaseScale = GizmoHandles.transform.localScale;
        }
		
		GizmoRotation = transform.localRotation.eulerAngles;
		GizmoSnapOffset = GizmoRotation;
		MouseStartAngle = GetCurrentAngle();
		
		// The starting angle's remainder is kept as an offset so snaps land on the authored
		// alignment, e.g. 100 with SnapAngle 90 snaps to 10, 100, 190 and so on.
		GizmoSnapOffset.x = GizmoSnapOffset.x % SnapAngle;
		GizmoSnapOffset.y = GizmoSnapOffset.y % SnapAngle;
		GizmoSnapOffset.z = GizmoSnapOffset.z % SnapAngle;
		// Every gizmo starts deactivated until ActivateGizmo is called.
		DeactivateGizmo();
    }

	private void OnDragStart(DragStartInfo dragInfo)
	{
		if(!Activated)
		{
			return;
		}
		
		// Update sets InputEnabled only when the game is not paused and the player is not walking.
		if(InputEnabled)
		{
			SetTurnFXState(true);
			bSelected = true;
			MouseStartAngle = GetMouseToGizmoAngle(dragInfo.ScreenPosition);
			SendTouchToReceivers();
		}
    }

	private void OnDragEnd(DragEndInfo dragInfo)
	{
		if(!Activated)
		{
			return;
		}
		
        SetTurnFXState(false);
		// A drag that began is ended even if a pause or a walk came in between.
		if(bSelected)
		{
			bSelected = false;
			SendStopToReceivers();
		}
	}

	private void OnDrag(DragInfo dragInfo)
	{
		if(!Activated)
		{
			return;
		}
		
		if(InputEnabled)
		{
			RotateGizmo(GetMouseToGizmoAngle(dragInfo.ScreenPosition));
		}
	}

	//Returns the rotation axis according to the passed in rotation axis.
	public Vector3 GetRotationAxis(GizmoRotationAxis InRotationAxis)
	{
		switch(InRotationAxis)
		{
			case GizmoRotationAxis.X:
			{
				// The X axis maps to Vector3.left, so positive X deltas rotate the opposite way to
				// the Unity x axis.
				return Vector3.left;
			}
			case GizmoRotationAxis.Y:
			{
				return Vector3.up;
			}
			case GizmoRotationAxis.Z:
			default:
			{
				return Vector3.forward;
			}
		}
	}

	//Returns the current angle of the gizmo calculated by the step angle and offset angle.
	private float GetSnapAngle()
	{
		float SnapOffset = GetSnapOffset();
		float HalfSnapAngle = SnapAngle * 0.5f;
		float CurrentOffsetAngle = GetCurrentAngle() - SnapOffset;
		// The int cast truncates toward zero, so negatives round up; the check below corrects by
		// one step when the remainder is over half a step. Example: 50 with SnapAngle 90 gives 0
		// with remainder 50, which is over 45, so it snaps to 90.
		float SnappedAngle = (int)(CurrentOffsetAngle / SnapAngle) * SnapAngle;
		float DistanceToSnap = CurrentOffsetAngle % SnapAngle;
		if(Mathf.Abs(DistanceToSnap) > HalfSnapAngle)
		{
			if(DistanceToSnap >= 0)
			{
				SnappedAngle = SnappedAngle + SnapAngle;
			}
			else
			{
				SnappedAngle = SnappedAngle - SnapAngle;
			}
		}
		return SnappedAngle + SnapOffset;
	}

	//Returns the lerp of the SnapAngle.
	private float GetLerpSnapAngle()
	{
		// Eases toward the snap angle at SnapSpeed per second, so a smaller SnapSpeed settles more
		// slowly.
		return Mathf.Lerp(GetCurrentAngle(), GetSnapAngle(), Time.deltaTime * SnapSpeed);
	}

	//Returns the current particular axis of the angle offset.
	private float GetSnapOffset()
	{
		switch(RotationAxis)
		{
			case GizmoRotationAxis.X:
			{
				return GizmoSnapOffset.x;
			}
			case GizmoRotationAxis.Y:
			{
				return GizmoSnapOffset.y;
			}
			case GizmoRotationAxis.Z:
			default:
			{
				return GizmoSnapOffset.z;
			}
		}
	}

	//Returns the current particular axis of the angle of the gizmo.
	private float GetCurrentAngle()
	{
		switch(RotationAxis)
		{
			case GizmoRotationAxis.X:
			{
				return GizmoRotation.x;
			}
			case GizmoRotationAxis.Y:
			{
				return GizmoRotation.y;
			}
			case GizmoRotationAxis.Z:
			default:
			{
				return GizmoRotation.z;
			}
		}
	}

    void Update()
    {
		if(!Activated)
		{
			return;
		}

		//If the game is paused then the Gizmo's rotation will be disabled.
		if(LevelManager.isGamePaused())
		{
			// Pausing shrinks the handles as walking does; Grow is played again after unpausing.
			if(InputEnabled)
			{
				InputEnabled = false;
				Shrink();
			}
			return;
		}
		else
		{
			//If the player is unable to move currently the Gizmo will remain disable until then. This is to prevent players from dissappearing while the camera is moving around.
			if(LevelManager.isPlayerWalking())
			{
				if(InputEnabled)
				{
					InputEnabled = false;
					Shrink();
				}
			}
			else
			{
				if(!InputEnabled)
				{
					InputEnabled = true;
					Grow();
				}
			}
		}
		
		//If the gizmo is being currently being interacted with we will not start to snap the gizmo back to the closest snapped angle.
		if(!bSelected)
		{
			//Check if the gizmo is already in the closest snapped angle. Comparison is to prevent math overlaps.
			float SnappedAngle = GetSnapAngle();
			float CurrentAngle = GetCurrentAngle();
			float DistanceFromSnappedAngle = Mathf.Abs(SnappedAngle - CurrentAngle);
			// The 0.01 degree tolerance stops the snapping once it is close enough, since the lerp
			// alone never fully arrives.
			if(DistanceFromSnappedAngle > 0.01f)
			{
				// Snapping goes through RotateGizmo, so MouseStartAngle is set to the current
				// angle to make the delta the snap step.
				MouseStartAngle = CurrentAngle;
				RotateGizmo(GetLerpSnapAngle());
			}
		}
    }

    private void Shrink()
    {
        SetTurnFXState(false);
        if (GizmoHandles)
        {
			GizmoRetractSFX.HandleEvent(gameObject);
			iTween.ScaleTo(GizmoHandles, iTween.Hash("scale", Vector3.zero, "time", 0.5f));
        }
    }

    private void Grow()
    {
        if (GizmoHandles)
        {
			GizmoExtendSFX.HandleEvent(gameObject);
            iTween.ScaleTo(GizmoHandles, iTween.Hash("scale", GizmoHandlesBaseScale, "time", 0.5f));
        }
    }

    private float GetMouseToGizmoAngle(Vector2 ScreenPosition)
    {
        // The angle is measured from the gizmo's screen position toward the touch.
        Vector2 GizmoPoint = Camera.main.WorldToScreenPoint(transform.position);
        Vector2 Direction = ScreenPosition - GizmoPoint;
        Direction.Normalize();

        float angle = Mathf.Atan2(Direction.y, Direction.x);
        float degree = Mathf.Rad2Deg * angle;
        return degree;
    }

	//Adds to the angles relative to the current axis of rotation of the gizmo.
	private void AddDeltaAngle(float InDelta)
	{
		switch(RotationAxis)
		{
			case GizmoRotationAxis.X:
			{
				GizmoRotation.x += InDelta;
				break;
			}
			case GizmoRotationAxis.Y:
			{
				GizmoRotation.y += InDelta;
				break;
			}
			case GizmoRotationAxis.Z:
			default:
			{
				GizmoRotation.z += InDelta;
				break;
			}
		}
	}
	
	/// <summary>
	/// Rotates the gizmo with the angle that is given
	/// </summary>
	/// <param name="newAngle">The angle that the gizmo needs to rotate to</param>
    private void RotateGizmo(float newAngle)
    {
        DeltaAngle = newAngle - MouseStartAngle;
		
        // Atan2 returns angles in -180 to 180, so a drag across that boundary would give a jump of
        // nearly 360. Example: from -170 to 170 the delta becomes -20 instead of 340.
        if (MouseStartAngle < -90.0f && newAngle > 90.0f)
        {
            DeltaAngle = -180.0f - MouseStartAngle + (newAngle - 180.0f);
        }
        else if (MouseStartAngle > 90.0f && newAngle < -90.0f)
        {
            DeltaAngle = 180.0f - MouseStartAngle + (newAngle + 180.0f);
        }
		
		// Every 45 degrees of total movement, in either direction, posts one turn sound.
		TriggerRotateSound += Mathf.Abs(DeltaAngle);
		if(TriggerRotateSound >= DEGREES_ROTATED_SOUND_TRIGGER)
		{
			TriggerRotateSound = 0.0f;
			AkSoundEngine.PostEvent("Play_Rubic_Degree_Turn", this.gameObject);
		}
		
		AddDeltaAngle(DeltaAngle);
        transform.Rotate(GetRotationAxis(RotationAxis) * DeltaAngle);
        MouseStartAngle = newAngle;
        SendRotationToReceivers(DeltaAngle);
    }

    private void SendRotationToReceivers(float delta)
    {
		int ReceiverLength = AllReceivers.Length;
        for (int i = 0; i < ReceiverLength; ++i)
        {
            // Clockwise-positive gizmos negate the delta so that receivers see a consistent sign.
            AllReceivers[i].SendRotationInput(this, PositiveRotationDirection == GizmoDirection.CLOCKWISE ? -delta : delta);
        }
    }

    private void SendTouchToReceivers()
    {
        int ReceiverLength = AllReceivers.Length; 
        for (int i = 0; i < ReceiverLength; ++i)
        {
            AllReceivers[i].GizmoTouched(this);
        }
    }

    private void SendStopToReceivers()
    {
        int ReceiverLength = AllReceivers.Length; 
        for (int i = 0; i < ReceiverLength; ++i)
        {
            AllReceivers[i].GizmoStopped(this);
        }
    }
}
