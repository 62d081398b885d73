/*
 * Pushes the bubble along its parent's up direction, with one launch impulse from Force and a
 * weaker push on every unpaused frame. It hides itself after lifeTime seconds, or when it hits a
 * differently named body with a Rigidbody2D, which it shoves directly away from itself.
 */
using UnityEngine;

public class BubbleScript : MonoBehaviour {
	public float startVelocity = 200;
	public float velocity = 1;
	public float power = 100;
	public float lifeTime = 5;

	private Vector3 directionalVector;

	public void Force() {
		// Force needs a parent to be set, because the direction is read from the parent's z angle
		// plus 90 degrees.
		float rot = transform.parent.transform.eulerAngles.z + 90;
		directionalVector = new Vector3(Mathf.Cos(rot * Mathf.Deg2Rad), Mathf.Sin(rot * Mathf.Deg2Rad), 0);
		rigidbody2D.AddForce(directionalVector * startVelocity);
	}

	private void Update() {
		if (Time.timeScale == 0) {
			return;
		}

		this.lifeTime -= Time.deltaTime;
		if (this.lifeTime < 0) {
			this.gameObject.SetActive(false);
		}

		rigidbody2D.AddForce(directionalVector * velocity);
	}

	private void OnCollisionEnter2D(Collision2D coll) {
		if (coll.gameObject.name != gameObject.name && coll.gameObject.rigidbody2D) {
			Vector3 forceVector = coll.gameObject.transform.position - transform.position;
			coll.gameObject.rigidbody2D.AddForce(forceVector.normalized * power);
			this.gameObject.SetActive(false);
		}
	}

	private void OnBecameVisible() {
		MasterAudio.FireCustomEvent("Bubble", transform.position);
	}
}
