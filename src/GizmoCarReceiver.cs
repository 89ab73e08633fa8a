/*
 * Forwards touch, stop and rotation callbacks unchanged to the GizmoCarController on the same
 * object, fetched once in Start; RequireComponent keeps that controller present.
 */
using UnityEngine;

[RequireComponent(typeof(GizmoCarController))]
public class GizmoCarReceiver : GizmoReceiver {
    private GizmoCarController gizmoCar;

    void Start() {
        gizmoCar = GetComponent<GizmoCarController>();
    }

    public override void SendRotationInput(BELMETOGizmo gizmo, float delta) {
        gizmoCar.SendRotationInput(gizmo, delta);
    }

    public override void GizmoTouched(BELMETOGizmo gizmo) {
        gizmoCar.GizmoTouched(gizmo);
    }

    public override void GizmoStopped(BELMETOGizmo gizmo) {
        gizmoCar.GizmoStopped(gizmo);
    }
}
