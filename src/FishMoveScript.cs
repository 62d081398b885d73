/*
 * Steers a fish along the list of 2D points given to SetPath. Each frame it picks a turn direction
 * from the bearing of the current point and moves on to the next point once close. It applies the
 * same torque and fading thrust as FishControllerScript. The AI scripts give it paths and poll
 * isFinish.
 */
using UnityEngine;
using System.Collections.Generic; 
 
public class FishMoveScript : MonoBehaviour {
	//Speed Value
	
	public float maxVelocity;
	public float maxTorque;
	
	private float velocity;
	private bool moveR;
	private bool moveL;
	
	//Animator Component
	
	private Animator bodyAnim;
	private Animator tailAnim;
	
	private List<Vector2> path;
	private int currentIndex;
	
	private void Awake() {
		bodyAnim = this.transform.FindChild("Fish_Body").GetComponent<Animator>();
		tailAnim = this.transform.FindChild("Fish_Tail").GetComponent<Animator>();
		currentIndex = 0;
	}
	
	// Update is called once per frame
	private void Update () {
		if (this.path != null && path.Count > currentIndex) {
			Vector2 delta = path[currentIndex] - new Vector2(transform.position.x, transform.position.y);
			Vector2 directional = new Vector2(Mathf.Cos((transform.eulerAngles.z+90) * Mathf.Deg2Rad), Mathf.Sin((transform.eulerAngles.z+90) * Mathf.Deg2Rad));

			float curRot = Mathf.Atan2(delta.y, delta.x) * Mathf.Rad2Deg;
			float nextRot = Mathf.Atan2(directional.y, directional.x) * Mathf.Rad2Deg;
			// A positive value means the target lies clockwise of the facing, so moveR, which adds
			// negative torque, turns toward it. For example, facing 90 with the target at 60 gives
			// 30, so moveR is set.
			float rot = nextRot - curRot;
			if (rot > 180) {
				rot -= 360;
			}
			if (rot < -180) {
				rot += 360;
			}
			
			if (rot > 20) {
				moveR = true;
				moveL = false;
			}
			else if (rot < -20) {
				moveL = true;
				moveR = false;
			}
			else if (!moveL && !moveR) {
				moveR = true;
			}

			Vector2 delta2 = new Vector2(transform.position.x, transform.position.y) - path[currentIndex];
			// The squared distance is compared with sqrt(2), so a point counts as reached within
			// about 1.19 units.
			if (delta2.x * delta2.x + delta2.y * delta2.y < Vector2.one.magnitude) {
				currentIndex++;
			}
		}
		else {
			// Without a path both flags clear, so the remaining thrust fades and the fish coasts
			// to a stop.
			moveL = false;
			moveR = false;
		}
	    
		if (this.bodyAnim != null) {
			bodyAnim.SetBool("moveR", moveR);
			bodyAnim.SetBool("moveL", moveL);
		}

		if (Time.timeScale == 0) {
			return;
		}

		//Move, Add Power
		if (moveR || moveL) {
			this.velocity = this.maxVelocity;

			if (moveR) {
				this.rigidbody2D.AddTorque(-this.maxTorque);

				if (this.rigidbody2D.angularVelocity < -this.maxTorque) {
					this.rigidbody2D.angularVelocity = -this.maxTorque;
				}
			}
			else if (moveL) {
				this.rigidbody2D.AddTorque(this.maxTorque);

				if (this.rigidbody2D.angularVelocity > this.maxTorque) {
					this.rigidbody2D.angularVelocity = this.maxTorque;
				}
			}
		}
		
		//Decay Power
		if (this.velocity > 0) {
			this.velocity -= Time.deltaTime * this.maxVelocity * 2;
			
			Vector2 directional = new Vector2(Mathf.Cos((this.transform.eulerAngles.z + 90) * Mathf.Deg2Rad), Mathf.Sin((this.transform.eulerAngles.z + 90) * Mathf.Deg2Rad));
			
			this.rigidbody2D.AddForce(directional.normalized * this.velocity);
			if (this.rigidbody2D.velocity.magnitude > this.maxVelocity) {
				this.rigidbody2D.velocity = this.rigidbody2D.velocity.normalized * this.maxVelocity;
			}
		}
		else {
			this.velocity = 0;
		}

		if (this.tailAnim != null) {
			tailAnim.SetFloat("speed", velocity);
		}
	}

	public void SetPath(List<Vector2> _path) {
		this.path = _path;
		this.currentIndex = 0;

		// The first point is skipped when there are two or more; the Random and Simple scripts put
		// the fish's own start position there.
		if (this.path != null && path.Count > 1) {
			this.currentIndex = 1;
		}
	}

	public bool isFinish() {
		// A null path and a list whose points have all been passed both count as finished.
		if (this.path != null && path.Count > currentIndex) {
			return false;
		}

		return true;
	}

	private void OnDrawGizmos() {
		Gizmos.color = Color.blue;
		if (this.path != null && path.Count > currentIndex) {
			Gizmos.DrawLine(transform.position, path[currentIndex]);

			for (int i = currentIndex; i < path.Count - 1; i++) {
				Gizmos.DrawLine(path[i], path[i+1]);
			}
		}
	}
}
