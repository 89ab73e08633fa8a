using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Level-select carousel: planets sit on a helix and scroll by changing CurrentAngle, spiralling in
/// and out on show and hide.
/// </summary>
public class HelixPlanetMenu : MonoBehaviour
{
	public enum HelixMenuState
	{
		STARTUP,
		USERCONTROLLED,
		STOPPED,
		RESET,
		SPIRALOUT,
	}

	// Cached data.
	private List<HelixPlanetData> PlanetLevelData = new List<HelixPlanetData>();

	// State.
	[HideInInspector]
	public HelixMenuState	MenuState;
	private float		CurrentStartupTime;
	private float		CurrentAngle;
	private float		TargetAngle;

	// Touches information.
	private TouchPhaseEnum CurrentTouchPhase;
	private bool MovedDuringTouch;
	private Vector2 TouchCurrentLocation;

	// Planet data information.
	public List<GameObject> PlanetLevels;
	#region Planet data.
	public float Radius = 4.0f;
	public float StartAngle = 180.0f;
	public float StartupTime = 2.0f;
	private float SavedStartupTime;
	public float OffscreenAngle = -1000.0f;
	public float ConstantStartupSpeed = 500.0f;
	public float AngularSpeed = -500.0f;
	public float AngleBetweenPlanets = -90.0f;
	public float HeightBetweenPlanets = 4.0f;
	public int PlanetIndexOffset = -4;
	public bool ReverseRightAndLeft = true;
	public float LerpSpeed = 10f;
	public float SnapLerpSpeed = 5f;
	private float SavedAngle;

	// Process Helix Planet indices.
	private float MaxPlanetHeight;
	private float MinPlanetHeight;
	private bool WrapDownwardPlanetMovement;
	
	private float OriginalOffscreenAngle;
	private float SpiralOutOffset;
	#endregion

	public GameObject LevelSelectMenuObjects;

	void Start()
	{
		// Initial state.
		SetMenuState(HelixMenuState.STOPPED);
		// StartupTime can be bumped in SetupPlanetAndHelixState, so the original is kept to
		// restore once startup ends.
		SavedStartupTime = StartupTime;
		CurrentAngle = OffscreenAngle;
		OriginalOffscreenAngle = OffscreenAngle;
		SetTargetAngle(OffscreenAngle);
		ArrangePlanetsInEditor = false;

		GeneratePlanetLevelData();
		SetupPlanetAndHelixState();
		CalculateHelixExtents();
	}

	public void GeneratePlanetLevelData()
	{
		PlanetLevelData.Clear();
		
		for (int Check = 0; Check < PlanetLevels.Count; Check++)
		{
			if (PlanetLevels[Check] != null)
			{
				HelixPlanetData NewEntry = new HelixPlanetData();
				// With the offset of -4, list entry 0 gets slot -4, entry 4 gets slot 0, and so
				// on.
				NewEntry.PlanetIndex = Check + PlanetIndexOffset;
				NewEntry.PlanetObject = PlanetLevels[Check];

				PlanetLevelData.Add(NewEntry);
			}
		}
	}

	public void SetupPlanetAndHelixState()
	{
		string ProgressionLevelName = DataManager.Inst ? DataManager.Inst.GetProgressionNextLevelName() : string.Empty;

		for(int Check = 0; Check < PlanetLevels.Count; Check++)
		{
			if (PlanetLevels[Check] != null)
			{
				LevelSelectItem LevelItem = PlanetLevels[Check].GetComponent<LevelSelectItem>();
				if (LevelItem)
				{
					if (ProgressionLevelName == LevelItem.LevelFileName)
					{
						// Start at the angle of the next level for progression.
						SavedAngle = GetPlanetTargetAngle(Check + PlanetIndexOffset);
						StartupTime += 0.1f;
					}

					LevelItem.SetLevelState(DataManager.Inst && DataManager.Inst.HasCompletedLevel(LevelItem.LevelFileName));
				}
			}
		}
	}

	void Update()
	{
		if (MenuState == HelixMenuState.RESET)
		{
			return;
		}
		ProcessTouches();
		UpdateCurrentAngle();
		UpdatePlanetLocations();
	}

