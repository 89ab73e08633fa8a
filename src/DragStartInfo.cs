/*
 * Data sent with OnDragStart: finger, screen position and raycast hit point.
 */
using UnityEngine;

public class DragStartInfo
{
	public int FingerId;
	public Vector3 WorldPosition;
    public Vector2 ScreenPosition;
}
