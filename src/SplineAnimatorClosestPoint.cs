using UnityEngine;

/// <summary>
/// This component will move a game object along a spline respecting the closest points on the spline to the target object's position.
/// </summary>
[AddComponentMenu("SuperSplines/Animation/Closest Point Animator")]
public class SplineAnimatorClosestPoint : MonoBehaviour {
	
	/// <summary>
	/// The spline to animate.
	/// </summary>
	public Spline spline;
	
	/// <summary>
	/// The target the game object will respect.
	/// </summary>
	public Transform target;
	
	/// <summary>
	/// A static offset.
	/// </summary>
	public float offset = 0f;
	
	/// <summary>
	/// How should the game object behave, if it reaches a spline's end.
	/// </summary>
	public WrapMode wMode = WrapMode.Clamp;
	
	/// <summary>
	/// Number of chunks the spline gets split into, by getting the position of the closest point.
	/// Important: the higher this value gets, the better the accuracy, but the more performance will be used.
	/// </summary>
	public int iterations = 5;
	
	/// <summary>
	/// Number of chunks used, to get the position with the specified accuracy.
	/// Important: the higher this value gets, the better the accuracy, but the more performance will be used.
	/// </summary>
	public float diff = 0.5f;
	
	/// <summary>
	/// Each frame, snaps to the spline point closest to target, shifted by offset. Example: closest
	/// 0.9 plus offset 0.2 is 1.1. Clamp gives 1.0, Loop gives 0.1, PingPong gives 0.9.
	/// </summary>
	void Update () {
		
		if (target == null || spline == null) return;
		
		//Get The closest point
		float p = WrapValue(spline.GetClosestPointParam(target.position, iterations, 0, 1, diff) + offset, 0, 1, wMode);
		
		//Apply orientation
		gameObject.transform.position = spline.GetPositionOnSpline(p);
		gameObject.transform.rotation = spline.GetOrientationOnSpline(p);
	}
	
	/// <summary>
	/// Maps v into [start, end] according to the mode. Modes not listed, such as Once, return v
	/// unchanged.
	/// </summary>
	private float WrapValue(float v, float start, float end, WrapMode wMode){
		switch (wMode){
			case WrapMode.ClampForever:
			case WrapMode.Clamp:
				return Mathf.Clamp(v, start,  end);
			case WrapMode.Default:
			case WrapMode.Loop:
				return Mathf.Repeat(v, end-start) + start;
			case WrapMode.PingPong:
				return Mathf.PingPong(v, end-start) + start;
		}
		return v;
	}
}
