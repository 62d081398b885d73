/*
 * Follows the Player-tagged object, searching for it on each frame until it is found, and moves
 * speed units toward it per frame, not per second, whenever it is more than distance away.
 */
using UnityEngine;

public class ChaseCameraScript : MonoBehaviour {
	private GameObject target;
	public float distance;
	public float speed;

	private void Start() {

	}

    private void Update() {
        if (target == null) {
            target = GameObject.FindGameObjectWithTag("Player");
        } else {
            Vector3 delta = target.transform.position - transform.position;
            if (delta.magnitude > distance) {
                transform.Translate(delta.normalized.x * speed, delta.normalized.y * speed, 0);
            }
        }
    }
}
