/*
 * Guides a tutorial turtle through path waypoints, using PolyNav2D to find routes. For the first
 * three waypoints it moves only while the Player is within senseRange, unless that waypoint's
 * pearl is already inactive. It also won't advance past one of them until its pearl is inactive,
 * and it updates TutorialScript's guide text as it goes. Later waypoints advance freely and wrap
 * to 0, counting laps until loop is reached, where 0 means endless. SetDestination requests routes
 * asynchronously, and SetPath passes them to TurtleMoveScript.
 */
using UnityEngine;
using System.Collections.Generic;

public class TurtleAIGuideScript : MonoBehaviour 
{
	private TutorialScript tutorial;
	private TurtleMoveScript controller;
	private GameObject player;
	
	public Transform[] path;
	public Transform[] pearl;
	
	private int currentIndex;
	public int loop;
	private int count;
	
	private bool isStay;
	private bool isWait;
	
	public float senseRange = 3;
	private bool isSearching;
	
	private Transform body;
	
	private Transform tail;
	
	void Awake()
	{
		tutorial = FindObjectOfType<TutorialScript>();
		controller = GetComponent<TurtleMoveScript>();
		currentIndex = 0;
		count = 0;
		isStay = true;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(count < loop || loop == 0)
		{
			if(player == null)
			{
				isStay = true;
				player = GameObject.FindGameObjectWithTag("Player");
			}
			else
			{
				Vector2 dis = player.transform.position - this.transform.position;
				bool patrol = dis.x * dis.x + dis.y * dis.y < senseRange * senseRange;
				// pearl needs at least three entries: waypoints 0–2 pair with a pearl, and from 3
				// on the turtle keeps moving whether the player is near or not.
				if((currentIndex < 3 && !pearl[currentIndex].gameObject.activeSelf) || currentIndex >= 3)
				{
					patrol = true;
				}
				if(isStay && patrol)
				{
					isStay = false;
					SetDestination(path[currentIndex]);
				}	
				else if(!isStay && !patrol)
				{
					isStay = true;
					SetDestination(null);
				}
			}
			
			if(!isStay)
			{
				Vector2 dis = path[currentIndex].position - this.transform.position;
				// Arrival means a squared distance under 1, i.e. within 1 unit.
				if(dis.x * dis.x + dis.y * dis.y < 1)
				{
					if(currentIndex < 3)
					{
						if(!pearl[currentIndex].gameObject.activeSelf)
						{
							if(tutorial.step == 4)
							{
								tutorial.SetGuideText("Tutorial.step6");
								MasterAudio.FireCustomEvent("Good",this.transform.position);
							}
							currentIndex++;
							// Setting isStay makes the next frame's sense check request a route to
							// the new waypoint.
							isStay = true;
						}
						else
						{
							if(tutorial.step == 4)
							{
								tutorial.SetGuideText("Tutorial.step7");
							}
						}
					}
					else
					{
						if(currentIndex < path.Length -1)
						{
							currentIndex++;
						}
						else
						{
							currentIndex = 0;
							count ++;
						}
						isStay = true;
					}
				}
				else
				{
					if(path.Length > currentIndex)
					{
						// Re-requested each frame while moving; SetDestination ignores calls while
						// a search is pending, so the route refreshes only as fast as PolyNav2D
						// answers.
						SetDestination(path[currentIndex]);
					}
				}
			}
		}
		else
		{
			if(!isStay)
			{
				isStay = true;
				SetDestination(null);
			}
		}
	}
	
	void SetDestination(Transform _transform)
	{
		// Only one search runs at a time, but a null destination still stops the turtle at once.
		if(_transform != null && isSearching)
		{
			return;
		}
		if(_transform != null)
		{
			isSearching = true;
			PolyNav2D.current.FindPath(this.transform.position, _transform.position, SetPath);
		}
		else 
		{
			controller.SetPath(null);
		}
	}
	
	void SetPath(List<Vector2> _path)
	{
		isSearching = false;
		// A path found after the turtle was told to stay is dropped.
		controller.SetPath(isStay ? null : _path);
	}
	
	void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(this.transform.position, senseRange);
	}
	
	/// <summary>
	/// True only after a finite loop count has been completed and the turtle has stopped;
	/// TutorialScript polls this at step 4.
	/// </summary>
	public bool isFinish()
	{
		if(isStay && loop != 0 && count >= loop)
		{
			return true;
		}
		return false;
	}
}
