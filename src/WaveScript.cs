/*
 * Scrolls child sprites sideways at speed and wraps each one that leaves the camera view back to
 * the other end.
 */
using UnityEngine;

public class WaveScript : MonoBehaviour
{
	Vector3 dir;
	public float speed = 1;

	// Use this for initialization
	void Awake()
	{
		dir = new Vector2(-1, 0);
	}

	void Update()
	{
		for (int ii = 0; ii < transform.childCount; ++ii)
		{
			Transform child = transform.GetChild(ii);
			child.localPosition += dir * speed * Time.deltaTime;

			if (speed > 0)
			{
				if (Camera.main.WorldToViewportPoint(child.position).x < -0.2)
				{
					// The jump is 4 units per child: with 5 children, a sprite 20% past the left
					// edge of the view moves 20 units to the right.
					child.localPosition -= dir * 4.0f * transform.childCount;
				}
			}
			else
			{
				if (Camera.main.WorldToViewportPoint(child.position).x > 1.2)
				{
					child.localPosition += dir * 4.0f * transform.childCount;
				}
			}
		}
	}
}
