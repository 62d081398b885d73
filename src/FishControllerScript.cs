/*
 * Controls the player fish. It holds the body within 20 degrees of the head and the tail within 30
 * degrees of the body with hinge motors, and reads touches on the right or left half of the screen
 * into turn flags. Those flags become torque plus a forward thrust that fades after release. A hit
 * by an Enemy-tagged object marks the fish dead, stores the enemy's name in PlayerPrefs, may
 * vibrate the device and flags the animators. A dead fish, or a tutorial that forbids moving,
 * clears the input.
 */
using UnityEngine;

public class FishControllerScript : MonoBehaviour {
	public float maxVelocity;
	public float maxTorque;
	
	private float velocity;
	[HideInInspector] public bool moveR;
	[HideInInspector] public bool moveL;
	
	private Animator headAnim;
	private Animator bodyAnim;
	private Animator tailAnim;
	
	private Transform body;
	private Transform tail;
	
	private HingeJoint2D bodyHinge;
	private HingeJoint2D tailHinge;

	[HideInInspector] public bool isLive;

	private TutorialScript tutorial;

	public ParticleSystem particle;

	private void Awake(){
		Application.targetFrameRate = 60;

		headAnim = GetComponent<Animator>();
		body = transform.FindChild("Fish_Body");
		bodyAnim = body.GetComponent<Animator>();
		// bodyHinge sits on this object and tailHinge on the body, so each motor drives the joint
		// between a pair of neighbouring segments.
		bodyHinge = this.transform.GetComponent<HingeJoint2D>();
		tail = transform.FindChild("Fish_Tail");
		tailAnim = tail.GetComponent<Animator>();
		tailHinge = body.GetComponent<HingeJoint2D>();

		this.isLive = true;

		this.tutorial = FindObjectOfType<TutorialScript>();
	}

