/*
 * Pushes tagged rigidbodies inside its trigger around a whirlpool and spins its sprite while it is
 * on screen. The push runs along the circle around the centre, turned a further degree toward it,
 * and speed serves as both the spin rate and the force.
 */
using UnityEngine;

public class WaterFlowCircularScript : MonoBehaviour
{
	bool isVisible;
	public float speed = 200;
	public float degree = 30.0f;
	public bool rotateRight = true;

	void Awake()
	{
		if (rotateRight)
		{
			// flip sprite x mirror
			transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
		}
		
		isVisible = false;
	}

	void Update()
	{
		if (isVisible)
		{
			if (rotateRight)
			{
				// Negative z rotation turns clockwise, matching the sprite mirrored in Awake.
				transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, transform.eulerAngles.z + Time.deltaTime * speed * -1);
			}
			else
			{
				transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, transform.eulerAngles.z + Time.deltaTime * speed);
			}
		}
	}

	void OnTriggerStay2D(Collider2D other)
	{
		if (other.gameObject.tag != "Untagged" && other.rigidbody2D != null)
		{
			Vector3 dir = other.transform.position - this.transform.position;
			float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;

			if (rotateRight)
			{
				// With rotateRight and degree 30, a body directly right of the centre (angle 0)
				// gets direction -120°, i.e. (-0.5, -0.87): downward along the circle and partly
				// toward the centre.
				angle -= 90.0f + degree;
			}
			else
			{
				angle += 90.0f + degree;
			}
			// rigidbody equation
			Vector3 vel = new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad), 0);
			other.rigidbody2D.AddForce(vel.normalized * speed);
		}
	}
	
	void OnBecameVisible()
	{
		isVisible = true;
	}
	
	void OnBecameInvisible()
	{
		isVisible = false;
	}
}
