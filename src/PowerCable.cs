using UnityEngine;

public class PowerCable : MonoBehaviour
{
    /// <summary>
    /// The animator whose enabled state follows the pole's power.
    /// </summary>
    public AnimateOnToggleables toggleables;

    // Used to turn on/off the powerline based on the state of the power pole
    public virtual void UpdatePowerLines(bool bArePowered)
    {
        // Power only enables or disables the animator component; disabling it runs OnDisable,
        // which turns every segment off.
        toggleables.enabled = bArePowered;
    }

    //Create power lines between the beginning and the end powerpole positions
    public virtual void InitializeNewCable(NavNode StartingNode, NavNode EndingNode)
    {
    }
}
