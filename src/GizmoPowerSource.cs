/// <summary>
/// Power source for Gizmo's
/// </summary>
[UnityEngine.RequireComponent(typeof(BELMETOGizmo))]
public class GizmoPowerSource : PowerSource
{
    private BELMETOGizmo Gizmo;
    public override void Start()
    {
        // The gizmo is looked up before base.Start, so the power handlers below have it.
        Gizmo = GetComponent<BELMETOGizmo>();
        base.Start();

    }

    /// <summary>
    /// Losing power deactivates the gizmo and gaining power activates it, each after the base
    /// handler has run.
    /// </summary>
    public override void OnPoweredOff()
    {
        base.OnPoweredOff();
        Gizmo.DeactivateGizmo();
    }

    public override void OnPoweredOn()
    {
        base.OnPoweredOn();
        Gizmo.ActivateGizmo();
    }
}
