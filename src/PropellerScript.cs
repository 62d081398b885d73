/*
 * Spins this object about z at rotateSpeed degrees per second, starting from angle 0 whatever its
 * initial rotation.
 */
using UnityEngine;

public class PropellerScript : MonoBehaviour {
	public float rotateSpeed = 10.0f;
	
	private float angle;
	
	void LateUpdate() {
		angle += rotateSpeed*Time.deltaTime;
		transform.eulerAngles = new Vector3(transform.eulerAngles.x,transform.eulerAngles.y,angle);
	}
}
