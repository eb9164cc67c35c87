/*
 * Turns rigidbodies that stay inside this trigger toward one orientation by adding world-space
 * torque on each physics step.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class OrientationEnforcer : MonoBehaviour {
	public float driveTorque = 100.0f;
	
	private void OnTriggerStay(Collider other) {
		Rigidbody rb = other.rigidbody;
		if(rb != null) {
			// The yaw term is zero when the body's forward is perpendicular to this object's right
			// axis. The factor fixedDeltaTime*30 gives 0.6 at a 0.02 s step.
			float factor = Vector3.Dot(other.transform.forward,-transform.right);
			rb.AddTorque(0.0f, factor * driveTorque * Time.fixedDeltaTime * 30, 0.0f);
			factor = 1.0f - Mathf.Abs(Vector3.Dot(other.transform.right,-transform.right));
			rb.AddTorque(0.0f, 0.0f, -factor * driveTorque * Time.fixedDeltaTime * 30);
		}
	}
}
