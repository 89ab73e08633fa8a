// Small working replacement of the spline package (SuperSplines) used by this project's scripts:
// a plain stand-in written for them, not that package's code. The animator that moves an object
// along a spline.
using UnityEngine;

/// <summary>
/// Each frame moves its object along the spline: passedTime grows by speed per second (so it is in
/// spline parameter units, 1 being the whole spline, as SpawnProtonOnSpline reads it), and the
/// parameter passedTime + offSet is wrapped by wrapMode (Clamp/Once/ClampForever clamp to 0..1,
/// Default/Loop repeat, PingPong bounces). Position and rotation are taken from the spline there.
/// </summary>
public class SplineAnimator : MonoBehaviour
{
    public Spline spline;
    public float speed = 1f;
    public float passedTime = 0f;
    public float offSet = 0f;
    public WrapMode wrapMode = WrapMode.Clamp;

    void Update()
    {
        if (spline == null) return;
        passedTime += Time.deltaTime * speed;
        float param = Wrap(passedTime + offSet);
        transform.position = spline.GetPositionOnSpline(param);
        transform.rotation = spline.GetOrientationOnSpline(param);
    }

    float Wrap(float v)
    {
        switch (wrapMode)
        {
            case WrapMode.Default:
            case WrapMode.Loop: return Mathf.Repeat(v, 1f);
            case WrapMode.PingPong: return Mathf.PingPong(v, 1f);
            default: return Mathf.Clamp01(v);
        }
    }
}
