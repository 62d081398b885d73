/*
 * Enables the Animator when a trigger collider enters and disables it once timer seconds pass with
 * no OnTriggerStay2D call, since each stay call refills the countdown.
 */
using UnityEngine;

public class AtlasAnimator : MonoBehaviour {
	private Animator animator;
	public float timer = 1;
	private float delay;

	private void Awake() {
		this.animator = GetComponent<Animator>();
	}

	private void Update() {
		if (animator.enabled) {
			delay -= Time.deltaTime;
			if (delay < 0) {
				animator.enabled = false;
			}
		}
	}

	private void OnTriggerEnter2D(Collider2D other) {
		this.animator.enabled = true;
	}

	private void OnTriggerStay2D(Collider2D other) {
		delay = timer;
	}

	private void OnTriggerExit2D(Collider2D other) {

	}
}
