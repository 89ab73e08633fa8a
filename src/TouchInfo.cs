/*
 * Per-touch state kept by the touch manager: receivers chosen at touch start, phase, drag flag,
 * hit points and screen positions. The constructor leaves Phase unset, so it starts as
 * TouchPhase.Began, the enum's zero value.
 */
using UnityEngine;

public class TouchInfo
{
    public GameObject DragReceiver;
    public GameObject TapReceiver;

    public TouchPhase Phase;

    public int FingerId;

    public bool IsDrag = false;

    public Vector3  DragReceiverHitPosition = Vector3.zero;
    public Vector3  TapReceiverHitPosition = Vector3.zero;

    public Vector2 StartPosition = Vector2.zero;
    public Vector2 CurrentPosition = Vector2.zero;
    public Vector2 DeltaPosition = Vector2.zero;


    public TouchInfo(Vector2 startPosition, int id)
    {
        StartPosition = startPosition;
        CurrentPosition = StartPosition;
        FingerId = id;
    }
}
