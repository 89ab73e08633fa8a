/// <summary>
/// Power source for doors
/// </summary>
[UnityEngine.RequireComponent(typeof(DoorNode))]
public class DoorPowerSource : PowerSource
{
    private DoorNode _door;

    public override void Start()
    {
        // The DoorNode is fetched before base.Start runs, so the reference is already set when the
        // power handlers use it.
        _door = GetComponent<DoorNode>();
        base.Start();
    }

    /// <summary>
    /// Power on asks the door to open and power off asks it to close, each after the base handler.
    /// </summary>
    public override void OnPoweredOn()
    {
        base.OnPoweredOn();
        _door.RequestOpen();
    }

    public override void OnPoweredOff()
    {
        base.OnPoweredOff();
        _door.RequestClose();
    }
}
