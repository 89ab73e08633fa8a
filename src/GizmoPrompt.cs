/*
 * Completes once the summed rotation deltas sent by the gizmo exceed RotationThreshold, and the
 * sum is cleared when the prompt ends.
 */
using UnityEngine;

public class GizmoPrompt : Prompt 
{

	float CumulativeRotation;
	public float RotationThreshold = 90;

	public override void EndPrompt ()
	{
		base.EndPrompt ();

		CumulativeRotation = 0;
	}

	public override bool IsCompleted ()
	{
		return CumulativeRotation > RotationThreshold;
	}

	public void SendRotationInput (BELMETOGizmo gizmo, float delta)
	{
		// Direction is ignored: deltas of +45 then -50 add up to 95, which passes the default
		// threshold of 90.
		CumulativeRotation += Mathf.Abs(delta);
	}

}