	private void Update(){
		//Stabilize
		float rotFrom;
		// The head-to-body angle is wrapped into -180..180. For example, head 10 and body 350 give
		// -340, which wraps to 20 and lies inside the dead zone, so the motor is off.
		if ((transform.eulerAngles.z - body.eulerAngles.z) >= 180) {
			rotFrom = (transform.eulerAngles.z - body.eulerAngles.z) - 360;
		} else if ((transform.eulerAngles.z - body.eulerAngles.z) <= -180) {
			rotFrom = (transform.eulerAngles.z - body.eulerAngles.z) + 360;
		} else {
			rotFrom = transform.eulerAngles.z - body.eulerAngles.z;
		}
		
		if (Mathf.Abs(rotFrom) <= 20) {
			bodyHinge.useMotor = false;
		}
		else if (rotFrom > 20) {
			bodyHinge.useMotor = true;
			
			JointMotor2D jm = bodyHinge.motor; 
			jm.maxMotorTorque = 200;
			jm.motorSpeed = 200;
			bodyHinge.motor = jm;
		}
		else if (rotFrom < -20) {
			bodyHinge.useMotor = true;
			
			JointMotor2D jm = bodyHinge.motor; 
			jm.maxMotorTorque = 200;
			jm.motorSpeed = -200;
			bodyHinge.motor = jm;
		}

		//Stabilize
		float rotTo;
		if ((body.eulerAngles.z - tail.eulerAngles.z) >= 180) {
			rotTo = (body.eulerAngles.z - tail.eulerAngles.z) - 360;
		} else if ((body.eulerAngles.z - tail.eulerAngles.z) <= -180) {
			rotTo = (body.eulerAngles.z - tail.eulerAngles.z) + 360;
		} else {
			rotTo = body.eulerAngles.z - tail.eulerAngles.z;
		}
		
		// The tail is held against the body in the same way, but with a 30-degree dead zone.
		if (Mathf.Abs(rotTo) <= 30) {
			tailHinge.useMotor = false;
		}
		else if (rotTo > 30) {
			tailHinge.useMotor = true;
			
			JointMotor2D jm = tailHinge.motor; 
			jm.maxMotorTorque = 200;
			jm.motorSpeed = 200;
			tailHinge.motor = jm;
		}
		else if (rotTo < -30) {
			tailHinge.useMotor = true;
			
			JointMotor2D jm = tailHinge.motor; 
			jm.maxMotorTorque = 200;
			jm.motorSpeed = -200;
			tailHinge.motor = jm;
		}
		
		//Input
		for (int i = 0; i < Input.touchCount; i++) {
			if (Input.GetTouch(i).phase == TouchPhase.Began || Input.GetTouch(i).phase == TouchPhase.Moved) {
				if (Input.GetTouch(i).position.x > Screen.width/2) {
					moveR = true;
					moveL = false;
				}
				else {
					moveR = false;
					moveL = true;
				}
			}
			else if (Input.GetTouch(i).phase == TouchPhase.Ended ) {
				if (Input.GetTouch(i).position.x > Screen.width/2) {
					moveR = false;
				}
				else  {
					moveL = false;
				}
			}
		}

		// With no touches, or with a dead fish, both flags drop, so flags from earlier frames do
		// not linger.
		if (Input.touchCount == 0 || !this.isLive) {
			this.moveL = this.moveR = false;
		}

		if (this.tutorial != null && !this.tutorial.canMove()) {
			this.moveL = this.moveR = false;
		}

		if (moveL) {
			MasterAudio.FireCustomEvent("TouchL", transform.position);
		}
		else if (moveR) {
			MasterAudio.FireCustomEvent("TouchR", transform.position);
		}

		bodyAnim.SetBool("moveR", moveR);
		bodyAnim.SetBool("moveL", moveL);

		// While the game is paused, audio events and animator flags still update; only the
		// movement is skipped.
		if (Time.timeScale == 0) {
			return;
		}

		//Move, Add Power
		if (moveR || moveL) {
			// Each frame with input refills the thrust to maxVelocity, and it then falls by
			// 2*maxVelocity per second. For example, with maxVelocity 4 it drops 8 per second and
			// reaches zero half a second after release.
			this.velocity = this.maxVelocity;
			
			if (moveR) {
				this.rigidbody2D.AddTorque(-this.maxTorque);

				// The angular velocity is capped at maxTorque in magnitude, so one value limits
				// both the torque and the turn rate.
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
			if(!this.particle.isPlaying) {
				this.particle.Play();
			}
			
			this.velocity -= Time.deltaTime * this.maxVelocity * 2;
			
			Vector2 directional = new Vector2(Mathf.Cos((this.transform.eulerAngles.z + 90) * Mathf.Deg2Rad), Mathf.Sin((this.transform.eulerAngles.z + 90) * Mathf.Deg2Rad));
			
			this.rigidbody2D.AddForce(directional.normalized * this.velocity);
			if (this.rigidbody2D.velocity.magnitude > this.maxVelocity) {
				this.rigidbody2D.velocity = this.rigidbody2D.velocity.normalized * this.maxVelocity;
			}
		}
		else {
			if (!this.particle.isStopped) {
				this.particle.Stop ();
			}
			
			this.velocity = 0;
		}
		
		tailAnim.SetFloat("speed", velocity);
	}

	private void OnCollisionEnter2D(Collision2D coll) {
		if (this.isLive && coll.gameObject.CompareTag("Enemy")) {
			PlayerPrefs.SetString("Enemy", coll.gameObject.name);
			this.isLive = false;

			// Vibration is read with a default of 0, so it stays off unless a positive value has
			// been stored.
			bool isVibrate = CryptoPlayerPrefs.GetInt("settingVibe", 0) > 0;
			if (isVibrate) {
				Handheld.Vibrate();
			}
			
			headAnim.SetBool ("isLive" , false);
			bodyAnim.SetBool ("isLive" , false);
			tailAnim.SetBool ("isLive" , false);
		}
	}
}
