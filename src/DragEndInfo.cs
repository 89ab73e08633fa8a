/*
 * Data sent with OnDragEnd: which finger ended and its screen position.
 */
using UnityEngine;

public class DragEndInfo
{
	public int FingerId;
    public Vector2 ScreenPosition;
}
