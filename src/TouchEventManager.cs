/*
 * Turns mouse or touch input into the messages OnDragStart, OnDrag, OnDragEnd and OnTap, sent to
 * objects in the scene. Each frame, unless the game is paused, it updates one TouchInfo per
 * finger, with the mouse counting as finger 0. It then sends messages based on each touch's phase
 * and drops the touches that have ended. Receivers are chosen only when a touch begins, by
 * raycasting its start position separately against the drag and tap layer masks. Once a touch
 * moves farther than StartDragDistance from its start, it becomes a drag and loses its tap
 * receiver.
 */
using UnityEngine;
using System.Collections.Generic;

public class TouchEventManager : MonoBehaviour
{
    const int MOUSE_TOUCH_ID = 0;

    /// <summary>
    /// Drag threshold in inches. Awake converts it to pixels when the screen reports a DPI;
    /// otherwise the 5-pixel default stays. At 320 dpi, 0.03125 inches becomes 10 pixels.
    /// </summary>
    public float StartDragDistanceInInches = 0.03125f;
    public float StartDragDistance = 5f;
    /// <summary>
    /// A value of -1 sets every bit, so by default every layer is tested.
    /// </summary>
    public LayerMask DragMessageLayers = -1;
    public LayerMask TapMessageLayers = -1;

    /// <summary>
    /// Keyed by finger id. An entry lives from the first frame of its touch until the frame its end
    /// message is sent.
    /// </summary>
    Dictionary<int, TouchInfo> Touches = new Dictionary<int, TouchInfo>();


    void Awake()
    {
        if (Screen.dpi > 0)
        {
            StartDragDistance = Screen.dpi * StartDragDistanceInInches;
        }
    }

    void Update()
    {
        if (!LevelManager.isGamePaused())
        {
            // Mouse input is used in the editor and on every platform other than the Android and
            // iOS players.
            if (Application.isEditor || (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer))
            {
                ProcessMouseInput();
            }
            else
            {
                ProcessTouchInput();
            }

            // Messages are sent before ended touches are cleared, so each ended touch gets its end
            // and tap messages exactly once.
            SendTouchMessages();

            ClearEndedTouches();
        }
    }

    void UpdateTouchPosition(TouchInfo touch, Vector2 position)
    {
        // Delta and phase are recomputed from the last stored position, so a touch that has not
        // moved since the last frame reads as Stationary.
        touch.DeltaPosition = position - touch.CurrentPosition;
        touch.CurrentPosition = position;

        if (touch.DeltaPosition.sqrMagnitude > 0)
        {
            touch.Phase = TouchPhase.Moved;
        }
        else
        {
            touch.Phase = TouchPhase.Stationary;
        }

        if (!touch.IsDrag)
        {
            // Squared distances are compared to avoid a square root. With a 5-pixel threshold, a
            // move of (3,4) gives 25, which is not above 25, so the touch stays a tap. A move of
            // (4,4) gives 32 and makes it a drag.
            if ((touch.CurrentPosition - touch.StartPosition).sqrMagnitude > (StartDragDistance * StartDragDistance))
            {
                // Clearing the tap receiver means a touch that became a drag can never fire OnTap.
                touch.TapReceiver = null;
                touch.IsDrag = true;
            }
        }
    }

    void ProcessTouchInput()
    {
        for (int i = 0; i < Input.touches.Length; ++i)
        {
            Touch touch = Input.GetTouch(i);
            int id = touch.fingerId;

            if (Touches.ContainsKey(id))
            {
                // Skip touches that already ended and have not been cleared yet
                if (touch.phase == TouchPhase.Began)
                {
                    // Skip ended touches 
                    continue;
                }
            }
            else
            {
                // The new TouchInfo's phase is the enum's zero value, TouchPhase.Began, so
                // SendTouchMessages sends its drag start this same frame.
                Touches.Add(id, new TouchInfo(touch.position, id));
            }

            TouchInfo info = Touches[id];

            // For Began, only the receivers need finding, because the stored phase already reads
            // Began from construction.
            switch (touch.phase)
            {
                case TouchPhase.Began:
                    FindTouchReceivers(info);
                    break;
                case TouchPhase.Moved:
                case TouchPhase.Stationary:
                    UpdateTouchPosition(info, touch.position);
                    break;
                case TouchPhase.Ended:
                case TouchPhase.Canceled:
                    // Canceled is treated as Ended, so a cancelled touch still sends OnDragEnd
                    // and, if it never became a drag, OnTap.
                    info.Phase = TouchPhase.Ended;
                    break;
            }
        }
    }

