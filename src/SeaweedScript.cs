/*
 * Drives the hinge joints on this object's grandchildren. While isOpen they push one way at 20
 * times dir; after timer seconds isOpen turns false and they sway between about -3 and 3 degrees.
 */
using UnityEngine;
using System.Collections.Generic;

public class SeaweedScript : MonoBehaviour {
	public bool isOpen = true;
	public bool rotateRight = true;
	public float timer = 1f;

	private List<HingeJoint2D> arrHinge;
	private float dir;

	void Awake () {
		arrHinge = new List<HingeJoint2D>();
		for(int j=0;j<transform.childCount;j++){
			Transform c = transform.GetChild(j);
			for(int i=0;i<c.transform.childCount;i++){
				Transform a = c.transform.GetChild(i);
				HingeJoint2D joint = a.GetComponent<HingeJoint2D>();

				arrHinge.Add(joint);
			}
		}
	}

	// Update is called once per frame
	void Update () {
		dir = rotateRight ? 1 : -1;

		// The countdown runs only while timer is positive. A start value of 0 or less never closes
		// it, and setting isOpen true after the countdown keeps it pushing.
		if(timer > 0f){
			timer -= Time.deltaTime;
			if(isOpen && timer < 0f){
				isOpen = false;
			}
		}

		for(int i=0;i<arrHinge.Count;++i){
			HingeJoint2D joint = arrHinge[i];
			JointMotor2D m = joint.motor;
			
			if(isOpen){
				m.motorSpeed = 20 * dir;
				m.maxMotorTorque = 50;
			}else{
				if(joint.jointAngle > 3.0f){
					// The sway speeds do not use rotateRight.
					m.motorSpeed = -20;
				}else if(joint.jointAngle < -3.0f){
					m.motorSpeed = 20;
				}
				m.maxMotorTorque = 50;
			}
			joint.motor = m;
		}
	}
}
