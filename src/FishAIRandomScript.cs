/*
 * Each time the FishMoveScript finishes, sends the fish through its start point and path waypoints
 * again in a newly shuffled order. This repeats for loop rounds, or without end when loop is 0,
 * and the fish's position is fed to the scene's RippleScript every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class FishAIRandomScript : MonoBehaviour {
	public int loop;
	public Transform[] path;

	private FishMoveScript controller;
	private GameObject player;
	private int count;
	private List<Vector2> _path;
	
	private RippleScript ripple;

	private void Awake() {
		ripple = FindObjectOfType<RippleScript>();

		controller = GetComponent<FishMoveScript>();
		
		count = 0;
		_path = new List<Vector2>();
		_path.Add(transform.position);
		for (int i = 0; i < path.Length; i++) {
			Transform t = path[i];
			_path.Add(t.position);
		}
	}
	
	private void Update() {
		if (controller.isFinish()) {
			this.count++;
			// count rises before the test, so with loop 2 the rounds run at counts 1 and 2; the
			// first round starts at once because the mover begins with no path.
			if (count <= loop || loop == 0) {
				// Shuffles the order in place, each order as likely as another; the list is shared
				// with the mover.
				for (int i = this._path.Count - 1; i > 0; i--) {
					int j = Random.Range(0, i + 1);
					Vector2 temp = this._path[i];
					this._path[i] = this._path[j];
					this._path[j] = temp;
				}
				controller.SetPath(_path);
			}
		}

		if (ripple != null) {
			ripple.forceInput(transform.position);
		}
	}
}
