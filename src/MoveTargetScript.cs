/*
 * Moves this object back and forth along vector, one step per frame while time is not paused. It
 * reverses each time it has travelled distance from where the current leg began.
 */
using UnityEngine;

public class MoveTargetScript : MonoBehaviour {
	public Vector2 vector;
	public float distance;
	private Vector3 startPosition;
	private bool isForward;

	void Awake(){
		isForward = true;
		startPosition = transform.position;
	}
	void Update () {
		if(Time.timeScale > 0){
			// With vector (0.1, 0) and distance 1 it turns around after about ten frames.
			if((transform.position-startPosition).magnitude < distance){
				transform.Translate(vector.x, vector.y, 0);
			}else{
				startPosition = transform.position;
				isForward = !isForward;
				vector = -vector;
			}
		}
	}
}
