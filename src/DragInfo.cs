using UnityEngine;

/// <summary>
/// Sent with OnDrag while the touch moves.
/// </summary>
public class DragInfo
{
	public int FingerId;
    public Vector2 ScreenPosition;
}
