/*
 * When a Player-tagged collider enters, sets the Animator's isFocusOn flag and ties this object to
 * the Rigidbody2D on the player's first child with a 0.2-unit DistanceJoint2D. The object is
 * destroyed lifeDelay seconds after that first contact.
 */
using UnityEngine;

public class ClingScript : MonoBehaviour {
	public float lifeDelay = 5;

	private float lifeTimer;
	private bool focusOn;
	
	private Animator animator;

	private void Awake() {
		this.animator = GetComponent<Animator>();
		this.focusOn = false;
		this.lifeTimer = 0;
	}

	private void Update() {
		if (focusOn) {
			this.lifeTimer += Time.deltaTime;
			if (this.lifeTimer > lifeDelay) {
				Destroy(gameObject);
			}
		}
	}

	private void OnTriggerEnter2D(Collider2D other) {
		if (other.CompareTag("Player")) {
			animator.SetBool("isFocusOn", true);
			
			focusOn = true;

			DistanceJoint2D joint = gameObject.AddComponent<DistanceJoint2D>();
			joint.connectedBody = other.transform.GetChild(0).rigidbody2D;
			joint.distance = 0.2f;
		}
	}
}