	private void CalculateHelixExtents()
	{
		int MinIndex = int.MaxValue;
		int MaxIndex = int.MinValue;
		for (int Check = 0; Check < PlanetLevelData.Count; Check++)
		{
			if (PlanetLevelData[Check].PlanetIndex < MinIndex)
			{
				MinIndex = PlanetLevelData[Check].PlanetIndex;
			}
			if (PlanetLevelData[Check].PlanetIndex > MaxIndex)
			{
				MaxIndex = PlanetLevelData[Check].PlanetIndex;
			}
		}

		// Wrap bounds extend 0.9 of a step past the outermost slots; e.g. slots -4..3 with height
		// 4 give -19.6 to 15.6.
		MaxPlanetHeight = (MaxIndex + 0.9f) * HeightBetweenPlanets;
		MinPlanetHeight = (MinIndex - 0.9f) * HeightBetweenPlanets;
	}

	private void UpdateCurrentAngle()
	{
		if (MenuState == HelixMenuState.STARTUP)
		{
			// Curve towards target destination.
			CurrentStartupTime += Time.deltaTime;
			// SmoothStep eases in and out from the offscreen angle; the ratio is capped at 1 so it
			// settles exactly on the target.
			CurrentAngle = Mathf.SmoothStep(OffscreenAngle, TargetAngle, Mathf.Min(1.0f, CurrentStartupTime / StartupTime));

			// If we're close to the target angle now, go into user controlled mode.
			if (Mathf.Abs(TargetAngle - CurrentAngle) < 0.0001f)
			{
				StartupTime = SavedStartupTime;
				SetMenuState(HelixMenuState.USERCONTROLLED);
				// Treats the carousel as untouched so leftover touch state cannot drive it
				// straight after startup.
				CurrentTouchPhase = TouchPhaseEnum.ENDED;
				
				LevelSelectMenuObjects.SetActive(true);
				
				SpiralOutOffset = 0f;
			}
		}
		else if(MenuState == HelixMenuState.SPIRALOUT)
		{
			CurrentStartupTime += Time.deltaTime;
			CurrentAngle = Mathf.SmoothStep(TargetAngle, OffscreenAngle, Mathf.Min(1.0f, CurrentStartupTime / StartupTime));

			// If we're close to the target angle now, go into reset mode.
			if (Mathf.Abs(OffscreenAngle - CurrentAngle) < 0.0001f)
			{
				SetMenuState(HelixMenuState.RESET);
			}
		}
		else if (MenuState == HelixMenuState.STOPPED)
		{
			// Do nothing.
		}
		else
		{
			// Lerp to target destination.
			float Dif = Mathf.Abs(CurrentAngle - TargetAngle);
			// Within 1 degree of the target the angle stops moving, so it can rest up to 1 degree
			// off.
			if ( Dif > 1.0f)
			{
				if (MovedDuringTouch)
				{
					// The snap after release uses the slower SnapLerpSpeed; a live drag follows at
					// LerpSpeed.
					float Lerp = (CurrentTouchPhase == TouchPhaseEnum.ENDED) ? SnapLerpSpeed : LerpSpeed;
					CurrentAngle = Mathf.Lerp(CurrentAngle, TargetAngle, Lerp * Time.deltaTime);
				}
				else if (Dif > 0.01f)
				{
					float Multiplier = (TargetAngle < CurrentAngle) ? -1 : 1;
					// Step size scales with the remaining gap and is clamped, then multiplied by
					// deltaTime again. The speed's size is used, so the default -500 gives 100 to 1250.
					float Angle = Mathf.Clamp(Mathf.Abs(AngularSpeed) * Dif * Time.deltaTime, Mathf.Abs(AngularSpeed) / SnapLerpSpeed, Mathf.Abs(AngularSpeed) * SnapLerpSpeed / 2.0f) * Time.deltaTime;
					if ((Dif - Angle) < 0.0f)
					{
						CurrentAngle += Dif * Multiplier * Time.deltaTime;
					}
					else
					{
						CurrentAngle += Angle * Multiplier;
					}
				}
			}
		}
	}

