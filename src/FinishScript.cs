/*
 * When a Player-tagged object enters the trigger, finds the scene's UIGameScript and calls its
 * Clear.
 */
using UnityEngine;

public class FinishScript : MonoBehaviour {

	private void Start() {

	}

	private void Update() {
		
	}

	private void OnTriggerEnter2D(Collider2D other) {
		if (other.gameObject.tag == "Player") {
			UIGameScript controller = FindObjectOfType<UIGameScript>();
			controller.Clear();
		}
	}

}
