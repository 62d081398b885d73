/*
 * Turns the object to face a Player-tagged collider that enters its trigger and, while that
 * collider is inside, sets the Animator's isAttack flag each time more than attackDelay seconds
 * pass; leaving drops the target and clears the flag.
 */
using UnityEngine;

public class BirdScript : MonoBehaviour {
	public float senseRange;
	private Transform focusOn;
	
	public float attackDelay = 1;
	private float attackTimer;
	private Animator animator;

	private void Start() {
		this.focusOn = null;

		this.animator = GetComponent<Animator>();
	}

	private void Update() {
		if (focusOn != null) {
			Vector2 delta = focusOn.position - transform.position;
			// The facing is the object's local down direction, so the z angle is offset by -90
			// degrees.
			Vector2 directional = new Vector2(Mathf.Cos((transform.eulerAngles.z-90) * Mathf.Deg2Rad), Mathf.Sin((transform.eulerAngles.z-90) * Mathf.Deg2Rad));
			
			float curRot = Mathf.Atan2(delta.y, delta.x) * Mathf.Rad2Deg;
			float nextRot = Mathf.Atan2(directional.y, directional.x) * Mathf.Rad2Deg;
			// This is the signed angle from the bearing to the facing, wrapped into -180..180. For
			// example, facing 170 and bearing -170 give 340, which wraps to -20, so rotating by
			// +20 turns the short way onto the target in one frame.
			float rot = nextRot - curRot;
			if (rot > 180)
			{
				rot -= 360;
			}
			if (rot < -180)
			{
				rot += 360;
			}
			
			transform.Rotate(Vector3.forward, -rot);

			this.attackTimer += Time.deltaTime;
			if (this.attackTimer > attackDelay) {
				this.attackTimer = 0;
				animator.SetBool("isAttack", true);
			}

		}

	}

	private void OnTriggerEnter2D(Collider2D other) {
		if (other.CompareTag("Player")) {
			focusOn = other.transform;

			this.attackTimer = 0;
		}
	}

	private void OnTriggerExit2D(Collider2D other) {
		if (other.CompareTag("Player")) {
			focusOn = null;

			animator.SetBool("isAttack", false);
		}
	}

}