	private void ProcessTouches()
	{
		if (MenuState == HelixMenuState.USERCONTROLLED)
		{
			if (TouchManager.IsTouchValid(0))
			{
				TouchPhaseEnum CheckPhase = TouchManager.GetTouchPhase(0);
				// A fresh press records the start point; only moves and releases after it apply
				// motion.
				if (CheckPhase == TouchPhaseEnum.BEGAN)
				{
					CurrentTouchPhase = TouchPhaseEnum.BEGAN;
					MovedDuringTouch = false;

					// Set initial position.
					TouchManager.GetTouchPos(0, out TouchCurrentLocation);
				}
				else if (CurrentTouchPhase == TouchPhaseEnum.BEGAN && 
						(CheckPhase == TouchPhaseEnum.ENDED || CheckPhase == TouchPhaseEnum.MOVED))
				{
					if (CheckPhase == TouchPhaseEnum.MOVED)
					{
						MovedDuringTouch = true;
					}

					// Get delta move.
					Vector2 NewPos = Vector2.zero;
					TouchManager.GetTouchPos(0, out NewPos);
					Vector2 Delta = NewPos - TouchCurrentLocation;
					AddDeltaMotion(GetDeltaMovementMagnitude(Delta));
					TouchCurrentLocation = NewPos;

					if (CheckPhase == TouchPhaseEnum.ENDED)
					{
						CurrentTouchPhase = TouchPhaseEnum.ENDED;

						// If we didn't move, see if we selected a planet and snap to it.
						// If we did move, may as well align to the nearest planet.
						if (MovedDuringTouch || AttemptPlanetTapSelect() == false)
						{
							// Rounds the target to the nearest multiple of the planet spacing,
							// e.g. -130 with spacing -90 snaps to -90.
							float SnapAngle = GetSnapAngle(TargetAngle, AngleBetweenPlanets);
							if (Mathf.Abs(SnapAngle - TargetAngle) > 0.01f)
							{
								SetTargetAngle(SnapAngle);
							}
						}
					}
				}
			}
		}
	}

	private float GetSnapAngle(float InAngle, float InSnapAngle)
	{
		return Mathf.Round(InAngle / InSnapAngle) * InSnapAngle;
	}

	/// <summary>
	/// Turns towards the planet the user tapped, if any.
	/// </summary>
	private bool AttemptPlanetTapSelect()
	{
		Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
		RaycastHit[] hitFull = Physics.RaycastAll(ray, Mathf.Infinity);

		foreach(RaycastHit Hit in hitFull)
		{
			LevelSelectItem SelectItem = Hit.collider.gameObject.GetComponentInParent<LevelSelectItem>();
			if (SelectItem)
			{
				// Find planet level data for this planet.
				foreach(HelixPlanetData LevelData in PlanetLevelData)
				{
					if (LevelData.PlanetObject == SelectItem.gameObject)
					{
						SetTargetAngle(GetPlanetTargetAngle(LevelData.PlanetIndex));
						// Returns false even after a hit, so the caller also snaps the new target
						// to the grid.
						return false;
					}
				}
			}
		}
		return false;
	}

	public void ResetHelix()
	{
		SetMenuState(HelixMenuState.RESET);
		GeneratePlanetLevelData();
		SetupPlanetAndHelixState();
		StartCoroutine("ResetCalled");
	}

	private IEnumerator ResetCalled()
	{
		yield return new WaitForSeconds(0.25f);
		// Resets start on the planet at slot -3.
		SavedAngle = GetPlanetTargetAngle(-3);

		SpiralIn();
		CurrentTouchPhase = TouchPhaseEnum.ENDED;
	}

	public void RemovePlanet(GameObject Planet)
	{
		// Detaching the planet also removes it from placement, because UpdatePlanetLocations skips
		// planets with no parent.
		Planet.transform.parent = null;
		Planet.GetComponent<LevelSelectItem>().enabled = false;
		PlanetLevels.Remove(Planet);
		for (int Check = 0; Check < PlanetLevelData.Count; Check++)
		{
			if (PlanetLevelData[Check].PlanetObject == Planet)
			{
				PlanetLevelData.RemoveAt(Check);
				break;
			}
		}
	}

	private float GetPlanetTargetAngle(int InPlanetIndex)
	{
		// The +2 slot shift decides which slot is centred once the carousel turns to this planet.
		return GetSnapAngle(CurrentAngle - GetPlanetAngle(InPlanetIndex + 2), AngleBetweenPlanets);
	}

	private float GetDeltaMovementMagnitude(Vector2 InputDelta)
	{
		// Convert the input delta based upon our dpi and game pixel size.
		InputDelta = InputDelta / (Screen.dpi * SceneManager.Inst.ScreenSizeMultiplier);

		if (ReverseRightAndLeft)
		{
			InputDelta.x = -InputDelta.x;
		}

		float Magnitude = InputDelta.magnitude;
		// We don't do diagonal movement, apply magnitude based on mostly vertical or horizontal movement.
		if (Mathf.Abs(InputDelta.x) > Mathf.Abs(InputDelta.y))
		{
			if (InputDelta.x < 0f)
			{
				Magnitude = -Magnitude;
			}
		}
		else if (InputDelta.y < 0f)
		{
			Magnitude = -Magnitude;
		}

		return Magnitude;
	}

