using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class ScarfSegment : MonoBehaviour {

  private Rigidbody Body;
  public Vector3 AeroSlipDirection = new Vector3(0.0f, 1.0f, 0.0f);
  private bool GravityApplied;

  void Start() {
    Body = GetComponent<Rigidbody>();
  }

  void FixedUpdate() {
    GravityApplied = false;
  }

  /// <summary>
  /// Pushes this segment with wind that lies along the surface of the level and pulls it toward the
  /// level centre as its own gravity.
  /// </summary>
  void OnTriggerStay(Collider other) {
    WindCone wind = other.GetComponent<WindCone>();
    if (wind) {
      Vector3 origin = LevelManager.Inst.world.transform.position;
      // On a round level "up" points outward from the world centre, so it is worked out again for
      // every segment.
      Vector3 levelUpDir = (gameObject.transform.position - origin).normalized;

      Vector3 windDir = Vector3.ProjectOnPlane(wind.GetWorldSpaceWindDirection(), levelUpDir).normalized;
      
      // The push is full when the wind is at right angles to the slip axis and zero when it runs
      // along it; for example a dot product of 0.5 gives half strength.
      float projectionFactor = 1.0f - Mathf.Abs(Vector3.Dot(transform.TransformDirection(AeroSlipDirection).normalized, windDir));
      
      Vector3 aeroForce = projectionFactor * wind.GetGustStrength() * windDir;          

      // Each physics step the segment is in a wind, this applies gravity toward the world centre
      // at the strength of Physics.gravity, once however many winds overlap.
      Vector3 gravity = GravityApplied ? Vector3.zero : -levelUpDir * Physics.gravity.magnitude;
      GravityApplied = true;

      Body.AddForce(aeroForce + gravity, ForceMode.Acceleration);
    }
  }

}
