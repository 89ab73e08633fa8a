using UnityEngine;

public class NavigatePlayer : MonoBehaviour
{
    [Tooltip("Optionally specify the explicit destination to navigate the player to.")]
    public NavNode Destination;

    /// <summary>
    /// Destination may be null; the player then uses the tap position.
    /// </summary>
    public void OnTap(TapInfo tapInfo)
    {
        // Navigate the player to the tap position
        LevelManager.Inst.PlayerInst.AttemptToNavigateTo(tapInfo.WorldPosition, Destination);
    }
}
