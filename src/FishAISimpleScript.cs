/*
 * Replays a fixed route from the fish's start point through the path waypoints, waiting more than
 * startDelay seconds after each finish. Once loop rounds are done, unless loop is 0, it waits
 * resetDelay seconds, teleports back to the start point and begins again.
 */
using UnityEngine;
using System.Collections.Generic;
 
public class FishAISimpleScript : MonoBehaviour {
	public float startDelay;
	public float resetDelay;
	public int loop;
	public Transform[] path;
	
	private FishMoveScript controller;
	private GameObject player;
	private int count;
	private List<Vector2> _path;
	
	private float startTimer;
	private float resetTimer;
	
	private void Awake() {
		controller = GetComponent<FishMoveScript>();
		count = 0;
		_path = new List<Vector2>();
		_path.Add(transform.position);
		for (int i = 0; i < path.Length; i++) {
			Transform t = path[i];
			_path.Add(t.position);
		}

		startTimer = 0;
		resetTimer = 0;
	}
	
	private void Update() {
		if (controller.isFinish()) {
			this.startTimer += Time.deltaTime;
			if (startDelay < this.startTimer) {
				count++;
				if (count <= loop || loop == 0) {
					controller.SetPath(_path);
					this.startTimer = 0;
				}
				else if (resetDelay > 0) {
					// resetTimer grows only on frames where startTimer already exceeds startDelay;
					// startTimer keeps exceeding it here because this branch does not reset it.
					resetTimer += Time.deltaTime;
					if (resetTimer > resetDelay) {
						transform.position = _path[0];
						count = 0;
						this.startTimer = 0;
						this.resetTimer = 0;
					}
				}
			}
		}
	}
}
