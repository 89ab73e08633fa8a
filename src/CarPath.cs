/*
 * Wraps a Spline as a normalized 0 to 1 track and keeps its gates sorted along it. Start converts
 * each gate's world position and clearance into spline terms. GetGates and IsWithinGateClearance
 * then use those values to find the gates on a stretch of travel.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent (typeof (Spline))]
public class CarPath : MonoBehaviour 
{
	public const float MAX_SPLINE_PARAM = 1.0f;
	public const float MIN_SPLINE_PARAM = 0.0f;
	public const int SPLINE_CALC_ITERATIONS = 5;
	public const float SPLINE_STEP = 0.01f;
	
	public List<CarPathGateNode> Gates = new List<CarPathGateNode>();
	public Spline SplinePath;
	
	private void Start()
	{
		if(SplinePath == null)
		{
			SplinePath = GetComponent<Spline>();
		}
		
		// Null entries are removed first so the loop and sort below can read every gate.
		Gates.RemoveAll(delegate ( CarPathGateNode Node){ return Node == null;} );
		
		foreach(CarPathGateNode Gate in Gates)
		{
			Gate.SplinePosition = CalculateSplinePosition(Gate.transform.position);
			// Converts world clearance into a spline fraction: a clearance of 1 on a path 20 long
			// gives 0.05.
			Gate.SplineClearance = Gate.Clearance / SplinePath.Length;
		}
		
		// GetGates walks the list in this order, so it must stay sorted by SplinePosition.
		Gates.Sort(delegate(CarPathGateNode a, CarPathGateNode b){ return a.SplinePosition.CompareTo(b.SplinePosition); });
	}
	
	public float CalculateSplinePosition(Vector3 Position)
	{
		float ClosestParam = SplinePath.GetClosestPointParam(Position, SPLINE_CALC_ITERATIONS, MIN_SPLINE_PARAM, MAX_SPLINE_PARAM, SPLINE_STEP);
		
		return Mathf.Clamp(ClosestParam, MIN_SPLINE_PARAM, MAX_SPLINE_PARAM);
	}

    public float CalculateSplinePosition(Ray ray)
    {
        float ClosestParam = SplinePath.GetClosestPointParamToRay(ray, SPLINE_CALC_ITERATIONS, MIN_SPLINE_PARAM, MAX_SPLINE_PARAM, SPLINE_STEP);

        return Mathf.Clamp(ClosestParam, MIN_SPLINE_PARAM, MAX_SPLINE_PARAM);
    }
	
	public bool IsWithinGateClearance(float SplinePosition, CarPathGateNode Gate)
	{
		// The bounds are strict. For a gate at 0.5 with clearance 0.05, 0.46 counts as inside but
		// 0.45 does not, so a car stopped at the edge is blocked again when it goes forward.
		if(Gate.SplinePosition - Gate.SplineClearance < SplinePosition && 
			SplinePosition < Gate.SplinePosition + Gate.SplineClearance)
		{
			return true;
		}
		
		return false;
	}
	
	public List<CarPathGateNode> GetGates(float from, float to)
	{
		float LowPos = Mathf.Min(from, to);
		float HighPos = Mathf.Max(from, to);
		
		List<CarPathGateNode> BetweenGates = new List<CarPathGateNode>();
		int i = 0;
		
		// Skips gates whose clearance zone ends at or below the range, then collects gates until
		// one's zone starts at or above it. With gates at 0.2, 0.5 and 0.8, clearance 0.05, and a
		// move from 0.6 to 0.3, only the gate at 0.5 is returned.
		for(; i < Gates.Count && Gates[i].SplinePosition + Gates[i].SplineClearance <= LowPos; ++i) {}
		for(; i < Gates.Count && Gates[i].SplinePosition - Gates[i].SplineClearance < HighPos; ++i)
		{
			BetweenGates.Add(Gates[i]);
		}
		
		if (from > to)
		{
			// Reversed for backward travel so the nearest gate still comes first.
			BetweenGates.Reverse();
		}
		return BetweenGates;
	}
	
	public Vector3 GetPositionOnSpline(float SplinePosition)
	{
		return SplinePath.GetPositionOnSpline(SplinePosition);
	}
	
	public Quaternion GetOrientationOnSpline(float SplinePosition)
	{
		return SplinePath.GetOrientationOnSpline(SplinePosition);
	}
}
