/// <summary>
/// Something that can be switched on and off.
/// </summary>
public interface IToggleable
{
    bool isOn { get; }
    void On();
    void Off();
    void SetOn(bool isOnFlag);
    void Toggle();
}
