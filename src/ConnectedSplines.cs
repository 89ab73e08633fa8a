using UnityEngine;

//BranchingSpline, serves the same purpose like BranchingBezierCurve.

/// <summary>
/// Specifies a spline and a direction.
/// </summary>
[System.Serializable]
public class BranchingSplinePath{
	
	/// <summary>
	/// The spline.
	/// </summary>
	public Spline spline;
	
	/// <summary>
	/// The direction. Either forwards or backwards.
	/// </summary>
	public Direction direction;
	
	/// <summary>
	/// Direction enum.
	/// </summary>
	public enum Direction{
		/// <summary>
		/// Forwards is value 0, so new or default instances travel forwards. Reordering changes
		/// saved values.
		/// </summary>
		Forwards,
		Backwards
	}
	
	/// <summary>
	/// Initializes a new instance of the <see cref="BranchingSplinePath"/> class.
	/// </summary>
	protected BranchingSplinePath(){
		// Leaves no spline and travels forwards.
		spline = null;
		direction = Direction.Forwards;
	}
	
	/// <summary>
	/// Initializes a new instance of the <see cref="BranchingSplinePath"/> class.
	/// </summary>
	/// <param name='spline'>
	/// Spline.
	/// </param>
	public BranchingSplinePath(Spline spline){
		// A path given only a spline travels forwards.
		this.spline = spline;
		this.direction = Direction.Forwards;
	}
	
	/// <summary>
	/// Initializes a new instance of the <see cref="BranchingSplinePath"/> class.
	/// </summary>
	/// <param name='spline'>
	/// Spline.
	/// </param>
	/// <param name='direction'>
	/// Direction.
	/// </param>
	public BranchingSplinePath(Spline spline, Direction direction){
		this.spline = spline;
		this.direction = direction;
	}
}

/// <summary>
/// A spline with a parameter position on it and a travel direction. A new instance starts at
/// parameter 0, forwards, with no spline.
/// </summary>
[System.Serializable]
public class BranchingSplineParameter : BranchingSplinePath{
	
	/// <summary>
	/// The parameter.
	/// </summary>
	public float parameter = 0;
	
	/// <summary>
	/// Returns whether the direction is forwards.
	/// </summary>
	/// <value>
	/// <c>true</c> if forward; otherwise, <c>false</c>.
	/// </value>
	public bool Forward{
		get{
			// Derived from direction each time. Change direction to change it.
			return direction == Direction.Forwards;
		}
	}
	
	/// <summary>
	/// Initializes a new instance of the <see cref="BranchingSplineParameter"/> class.
	/// </summary>
	public BranchingSplineParameter(){
		spline = null;
		parameter = 0;
		direction = Direction.Forwards;
	}
	
	/// <summary>
	/// Initializes a new instance of the <see cref="BranchingSplineParameter"/> class.
	/// </summary>
	/// <param name='spline'>
	/// Spline.
	/// </param>
	/// <param name='parameter'>
	/// Parameter.
	/// </param>
	public BranchingSplineParameter(Spline spline, float parameter){
		this.spline = spline;
		this.parameter = parameter;
		// The two-argument form always travels forwards.
		this.direction = Direction.Forwards;
	}
	
	/// <summary>
	/// Initializes a new instance of the <see cref="BranchingSplineParameter"/> class.
	/// </summary>
	/// <param name='spline'>
	/// Spline.
	/// </param>
	/// <param name='parameter'>
	/// Parameter.
	/// </param>
	/// <param name='forward'>
	/// Forward.
	/// </param>
	public BranchingSplineParameter(Spline spline, float parameter, bool forward){
		this.spline = spline;
		this.parameter = parameter;
		// True maps to Forwards, false to Backwards.
		this.direction = forward ? Direction.Forwards : Direction.Backwards;
	}
}
