/*
 * Moves a 2D rigidbody along a list of points. Update turns the transform toward the current point
 * at maxTorque degrees per second, sets the thrust to maxVelocity and advances the index once
 * close. Thrust then decays, is applied as a force along the facing direction, and speed is capped
 * at maxVelocity. The animator's speed parameter mirrors the thrust.
 */
using UnityEngine;
using System.Collections.Generic;

public class TurtleMoveScript : MonoBehaviour 
{
	public float maxVelocity;
	
	public float maxTorque;
	
	private float velocity;
	
	private Animator animator;
	
	private List<Vector2> path;
	
	private int currentIndex;
	
	void Awake()
	{
		animator = GetComponent<Animator>();
		currentIndex = 0;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(path != null && path.Count > currentIndex)
		{
			Vector2 delta = path[currentIndex] - new Vector2(this.transform.position.x, this.transform.position.y);
			// Forward is the z angle plus 90°, i.e. the transform's local up axis.
			Vector2 directional = new Vector2(Mathf.Cos ((this.transform.eulerAngles.z + 90) * Mathf.Deg2Rad), Mathf.Sin ((this.transform.eulerAngles.z +90) * Mathf.Deg2Rad));
			float curRot = Mathf.Atan2(delta.y, delta.x) * Mathf.Rad2Deg;
			float nextRot = Mathf.Atan2(directional.y, directional.x) * Mathf.Rad2Deg;
			float angle = nextRot - curRot;
			if(angle > 180.0f) angle -= 360.0f;
			if(angle < -180.0f) angle += 360.0f;
			// A ±5° dead zone avoids jitter; a positive angle means facing is counter-clockwise of
			// the target, so it turns by negative z.
			if(angle > 5)
			{
				this.transform.Rotate(new Vector3(0,0,-maxTorque * Time.deltaTime));	
			}
			else if(angle < -5)
			{
				this.transform.Rotate(new Vector3(0,0,+maxTorque * Time.deltaTime));
			}
			
			velocity = maxVelocity;
			
			Vector2 dis = new Vector2(this.transform.position.x, this.transform.position.y) - path[currentIndex];
			// Compares squared distance with √2, the magnitude of (1,1), so a point counts as
			// reached within about 1.19 units.
			if(dis.x * dis.x + dis.y * dis.y < Vector2.one.magnitude)
			{
				currentIndex++;
			}
		}
		if(Time.timeScale == 0)
		{
			return;
		}
		if(velocity > 0)
		{
			// Example: maxVelocity 2 sets thrust 2; with no points left it falls by 4 per second
			// and reaches zero after 0.5 s.
			velocity -= Time.deltaTime * maxVelocity * 2;
			Vector2 directional = new Vector2(Mathf.Cos ((this.transform.eulerAngles.z + 90) * Mathf.Deg2Rad), Mathf.Sin ((this.transform.eulerAngles.z +90) * Mathf.Deg2Rad));
			rigidbody2D.AddForce(directional.normalized * velocity);
			
			if(rigidbody2D.velocity.magnitude > maxVelocity)
			{
				rigidbody2D.velocity = rigidbody2D.velocity.normalized * maxVelocity;
			}
		}
		else
		{
			velocity = 0;
		}
		animator.SetFloat("speed",velocity);
	}
	
	public void SetPath(List<Vector2> _path)
	{
		path = _path;
		currentIndex = 0;
		if(path != null && path.Count > 1)
		{
			// Following starts at the second point when there are several; a single-point path
			// targets that point.
			currentIndex = 1;
		}
	}
	
	public bool isFinish()
	{
		if(path != null && path.Count > currentIndex)
		{
			return false;
		}
		
		return true;
	}
	
	void OnDrawGizmos()
	{
		Gizmos.color = Color.blue;

		if(path != null && path.Count > currentIndex)
		{
			Gizmos.DrawLine(this.transform.position, path[currentIndex]);
			for(int i = currentIndex; i < path.Count-1;i++)
			{
				Gizmos.DrawLine(path[i], path[i+1]);
			}
		}
	}
}
