/*
 * Gizmo listener base; each callback does nothing unless a subclass overrides it.
 */
using UnityEngine;

public abstract class GizmoReceiver : MonoBehaviour
{
	public virtual void GizmoTouched(BELMETOGizmo gizmo)
	{
	}

	public virtual void GizmoStopped(BELMETOGizmo gizmo)
	{
	}

	public virtual void SendRotationInput(BELMETOGizmo gizmo, float delta)
	{
	}
}
