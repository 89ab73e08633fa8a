using UnityEngine;

/// <summary>
/// This component will apply a gravity force to the rigid body. The gravity force addresses the center of the spline and is calculated
/// by the newton's gravity law.
/// </summary>
[AddComponentMenu("SuperSplines/Animation/Gravity Animator")]
public class SplineGravitySimulator : MonoBehaviour {

	/// <summary>
	/// The spline.
	/// </summary>
	public Spline spline;
	
	/// <summary>
	/// Gravity constant.
	/// </summary>
	public float gravityConstant = 9.81f;
	
	/// <summary>
	/// Number of chunks the spline gets split into, by getting the position of the closest point.
	/// Important: the higher this value gets, the better the accuracy, but the more performance will be used.
	/// </summary>
	public int iterations = 5;
	
	/// <summary>
	/// Turns off world gravity so only the spline pull moves the body. A Rigidbody must exist by
	/// Start.
	/// </summary>
	void Start () {
		
		//Disable Gravity so not inituitive setup can be used.
		gameObject.rigidbody.useGravity = false;
		
	}
	
	void FixedUpdate () {
		
		//Check if everything is there
		if (rigidbody  == null || spline == null) return;
		
		// The pull points at the nearest spline point, which moves as the body moves.
		Vector3 center = spline.GetPositionOnSpline(spline.GetClosestPointParam(rigidbody.position, iterations, 0, 1, 0.01f));
		
		Vector3 force = (center - rigidbody.position);
		// force times |force|^-3 is the direction divided by distance squared. At distance 2 the
		// pull is gravityConstant * mass / 4.
		Vector3 finalForce = force * Mathf.Pow(force.magnitude, -3) * gravityConstant * rigidbody.mass;
		
		rigidbody.AddForce(finalForce);
	}
}
