/*
 * Pushes tagged rigidbodies in its trigger with a constant force along the object's local down
 * direction.
 */
using UnityEngine;

public class WaterFlowLinearScript : MonoBehaviour
{
	public float speed = 100;

	void OnTriggerStay2D(Collider2D other)
	{
		if (other.gameObject.tag != "Untagged" && other.rigidbody2D != null)
		{
			// A z rotation of 0 gives -90°, a push straight down; a z of 90 gives 0°, a push to
			// the right.
			float angle = this.transform.eulerAngles.z - 90.0f;

			// rigidbody equation
			Vector3 vel = new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad), 0);
			other.rigidbody2D.AddForce(vel.normalized * speed);
		}
	}
}
