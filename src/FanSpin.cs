/*
 * Spins its object about rotationAxis at a speed that climbs by acceleration per second while
 * isSpinning is set and falls by damping per second otherwise, held between zero and maxSpeed.
 */
using UnityEngine;

public class FanSpin : MonoBehaviour
{
    public Vector3 rotationAxis = new Vector3(1.0f, 0.0f, 0.0f);
    public float acceleration = 2.0f;
    public float damping = 100.0f;
    public float maxSpeed = 1000.0f;
    public bool isSpinning = false;

    private float _velocity = 0.0f;
    public float velocity {
        get { return _velocity; }
    }

    void Update()
    {
        if (isSpinning)
            _velocity += acceleration * Time.deltaTime;
        else
            _velocity -= damping * Time.deltaTime;

        _velocity = Mathf.Clamp(_velocity, 0.0f, maxSpeed);

        transform.Rotate(rotationAxis.normalized * _velocity * Time.deltaTime, Space.Self);
    }
}
