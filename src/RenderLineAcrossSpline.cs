/*
 * Draws a spline with a LineRenderer. SetLineRenderer replaces the current instance with a copy of
 * the given prefab and samples numSegments + 1 evenly spaced points along the spline. Update can
 * resample every frame, and a tween can change how many of those points are drawn. SetLineRenderer
 * must run before any sampling, because the instance starts out null.
 */
using UnityEngine;
using System.Collections;

public class RenderLineAcrossSpline : MonoBehaviour
{
    public Spline spline;
    public LineRenderer lineRendererPrefab;
    public int numSegments = 10;
    public float animateOnDuration = 1;

    public bool updateEveryFrame;

    int _currentNumSegments;

    LineRenderer _lineRendererInstance;

    void Start()
    {

    }

    void Update()
    {
        if (updateEveryFrame)
        {
            distributeAcrossSpline();
        }
    }

    public void SetLineRenderer(LineRenderer lineRendererPrefab)
    {
        if (_lineRendererInstance != null)
        {
            Destroy(_lineRendererInstance.gameObject);
        }

        _lineRendererInstance = Instantiate(lineRendererPrefab) as LineRenderer;
        _lineRendererInstance.transform.parent = transform;

        // There is one more point than segments so the last point lands at ratio 1. With 10
        // segments, the points sit at 0, 0.1 and so on up to 1.
        _currentNumSegments = numSegments + 1;

        distributeAcrossSpline();
    }

    void distributeAcrossSpline()
    {
        if (_currentNumSegments < 0)
        {
            _currentNumSegments = 0;
        }

        _lineRendererInstance.SetVertexCount(_currentNumSegments);

        for (int i = 0; i < _currentNumSegments; i++)
        {
            // The divisor is numSegments, not the drawn count, so spacing stays fixed. Drawing
            // fewer points only cuts the line short: 5 of 11 points reach ratio 0.4.
            float ratio = (float)i / (float)numSegments;

            Vector3 position = spline.GetPositionOnSpline(ratio);

            _lineRendererInstance.SetPosition(i, position);
        }
    }

    void animateStart()
    {
        Hashtable props = new Hashtable();

        // Tweens the drawn point count from its current value to numSegments over
        // animateOnDuration. OnTweenUpdated redraws the line at each step.
        props.Add("from", _currentNumSegments);
        props.Add("to", numSegments);

        props.Add("time", animateOnDuration);
        props.Add("easetype", iTween.EaseType.easeInOutCubic);

        props.Add("onupdate", "OnTweenUpdated");

        iTween.ValueTo(gameObject, props);
    }

    void OnTweenUpdated(int value)
    {
        _currentNumSegments = value;

        distributeAcrossSpline();
    }
}
