/*
 * Drives a horizontally scrolling stage-select map. Start restores the saved x position and loads
 * each child node's pearl count into totalPearl. It locks nodes past openStage, and from index 15
 * on unless theme.open.2 is set, then moves focus onto the last unlocked node. Update turns mouse
 * drags into a target velocity, which Move smooths with speed and mass and bounces off the lLimit
 * and rLimit markers. ShowPopup compares totalPearl with 40 to offer the unlock, and UnlockOK
 * opens node 15 and saves the flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageController : MonoBehaviour
{
	public float speed = 50.0f;
	public float mass = 30.0f;
	
	private bool touchDown;
	
	private Vector3 lastPosition;
	private Vector3 velocity;

	public Transform lLimit;
	public Transform rLimit;
	
	public Transform focus;
	
	public Transform nodeList;
	
	[HideInInspector]
	public int totalPearl;
	
	public GameObject popup;
	public Text pearlLabel;
	public Image morePopup;
	public Image unlockPopup;
	public Image reviewPopup;
	
	// Use this for initialization
	void Start ()
	{
		float worldX = CryptoPlayerPrefs.GetFloat("worldX",this.transform.position.x);
		this.transform.position = new Vector3(worldX, this.transform.position.y, this.transform.position.z);
		velocity = Vector3.zero;
		int openStage = CryptoPlayerPrefs.GetInt("openStage",0);
		bool unlock = CryptoPlayerPrefs.GetInt("theme.open.2",0) > 0;
		
		totalPearl = 0;
		
		for(int i = 0 ; i < nodeList.childCount ; i++)
		{
			NodeScript node = nodeList.GetChild(i).GetComponent<NodeScript>();
			// Pearl keys are built from the node's GameObject name, so renaming a node child
			// changes which saved value it reads.
			node.SetPearl(CryptoPlayerPrefs.GetInt(string.Format("pearl{0}",node.name)));
			totalPearl += node.GetPearl();
			// Example: openStage 3 unlocks children 0–3; with openStage 20 and the theme closed,
			// 0–14 unlock and 15–20 stay locked, leaving focus on child 14.
			if(i <= openStage)
			{
				if(!unlock && i >= 15)
				{
					node.SetLock(true);
				}
				else
				{
					focus.position = node.transform.position;
					node.SetLock(false);
				}
			}
			else
			{
				node.SetLock(true);
			}
		}
		
		// checkReview uses plain PlayerPrefs and is written as 1 before showing, so later Starts
		// skip the review popup.
		if(openStage >= 5 && PlayerPrefs.GetInt("checkReview",0) == 0)
		{
			PlayerPrefs.SetInt("checkReview",1);
			popup.SetActive(true);
			reviewPopup.gameObject.SetActive(true);
		}
		
		Text pearlT = FindObjectOfType<UIWorldScript>().pearl;
		pearlT.text = string.Format("x{0}",totalPearl);
	}
	
	// Update is called once per frame
	void Update ()
	{
		// While a popup is open Move isn't called, so the map freezes instead of coasting.
		if(popup.activeSelf)
		{
			return;
		}
		if(Input.GetMouseButtonDown(0))
		{
			touchDown = true;
			lastPosition = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10));
		}
		if(Input.GetMouseButtonUp(0))
		{
			touchDown = false;
		}
		Vector2 vec = Vector3.zero;
		if(touchDown && Input.GetMouseButton(0)) 
		{
			Vector3 gPosition = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10));
			// Last minus current makes the map move opposite the drag, like scrolling content.
			vec = lastPosition - gPosition;
			Move(vec);
			lastPosition = gPosition + velocity * Time.deltaTime; 
		}
		else
		{
			Move(vec);
		}
	}
	
	void Move (Vector3 vec)
	{
		vec.y = 0;
        Vector3 desiredVelocity = vec * speed;
        Vector3 steering = desiredVelocity - velocity;
        // Steering is clamped to speed and divided by mass, so velocity closes 1/mass of the gap
        // per frame; with mass 30, a velocity of 10 and a zero target becomes about 9.67, which is
        // how the map coasts to a stop.
        steering = Vector2.ClampMagnitude(steering, speed);
        velocity += steering / mass;
        
        Vector3 lTarget = Camera.main.WorldToViewportPoint(lLimit.position);
        Vector3 rTarget = Camera.main.WorldToViewportPoint(rLimit.position);
        // Blocked when the left marker is already inside the view while moving negative, or the
        // right marker is inside while moving positive.
        bool max = (lTarget.x > 0 && velocity.x < 0) || (rTarget.x < 1 &&  velocity.x > 0);
        if(max)
        {
			touchDown = false;
			// The x velocity is reversed and halved as a bounce, and the drag ends so the finger
			// can't keep pushing past the edge.
			velocity.x = velocity.x > 0 ? -1 * Mathf.Abs(velocity.x)*0.5f : Mathf.Abs(velocity.x)*0.5f;
        }
        
        this.transform.position += velocity * Time.deltaTime;
	}
	
	public void ShowPopup()
	{
		bool unlock = CryptoPlayerPrefs.GetInt("theme.open.2",0) > 0;
		
		if(!unlock)
		{
			// With 40 or more pearls the unlock confirmation shows instead; once the theme is open
			// nothing happens.
			if(totalPearl < 40)
			{
				popup.gameObject.SetActive(true);
				morePopup.gameObject.SetActive(true);
				pearlLabel.text = string.Format("{0}/40",totalPearl);
			}
			else
			{
				popup.gameObject.SetActive(true);
				unlockPopup.gameObject.SetActive(true);
			}
		}
	}
	
	public void UnlockOK()
	{
		// Child 15 is the first node Start locks behind theme.open.2; saving at once keeps the
		// unlock after a restart, and Theme2 then rereads the flag.
		NodeScript node = nodeList.GetChild(15).GetComponent<NodeScript>();
		focus.position = node.transform.position;
		node.SetLock(false);
		CryptoPlayerPrefs.SetInt("theme.open.2",1);
		CryptoPlayerPrefs.Save ();
		popup.gameObject.SetActive(false);
		unlockPopup.gameObject.SetActive(false);
		FindObjectOfType<Theme2>().UpdateImage();
	}
}
