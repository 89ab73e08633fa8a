using UnityEngine;

/// <summary>
/// Phase of a touch as TouchManager reports it, for fingers and the mouse alike.
/// </summary>
public enum TouchPhaseEnum
{
    BEGAN,
    MOVED,
    STATIONARY,
    ENDED,
    CANCELED,
    NONE
}

/// <summary>
/// Reads a finger, or the mouse in the editor and on anything that is not Android or iPhone, the
/// same way TouchEventManager does. The mouse is touch index 0.
/// </summary>
public static class TouchManager
{
    static int _mouseFrame = -1;
    static Vector3 _mouseThisFrame;
    static Vector3 _mouseLastFrame;

    static bool UseMouse()
    {
        return Application.isEditor || (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer);
    }

    public static bool IsTouchHappening()
    {
        if (UseMouse())
        {
            return Input.GetMouseButton(0) || Input.GetMouseButtonUp(0);
        }

        return Input.touchCount > 0;
    }

    public static bool IsTouchValid(int index)
    {
        if (UseMouse())
        {
            return index == 0 && IsTouchHappening();
        }

        return index >= 0 && index < Input.touchCount;
    }

    public static TouchPhaseEnum GetTouchPhase(int index)
    {
        if (!IsTouchValid(index))
        {
            return TouchPhaseEnum.NONE;
        }

        if (UseMouse())
        {
            // The mouse has no phase of its own: it moved when it is elsewhere than last frame.
            if (_mouseFrame != Time.frameCount)
            {
                _mouseFrame = Time.frameCount;
                _mouseLastFrame = Input.GetMouseButtonDown(0) ? Input.mousePosition : _mouseThisFrame;
                _mouseThisFrame = Input.mousePosition;
            }

            if (Input.GetMouseButtonDown(0))
                return TouchPhaseEnum.BEGAN;
            if (Input.GetMouseButtonUp(0))
                return TouchPhaseEnum.ENDED;
            return _mouseThisFrame != _mouseLastFrame ? TouchPhaseEnum.MOVED : TouchPhaseEnum.STATIONARY;
        }

        switch (Input.GetTouch(index).phase)
        {
            case TouchPhase.Began:
                return TouchPhaseEnum.BEGAN;
            case TouchPhase.Moved:
                return TouchPhaseEnum.MOVED;
            case TouchPhase.Stationary:
                return TouchPhaseEnum.STATIONARY;
            case TouchPhase.Ended:
                return TouchPhaseEnum.ENDED;
            default:
                return TouchPhaseEnum.CANCELED;
        }
    }

    public static bool GetTouchPos(int index, out Vector2 position)
    {
        if (UseMouse())
        {
            position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            return index == 0;
        }

        if (index >= 0 && index < Input.touchCount)
        {
            position = Input.GetTouch(index).position;
            return true;
        }

        position = Vector2.zero;
        return false;
    }
}
