/*
 * Keeps the camera on the object tagged Player, searching each frame until one exists and then
 * snapping to its x and y while z stays put.
 */
using UnityEngine;

public class ForwardCameraScript : MonoBehaviour {

	private Transform target;
	private Transform myTransform;
	
	void Awake () {
		myTransform = transform;
		camera.transparencySortMode = TransparencySortMode.Orthographic;
	}
	void Update () {
		if(target == null){
			GameObject playerObj = GameObject.FindGameObjectWithTag("Player");

			if(playerObj != null){
				target = playerObj.transform;
			}
		}else{
			// Translate uses the camera's local axes, so this matches world x and y only while the
			// camera is unrotated.
			myTransform.Translate(target.position.x-myTransform.position.x, target.position.y-myTransform.position.y, 0);
		}
	}
}
