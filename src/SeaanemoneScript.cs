/*
 * Sways the hinge joints on this object's grandchildren back and forth and passes isOpen to the
 * animator each frame. Awake collects the joints and gives about half of them a -50 starting motor
 * speed; Update reverses each motor once its angle passes 3 degrees either way. Awake resets
 * isOpen to false whatever the inspector holds.
 */
using UnityEngine;
using System.Collections.Generic;

public class SeaanemoneScript : MonoBehaviour {
	public bool isOpen = true;
	private List<HingeJoint2D> arrHinge;
	private Animator animator;

	void Awake(){

		arrHinge = new List<HingeJoint2D>();
		animator = GetComponent<Animator>();

		for(int j=0;j<transform.childCount;j++){
			Transform c = transform.GetChild(j);
			for(int i=0;i<c.transform.childCount;i++){
				Transform a = c.transform.GetChild(i);
				// Every grandchild must carry a HingeJoint2D. JointMotor2D is a struct, so the
				// edited copy has to be written back to joint.motor.
				HingeJoint2D joint = a.GetComponent<HingeJoint2D>();
				JointMotor2D m = joint.motor;

				arrHinge.Add(joint);

				if(Random.Range(0.0f,1.0f) > 0.5){
					m.motorSpeed = -50;
				}else{
					// A joint not picked above keeps its existing motor speed unless it is already
					// past -3 degrees.
					if (joint.jointAngle < -3.0f) {
						m.motorSpeed = 50;
					}
				}
				m.maxMotorTorque = 100;
				joint.motor = m;
			}
		}

		isOpen = false;
	}

	void Update () {
		if (animator != null) {
			animator.SetBool("isOpen", isOpen);
		}
		for(int i=0;i<arrHinge.Count;++i){
			HingeJoint2D joint = arrHinge[i];
			JointMotor2D m = joint.motor;

			if(joint.jointAngle > 3.0f){
				m.motorSpeed = -50;
			}else if(joint.jointAngle < -3.0f){
				m.motorSpeed = 50;
			}
			m.maxMotorTorque = 100;
			joint.motor = m;
		}
	}
}
