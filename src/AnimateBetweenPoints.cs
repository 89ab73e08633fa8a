using UnityEngine;
using System;
using System.Collections;
using Object = UnityEngine.Object;


/// <summary>
/// This class moves this obj from the StartPoint to the EndPoint, pauses, and repeats.
/// </summary>
public class AnimateBetweenPoints : MonoBehaviour
{
	public GameObject StartPoint;
	public GameObject EndPoint;
	public iTween.EaseType EasingType = iTween.EaseType.easeOutCubic;
	public float AnimateTimeLength = 1f;
	public bool AnimateAroundWorld;
	public float PauseTimeLength = 0.2f;
	public float StartingT = 0.0f;
	public float EndingT = 1.0f;

	void Start()
	{
		StartTween();
	}

	/// <summary>
	/// Runs a iTween from StartingT to EndingT.
	/// </summary>
	void StartTween()
	{
		// The tween drives only the scalar t, and OnTweenUpdate turns it into a position, so
		// moving StartPoint or EndPoint during a cycle takes effect on the next update.
		iTween.ValueTo(gameObject, iTween.Hash("from", StartingT, "to", EndingT,"time", AnimateTimeLength, "onupdate", "OnTweenUpdate", "oncomplete", "OnTweenComplete", "easetype", EasingType));
	}


	/// <summary>
	/// Tween is updating, so lets move to the matching point between StartPoint and EndPoint.
	/// </summary>
	/// <param name="t"></param>
	private void OnTweenUpdate(float t)
	{
		// Without a world this falls back to a straight line, even with AnimateAroundWorld set.
		if (AnimateAroundWorld && LevelManager.Inst.world != null)
		{
			Vector3 WorldCenter = LevelManager.Inst.world.transform.position;
			Vector3 StartVector = StartPoint.transform.position - WorldCenter;
			Vector3 EndVector = EndPoint.transform.position - WorldCenter;
			float StartVectorMagnitude = StartVector.magnitude;
			float EndVectorMagnitude = EndVector.magnitude;
			float CurrentMagnitude = Mathf.Lerp(StartVectorMagnitude, EndVectorMagnitude, t);
			// Direction is slerped and radius lerped separately, so the path arcs around the world
			// center rather than cutting through it. Radii 10 and 12 at t = 0.5 give radius 11.
			Vector3 CurrentPosition = Vector3.Slerp(StartVector.normalized, EndVector.normalized, t) * CurrentMagnitude;
			transform.position = WorldCenter + CurrentPosition;
		}
		else
		{
			transform.position = Vector3.Lerp(StartPoint.transform.position, EndPoint.transform.position, t);
		}
	}

	/// <summary>
	/// Tween is complete. Start a coroutine that waits for PauseTimeLength seconds and then restarts this tween.
	/// </summary>
	private void OnTweenComplete()
	{
		// Each completed tween starts the next cycle, which makes the loop endless.
		StartCoroutine(PauseAndRestartTween());
	}

	/// <summary>
	/// Coroutine waiting PauseTimeLength seconds, then calling startTween
	/// </summary>
	/// <returns>The and restart tween.</returns>
	private IEnumerator PauseAndRestartTween ()
	{
		// The pause uses scaled time.
		yield return new WaitForSeconds(PauseTimeLength);
		StartTween();
	}
}
