using UnityEngine;

/// <summary>
/// This component will move a game object along a spline. A custom value can be set in the spline inspector, whereas the value
/// will effect the object in another way.
/// This component watches the value and  changes a shader property linear between the two objects (red -> blue).
/// </summary>
[AddComponentMenu("")]
[RequireComponent(typeof(MeshRenderer))]
public class SplineAnimatorCustomValue : MonoBehaviour {
	
	/// <summary>
	/// The spline to animate.
	/// </summary>
	public Spline spline;
	
	/// <summary>
	/// Speed the object moves along the spline.
	/// </summary>
	public float speed = 1f;
	
	/// <summary>
	/// The passed time.
	/// </summary>
	public float passedTime = 0f;
	
	/// <summary>
	/// A static offset.
	/// </summary>
	public float offSet = 0f;
	
	/// <summary>
	/// How should the game object behave, if it reaches a spline's end.
	/// </summary>
	public WrapMode wrapMode = WrapMode.Clamp;
	
	/// <summary>
	/// passedTime grows by speed per second, so with speed 1 the object crosses the 0 to 1
	/// parameter range in one second.
	/// </summary>
	void Update () {
		
		passedTime += Time.deltaTime * speed;
		float p = WrapValue(passedTime + offSet, 0, 1, wrapMode);

        float myValue = spline.GetCustomValueOnSpline(p);
		
		gameObject.transform.position = spline.GetPositionOnSpline(p);
		gameObject.transform.rotation = spline.GetOrientationOnSpline(p);

        // Blends linearly: custom value 0 is red, 1 is blue, 0.5 gives (0.5, 0, 0.5). Accessing
        // material gives this renderer its own material instance.
        renderer.material.color = Color.red * (1.0f - myValue) + Color.blue * myValue;
	}
	
	/// <summary>
	/// Maps v into [start, end]. Modes not listed return v unchanged.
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
