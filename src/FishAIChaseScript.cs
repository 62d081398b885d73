/*
 * Drives a FishMoveScript through the path waypoints in order, wrapping around and counting one
 * lap per wrap, until loop laps are done or without end when loop is 0. When sensible, the fish
 * switches to chasing the Player-tagged object once it comes within senseRange, and with
 * returnable it goes back to the route once the player is beyond returnRange. Paths come from
 * PolyNav2D through SetPath, and during a chase a path to the player is requested every 0.2
 * seconds.
 */
using UnityEngine;
using System.Collections.Generic; 

public class FishAIChaseScript : MonoBehaviour {
	public bool sensible;
	public float senseRange = 3.0f;

	public bool returnable;
	public float returnRange = 5.0f;
	
	public int loop;
	public Transform[] path;
	
	private FishMoveScript controller;
	private GameObject player;
	private Animator animator;
	
	private int currentIndex;
	private int count;
	private bool isRoutine;
	private bool isSearching;
	private Transform nextTarget;
	
	private float scanTimer;
	private float timer;
	
	void Start() {
		this.controller = GetComponent<FishMoveScript>();
		this.animator = GetComponent<Animator>();

		currentIndex = 0;
		count = 0;

		isRoutine = true;
		scanTimer = 0.2f;
		
		// path needs at least one waypoint, because the first one is requested here without a
		// check.
		this.SetDestination(path[currentIndex]);
	}
	
	private void Update() {
		if (sensible) {
			if (player == null) {
				this.isRoutine = true;

				player = GameObject.FindGameObjectWithTag("Player");
			}
			else {
				Vector2 delta = player.transform.position - transform.position;

				if (this.isRoutine) {
					// Squared distances avoid a square root. Once the fish is chasing, this line
					// leaves the flag false; only the return check below or a lost player restores
					// the route.
					this.isRoutine = delta.x * delta.x + delta.y * delta.y >= senseRange * senseRange;
				}
				
				if (returnable && !this.isRoutine) {
					// Without returnable, a chase lasts for as long as the player object exists.
					if (delta.x * delta.x + delta.y * delta.y > returnRange * returnRange) {
						this.isRoutine = true;
						this.SetDestination(path[currentIndex]);
					}
				}

				if (animator) {
					animator.SetBool("isChase", !this.isRoutine);
				}

				// Fires every frame while it is chasing.
				if (!this.isRoutine) {
					MasterAudio.FireCustomEvent("isChase", player.transform.position);
				}
			}
		}

		// When sensible is false, isRoutine keeps the value true set in Start, and only the route
		// runs.
		if (!isRoutine) {
			timer += Time.deltaTime;
			if (timer >= scanTimer) {
				timer = 0;

				this.SetDestination(player.transform);
			}
		}
		else if (count < loop || loop == 0) {
			Vector2 delta = path[currentIndex].position - transform.position;
			// Vector2.one.sqrMagnitude is 2, so a waypoint counts as reached within sqrt(2), about
			// 1.41 units.
			if (delta.x * delta.x + delta.y * delta.y < Vector2.one.sqrMagnitude) {
				if (currentIndex < path.Length - 1) {
					currentIndex++;
				}
				else {
					currentIndex = 0;
					count++;
				}

				this.SetDestination(path[currentIndex]);
			}
		}
	}
	
	private void SetDestination(Transform _transform) {
		// Only one path request at a time; the last target asked for meanwhile is sought when the
		// callback comes back, but null still stops the fish at once.
		if (_transform != null && this.isSearching) {
			this.nextTarget = _transform;
			return;
		}

		if (_transform != null) {
			
			this.isSearching = true;
			
			PolyNav2D.current.FindPath(transform.position, _transform.position,
			                           s => SetPath(s));
		}
		else {
			this.controller.SetPath(null);
		}
	}
	
	/// <summary>
	/// Called back by PolyNav2D when the path is found, and clears the pending flag; a target that
	/// waited meanwhile is asked for next.
	/// </summary>
	private void SetPath(List<Vector2> _path) {
		this.isSearching = false;
		
		this.controller.SetPath(_path);

		if (this.nextTarget != null) {
			Transform target = this.nextTarget;
			this.nextTarget = null;
			this.SetDestination(target);
		}
	}

	private void OnDrawGizmos() {
		if (returnable) {
			Gizmos.color = Color.red;
			Gizmos.DrawWireSphere(transform.position, this.returnRange);
		}
		
		if (sensible) {
			Gizmos.color = Color.green;
			Gizmos.DrawWireSphere(transform.position, this.senseRange);
		}
	}
}
