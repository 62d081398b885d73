/*
 * Leads the Player-tagged object along the path waypoints. The fish holds still while the player
 * is outside senseRange, heads for the current waypoint when the player comes within it, and stops
 * again when the player leaves. While it holds still, it turns toward the player with torque.
 * After loop laps it stops for good, unless loop is 0. Paths come from PolyNav2D, and a request
 * made while another is pending is dropped.
 */
using UnityEngine;
using System.Collections.Generic; 

public class FishAIGuideScript : MonoBehaviour {
	public float senseRange = 3.0f;
	
	public int loop;
	public Transform[] path;
	
	private FishMoveScript controller;
	private GameObject player;
	
	private int currentIndex;
	private int count;
	private bool isStay;
	private bool isSearching;
	
	private void Awake() {
		controller = GetComponent<FishMoveScript>();
		currentIndex = 0;
		count = 0;
		
		isStay = true;
	}
	
	private void Update() {
		if (count < loop || loop == 0) {
			if (player == null) {
				this.isStay = true;

				player = GameObject.FindGameObjectWithTag("Player");
			}
			else {
				Vector2 delta = player.transform.position - transform.position;
				bool inAreaR = delta.x * delta.x + delta.y * delta.y < senseRange * senseRange;

				if (this.isStay && inAreaR) {
					Debug.Log("Move");

					this.isStay = false;
					this.SetDestination(path[currentIndex]);
				}
				else if (!this.isStay && !inAreaR) {
					this.isStay = true;
					
					Debug.Log("Stay");

					this.SetDestination(null);
				}
			}
			
			if (!isStay) {
				Vector2 delta = path[currentIndex].position - transform.position;
				if (delta.x * delta.x + delta.y * delta.y < Vector2.one.sqrMagnitude) {
					if (currentIndex < path.Length - 1) {
						currentIndex++;
					}
					else {
						currentIndex = 0;
						count++;
					}

					Debug.Log("Next");

					this.SetDestination(path[currentIndex]);
				}
			}
			else {
				if (this.player != null) {
					Vector2 delta = player.transform.position - transform.position;
					// The facing is the fish's local up direction, so the z angle is offset by +90
					// degrees.
					Vector2 directional = new Vector2(Mathf.Cos((transform.eulerAngles.z + 90) * Mathf.Deg2Rad), Mathf.Sin((transform.eulerAngles.z + 90) * Mathf.Deg2Rad));
					
					float curRot = Mathf.Atan2(delta.y, delta.x) * Mathf.Rad2Deg;
					float nextRot = Mathf.Atan2(directional.y, directional.x) * Mathf.Rad2Deg;
					// This is the signed bearing of the player relative to the facing, wrapped
					// into -180..180. For example, facing 90 with the player at 150 gives 60,
					// which is above 20, so a positive, counterclockwise torque turns the fish
					// toward the player; within ±20 degrees no torque is added.
					float rot = curRot - nextRot;
					if (rot > 180)
					{
						rot -= 360;
					}
					if (rot < -180)
					{
						rot += 360;
					}

					if (rot > 20) {
						this.transform.rigidbody2D.AddTorque(this.controller.maxTorque);
					}
					else if (rot < -20) {
						this.transform.rigidbody2D.AddTorque(-this.controller.maxTorque);
					}
				}
			
			}
		}
		else if (!isStay) {
			Debug.Log("Finish");

			isStay = true;
			this.SetDestination(null);
		}
	}
	
	private void SetDestination(Transform _transform) {
		// Unlike the chase script, a target asked for while a search is pending is dropped rather
		// than queued.
		if (_transform != null && this.isSearching) {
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
	
	private void SetPath(List<Vector2> _path) {
		this.isSearching = false;
		
		// A path found after the guide was told to stay is dropped.
		this.controller.SetPath(this.isStay ? null : _path);
	}

	private void OnDrawGizmos() {
		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere(transform.position, this.senseRange);
	}
}
