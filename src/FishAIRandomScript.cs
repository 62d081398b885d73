using UnityEngine;
using System.Collections.Generic;

public class
 FishAIRandomScript : MonoBehaviour {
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
		// The start position is included, so the shuffle below can send the fish back to where it
		// began.
		_path.Add(transform.position);
		for (int i = 0; i < path.Length; i++) {
			Transform t = path[i];
			_path.Add(t.position);
		}
	}
	
	private void Update() {
		if (controller.isFinish()) {
			this.count++;
			// count is raised before the check, so loop N gives N runs after the first; loop 0
			// repeats forever.
			if (count <= loop || loop == 0) {
				// A random comparer breaks the sort's rules; it is used only to shuffle the order,
				// and the list is shared with the mover.
				this._path.Sort((x,y) => Random.value < 0.5f ? -1 : 1);
				controller.SetPath(_path);
			}
		}

		if (ripple != null) {
			// Ripples follow the fish every frame.
			ripple.forceInput(transform.position);
		}
	}
}
