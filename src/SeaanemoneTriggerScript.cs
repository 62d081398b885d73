/*
 * Opens every listed anemone while any collider stays in this trigger. Once all are open it slides
 * the trigger toward its HidePosition child, otherwise back to its start, both taken in world
 * space in Awake.
 */
using UnityEngine;

public class SeaanemoneTriggerScript : MonoBehaviour {
	public GameObject[] seaanemoneList;
	private Vector3 hidePosition;
	private Vector3 triggerPosition;

	void Awake () {
		hidePosition = transform.FindChild("HidePosition").position;
		triggerPosition = transform.position;
	}
	
	// Update is called once per frame
	void Update () {

		// An empty list leaves hide true.
		bool hide = true;
		for(int j=0;j<seaanemoneList.Length;j++){

			GameObject a = seaanemoneList[j];

			if(!a.GetComponent<SeaanemoneScript>().isOpen){
				hide = false;
				break;
			}
		}

		Vector3 target;
		if(hide){
			target = hidePosition;
		}else{
			target = triggerPosition;
		}
		// Lerp with t = deltaTime*3 closes about 5% of the remaining gap per frame at 60 fps.
		transform.position = Vector3.Lerp(transform.position,target,Time.deltaTime*3.0f);
	}

	void OnTriggerStay2D(Collider2D other) {
		for(int j=0;j<seaanemoneList.Length;j++){
			GameObject a = seaanemoneList[j];
			a.GetComponent<SeaanemoneScript>().isOpen = true;
		}
	}
}
