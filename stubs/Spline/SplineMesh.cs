// Small working replacement of the spline package (SuperSplines) used by this project's scripts:
// a plain stand-in written for them, not that package's code. No mesh is built: nothing is drawn
// here, the component keeps the spline and the visible segment its callers read.
using UnityEngine;

/// <summary>A mesh along the part of the spline between the params segmentStart and segmentEnd.</summary>
public class SplineMesh : MonoBehaviour
{
    public Spline spline;
    public float segmentStart = 0f;
    public float segmentEnd = 1f;
}