    void ProcessMouseInput()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Only one mouse touch is tracked at a time; a press while one is tracked is ignored.
            if (Touches.Count == 0)
            {
                Vector2 mousePosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

                TouchInfo info = new TouchInfo(mousePosition, MOUSE_TOUCH_ID);
                FindTouchReceivers(info);
                Touches.Add(MOUSE_TOUCH_ID, info);
            }
        }
        else if (Input.GetMouseButton(0))
        {
            // While the button is held, the single tracked entry is the mouse touch.
            if (Touches.Count == 1)
            {
                TouchInfo info = Touches[MOUSE_TOUCH_ID];
                Vector2 mousePosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                UpdateTouchPosition(info, mousePosition);
            }
        }
        else if (Touches.Count == 1)
        {
            // The button is up: the tracked mouse touch ends this frame.
            TouchInfo info = Touches[MOUSE_TOUCH_ID];
            info.Phase = TouchPhase.Ended;
        }
    }

    void FindTouchReceivers(TouchInfo touch)
    {
        RaycastHit hit;

        if (FindTouchHit(touch, DragMessageLayers, out hit))
        {
            touch.DragReceiver = GetHitGameObject(hit);
            touch.DragReceiverHitPosition = hit.point;
        }

        if (FindTouchHit(touch, TapMessageLayers, out hit))
        {
            touch.TapReceiver = GetHitGameObject(hit);
            touch.TapReceiverHitPosition = hit.point;
        }
    }

    bool FindTouchHit(TouchInfo touch, LayerMask mask, out RaycastHit TouchHit)
    {
        bool hitFound = false;

        // The ray always starts from the start position, so receivers reflect where the touch
        // first landed, not where it is now.
        Ray ray = Camera.main.ScreenPointToRay(touch.StartPosition);

        // Collects every hit along the ray, not only the nearest, so cloaks and priorities can be
        // weighed.
        RaycastHit[] hits = Physics.RaycastAll(ray, float.PositiveInfinity, mask.value);

        if (hits.Length > 0)
        {
            // For now, only objects with the TouchCloak component can set the TouchCloakingDistance

            bool isCloaked = false;
            float touchCloakingDistance = -1;

            foreach (RaycastHit hit in hits)
            {
                // The nearest cloaking hit is used, as RaycastAll does not sort by distance.
                if (GetHitGameObject(hit).GetComponent<TouchCloak>() && (!isCloaked || hit.distance < touchCloakingDistance))
                {
                    isCloaked = true;
                    touchCloakingDistance = hit.distance;
                }
            }

            float distance = float.PositiveInfinity;
            int priority = int.MinValue;

            // TouchHit needs a value before the method returns. If every hit lies beyond a cloak,
            // hitFound stays false and callers ignore this placeholder.
            TouchHit = hits[0];

            foreach (RaycastHit hit in hits)
            {
                // With a cloak present, only hits strictly nearer than the nearest cloak are
                // eligible, which also excludes the cloak itself. With a cloak at 5 and objects at
                // 3 and 8, only the one at 3 passes.
                if (!isCloaked || (isCloaked && hit.distance < touchCloakingDistance))
                {
                    TouchPriority tp = GetHitGameObject(hit).GetComponent<TouchPriority>();
                    // Objects without TouchPriority count as 0. Starting from int.MinValue lets
                    // the first eligible hit always win. A priority-2 hit at distance 10 beats a
                    // priority-0 hit at distance 1.
                    int hitPriority = tp ? tp.Priority : 0;

                    // Higher priority wins, and the nearer hit breaks ties.
                    if (hitPriority > priority || (hitPriority == priority && hit.distance < distance))
                    {
                        distance = hit.distance;
                        priority = hitPriority;
                        TouchHit = hit;

                        hitFound = true;
                    }
                }
            }
        }
        else
        {
            TouchHit = new RaycastHit();
        }

        return hitFound;
    }

    void ClearEndedTouches()
    {
        // Keys are collected first because removing from a Dictionary while enumerating it throws.
        List<int> endedTouches = new List<int>();

        foreach (KeyValuePair<int, TouchInfo> touch in Touches)
        {
            if (touch.Value.Phase == TouchPhase.Ended)
            {
                endedTouches.Add(touch.Key);
            }
        }

        foreach (int key in endedTouches)
        {
            Touches.Remove(key);
        }
    }

    void SendTouchMessages()
    {
        foreach (KeyValuePair<int, TouchInfo> touchPair in Touches)
        {
            // Each touch gets at most one kind of message per frame: start, end (plus a tap if it
            // never became a drag), or drag. A drag that is Stationary still receives OnDrag every
            // frame.
            if (touchPair.Value.Phase == TouchPhase.Began)
            {
                SendDragStartMessage(touchPair.Value);
            }
            else if (touchPair.Value.Phase == TouchPhase.Ended)
            {
                SendDragEndMessage(touchPair.Value);

                // Tap?
                if(!touchPair.Value.IsDrag)
                {
                    SendTapMessage(touchPair.Value);
                }
            }
            else if (touchPair.Value.IsDrag)
            {
                SendDragMessage(touchPair.Value);
            }
        }
    }

    void SendDragStartMessage(TouchInfo touch)
    {
        // A touch that hit nothing on the drag layers sends no drag messages. DontRequireReceiver
        // lets a receiver lack the handler without an error being logged.
        if (touch.DragReceiver)
        {
            DragStartInfo dragInfo = new DragStartInfo();
            dragInfo.FingerId = touch.FingerId;
            // On a touch's first frame the current position equals the start position.
            dragInfo.ScreenPosition = touch.CurrentPosition;
            dragInfo.WorldPosition = touch.DragReceiverHitPosition;

            touch.DragReceiver.SendMessage("OnDragStart", dragInfo, SendMessageOptions.DontRequireReceiver);
        }
    }

    void SendDragMessage(TouchInfo touch)
    {
        if (touch.DragReceiver)
        {
            DragInfo dragInfo = new DragInfo();
            dragInfo.FingerId = touch.FingerId;
            dragInfo.ScreenPosition = touch.CurrentPosition;

            touch.DragReceiver.SendMessage("OnDrag", dragInfo, SendMessageOptions.DontRequireReceiver);
        }
    }

    void SendDragEndMessage(TouchInfo touch)
    {
        if (touch.DragReceiver)
        {
            DragEndInfo dragInfo = new DragEndInfo();
            dragInfo.FingerId = touch.FingerId;
            dragInfo.ScreenPosition = touch.CurrentPosition;

            touch.DragReceiver.SendMessage("OnDragEnd", dragInfo, SendMessageOptions.DontRequireReceiver);
        }
    }

    void SendTapMessage(TouchInfo touch)
    {
        if (touch.TapReceiver)
        {

            TapInfo tapInfo = new TapInfo();
            // Taps report where the touch started, while drag messages report its current
            // position.
            tapInfo.ScreenPosition = touch.StartPosition;
            tapInfo.WorldPosition = touch.TapReceiverHitPosition;

            touch.TapReceiver.SendMessage("OnTap", tapInfo, SendMessageOptions.DontRequireReceiver);
        }
    }

    GameObject GetHitGameObject(RaycastHit Hit)
    {
        // A collider on a rigidbody resolves to the rigidbody's object, so a compound body acts as
        // one receiver. The result is null only when the hit has neither.
        if (Hit.rigidbody)
        {
            return Hit.rigidbody.gameObject;
        }
        else if (Hit.collider)
        {
            return Hit.collider.gameObject;
        }

        return null;
    }
}