	private void SetMenuState(HelixMenuState InMenuState)
	{
		MenuState = InMenuState;
	}

	public void StopInput()
	{
		SetMenuState(HelixMenuState.STOPPED);
		WrapDownwardPlanetMovement = false;
	}

	public void ResumeInput()
	{
		SetMenuState(HelixMenuState.USERCONTROLLED);
		WrapDownwardPlanetMovement = true;
	}

	public void SpiralIn()
	{
		SetMenuState(HelixMenuState.STARTUP);
		OffscreenAngle = CurrentAngle;
		SetTargetAngle(SavedAngle);

		// Initiate wrapping to keep text on screen.
		WrapDownwardPlanetMovement = true;
		CurrentStartupTime = 0.0f;
	}

	public void SpiralOut()
	{
		SetMenuState(HelixMenuState.SPIRALOUT);
		
		// Only the first spiral-out saves the end angle; later calls reuse it so every spiral-out
		// runs the same distance.
		if(SpiralOutOffset == 0f) // Then this is the first time spiral out is done, to cause a consistent spiral,
		{						 // save the SavedAngle value based off your current location and then calculate it
			SavedAngle = CurrentAngle; // So you can do it again at the same exact rate.
			SpiralOutOffset = OffscreenAngle = SavedAngle + OriginalOffscreenAngle;
			LevelSelectMenuObjects.SetActive(false); //Level Select Menu Objects, (the pause button, and the 'GO!' button)
		}
		else
		{
			OffscreenAngle = SpiralOutOffset;
		}
		
		SetTargetAngle(CurrentAngle);
		CurrentStartupTime = 0f;
		// Disable wrapping for full extent to shine or spin alignment.
		WrapDownwardPlanetMovement = false;
	}

	private void AddDeltaMotion(float InDelta)
	{
		SetTargetAngle(TargetAngle + (InDelta * -AngularSpeed));
	}

	private void SetTargetAngle(float InTargetAngle)
	{
		TargetAngle = InTargetAngle;
	}

	public void UpdatePlanetLocations()
	{
		for(int Check = 0; Check < PlanetLevelData.Count; Check++)
		{
			if (PlanetLevelData[Check].PlanetObject.transform.parent == null)
			{
				continue;
			}

			// Zeroing the world position before setting the local position drops any leftover
			// offset.
			PlanetLevelData[Check].PlanetObject.transform.position = Vector3.zero;
			PlanetLevelData[Check].PlanetObject.transform.localPosition = GetPlanetLocation(PlanetLevelData[Check].PlanetIndex);
		}

		// Process wrap back changes.
		for(int Check = 0; Check < PlanetLevelData.Count; Check++)
		{
			// Planets past the top move down by the list count, and planets below the bottom move
			// up, so the carousel loops endlessly.
			if (MenuState == HelixMenuState.USERCONTROLLED && PlanetLevelData[Check].GetLocalYPosition() > MaxPlanetHeight)
			{
				PlanetLevelData[Check].PlanetIndex -= PlanetLevelData.Count;
			}
			else if (WrapDownwardPlanetMovement && PlanetLevelData[Check].GetLocalYPosition() < MinPlanetHeight)
			{
				PlanetLevelData[Check].PlanetIndex += PlanetLevelData.Count;
			}
		}
	}

	private float GetPlanetAngle(int InPlanetIndex)
	{
		return CurrentAngle + StartAngle + (InPlanetIndex * AngleBetweenPlanets); 
	}

	private Vector3 GetPlanetLocation(int InPlanetIndex)
	{
		Vector3 Result = new Vector3();

		float CalculationAngle = GetPlanetAngle(InPlanetIndex);

		Result.x = Radius * Mathf.Cos(CalculationAngle * Mathf.Deg2Rad);
		Result.z = Radius * Mathf.Sin(CalculationAngle * Mathf.Deg2Rad);
		// Height follows the angle, so each spacing step of rotation climbs one
		// HeightBetweenPlanets.
		Result.y  = HeightBetweenPlanets * (CalculationAngle / AngleBetweenPlanets);

		return Result;
	}

	public bool ArrangePlanetsInEditor = false;

	public void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		for(int Check = 0; Check < PlanetLevels.Count; Check++)
		{
			if (PlanetLevels[Check] != null && Check < PlanetLevels.Count - 1 && PlanetLevels[Check+1] != null)
			{
				Gizmos.DrawLine(PlanetLevels[Check].transform.position, PlanetLevels[Check+1].transform.position);
			}
		}
	}
}
