/*
 * Lets a carried lever item switch its power with a touch drag instead of on placement.
 * OnDragStart and OnDragEnd record touch 0, and a long enough drag pulls the CarbonCapture lever
 * and starts a coroutine that applies the toggled power state after powerAfterLeverDelay. Dragging
 * is allowed only once the item has power outputs, checked in Start and on placement, and pickup
 * clears it.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(CarbonCapture))]
public class CarbonCapturePowerSource : ItemPowerSource
{
    private CarbonCapture _carbonCapture;
    private bool _allowDrag;

    private Vector2 _dragStartPos = new Vector2();
    private Vector2 _dragEndPos = new Vector2();
    private float minDraggedThreshold = 0.15f;

    public float powerAfterLeverDelay = 0.5f;
    private Coroutine _powerDelayCoroutine;
    
    public override void Start()
    {
        base.Start();
        _carbonCapture = GetComponent<CarbonCapture>();
        
        if (HasAnyPowerOutputs())
            _allowDrag = true;
    }

    /// <summary>
    /// Returning false means placement never powers this item; only a lever pull does.
    /// </summary>
    protected override bool ShouldPowerOnPlacement()
    {
        return false;
    }

    public override void OnItemPlaced()
    {
        base.OnItemPlaced();
        
        if (HasAnyPowerOutputs())
            _allowDrag = true;
    }

    public override void OnItemPickedUp()
    {
        // Stop power delay.
        if (_powerDelayCoroutine != null)
            StopCoroutine(_powerDelayCoroutine);

        // The pending delay is stopped first, so a queued TurnOnPower cannot fire after the item
        // is picked up.
        base.OnItemPickedUp();
        _allowDrag = false;
        TurnOffPower();
    }

    public void OnDragStart()
    {
        TouchManager.GetTouchPos(0, out _dragStartPos);
    }

    public void OnDragEnd()
    {
        TouchManager.GetTouchPos(0, out _dragEndPos);

        if (GetDragAmount() > minDraggedThreshold && _allowDrag)
        {
            _carbonCapture.PullLever();
            // The target state is taken now as the opposite of IsPowered and applied after the
            // lever delay, so each pull toggles power. A pull still waiting is replaced.
            if (_powerDelayCoroutine != null)
                StopCoroutine(_powerDelayCoroutine);
            _powerDelayCoroutine = StartCoroutine(WaitForLeverAnimation(powerAfterLeverDelay, !IsPowered));
        }
    }

    /// <summary>
    /// Both axes are divided by Screen.width, so the length is in screen widths without bending the
    /// direction; a 160-pixel drag on a 1080-pixel-wide screen gives about 0.148, just under the
    /// 0.15 threshold.
    /// </summary>
    private float GetDragAmount()
    {
        Vector2 dragVector = _dragStartPos - _dragEndPos;
        dragVector.x /= Screen.width;
        dragVector.y /= Screen.width;

        return dragVector.magnitude;
    }

    private IEnumerator WaitForLeverAnimation(float duration, bool power)
    {
        yield return new WaitForSeconds(duration);

        if (power)
        {
            TurnOnPower(this);
        }
        else
        {
            TurnOffPower();
        }

    }

    public override void OnPoweredOff()
    {
        base.OnPoweredOff();
        _carbonCapture.OnNodePowerOff();
    }

    public override void OnPoweredOn()
    {
        base.OnPoweredOn();
        _carbonCapture.OnNodePowerOn();
    }
}
