/*
 * Data sent with OnTap: start screen position and raycast hit point.
 */
using UnityEngine;

public class TapInfo
{
    public Vector3 WorldPosition;
    public Vector2 ScreenPosition;
}
