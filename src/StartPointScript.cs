using UnityEngine;

public class StartPointScript : MonoBehaviour 
{
	public GameObject fishPrefab;
	public float dirAngle;
	
	// Use this for initialization
	void Awake () 
	{
		// Reuses an existing Player so only one fish exists; only a new fish is spawned at this
		// point, but either one gets the heading.
		GameObject fish = GameObject.FindGameObjectWithTag("Player");
		if(fish == null)
		{
			fish = Instantiate(fishPrefab, this.transform.position, Quaternion.identity) as GameObject;
		}
		// Negated so a positive dirAngle turns clockwise.
		fish.transform.eulerAngles = new Vector3(0, 0, -dirAngle);
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
