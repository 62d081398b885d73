/*
 * Turns this object about z at rotateSpeed degrees per second, in the negative direction, from its
 * initial angle. The angle keeps advancing off-screen but is applied only while visible, so the
 * saw reappears where it would have been.
 */
using UnityEngine;

public class SawScript : MonoBehaviour {
	public float rotateSpeed = 10.0f;
	
	private float angle;
	private bool isVisible;

	void Awake () {
		isVisible = false;
		angle = transform.eulerAngles.z;
	}
	
	void LateUpdate() {
		angle -= rotateSpeed*Time.deltaTime;
		if(isVisible){
			transform.eulerAngles = new Vector3(transform.eulerAngles.x,transform.eulerAngles.y,angle);
		}
	}

	void OnBecameVisible(){
		isVisible = true;
	}
	void OnBecameInvisible(){
		isVisible = false;
	}
}
