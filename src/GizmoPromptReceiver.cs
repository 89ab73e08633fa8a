/*
 * Relays rotation input to each GizmoPrompt on this object, gathered in Start; touch and stop keep
 * the base's empty handlers.
 */
using UnityEngine;

[RequireComponent(typeof(GizmoPrompt))]
public class GizmoPromptReceiver : GizmoReceiver 
{
    GizmoPrompt[] gizmoPrompts;

    void Start() 
    {
        gizmoPrompts = GetComponents<GizmoPrompt>();
    }

    public override void SendRotationInput(BELMETOGizmo gizmo, float delta) 
    {
        foreach (GizmoPrompt gizmoPrompt in gizmoPrompts) 
        {
            gizmoPrompt.SendRotationInput(gizmo, delta);
    	}
	}
}
