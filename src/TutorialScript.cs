/*
 * Runs a step-by-step tutorial that can block the player's movement. canMove moves step from -1 up
 * to 5 through timers, holding left or right, reaching goal1 and the turtle guide finishing. It
 * adds Time.deltaTime, so it relies on being called every frame. Update moves step 5 to 6 after
 * five seconds and hides the move hints each frame. It also cross-fades the guide text and
 * direction image, swapping in the label and sprite that SetGuideText and canMove queued once the
 * fade-out ends.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class TutorialScript : MonoBehaviour 
{
	private FishControllerScript controller;
	
	private TurtleAIGuideScript turtle;
	
	public Transform goal1;
	
	[HideInInspector]
	public int step = 0;
	
	float timer = 0;
	
	public Image imgMoveL;
	public Image imgMoveR;
	public Image imgDir;
	public Text text;
	
	public Sprite[] dirSprite;
	
	bool isFadeIn = false;
	string nextLabel;
	Sprite nextSprite;
	
	void Start()
	{
		controller = FindObjectOfType<FishControllerScript>();
		turtle = FindObjectOfType<TurtleAIGuideScript>();
		step = -1;
		// Starting transparent with isFadeIn false makes the first Update go straight to the swap
		// branch and fade in step1's label.
		text.color = new Color(1,1,1,0);
		imgDir.color = text.color;
		SetGuideText("Tutorial.step1");
	}
	
	void Update() 
	{
		// Hints stay visible only while canMove keeps re-enabling them.
		imgMoveL.gameObject.SetActive(false);
		imgMoveR.gameObject.SetActive(false);
		
		if(step == 5)
		{
			timer += Time.deltaTime;
			if(timer > 5.0f)
			{
				step ++;
				SetGuideText(string.Empty);
			}
		}
		
		if(isFadeIn)
		{
			if(text.color.a < 1)
			{
				text.color = new Color(1,1,1,text.color.a + Time.deltaTime*3);
				// imgDir follows the text's alpha only while it has a sprite, so a null sprite
				// leaves its color unchanged.
				if(imgDir.sprite)
				{
					imgDir.color = text.color;
				}
			}
		}
		
		if(!isFadeIn)
		{
			// At 3 alpha per second, a full fade-out takes about a third of a second before the
			// label swap.
			float alpha = text.color.a - Time.deltaTime*3;
			if(alpha > 0)
			{
				text.color = new Color(1,1,1,alpha);
				if(imgDir.sprite)
				{
					imgDir.color = text.color;
				}
			}
			else
			{
				isFadeIn = true;
				alpha = 0;
				text.color = new Color(1,1,1,alpha);
				if(imgDir.sprite)
				{
					imgDir.color = text.color;
				}
				text.text = nextLabel;
				imgDir.sprite = nextSprite;
			}
		}
	}
	
	/// <summary>
	/// Returns false to block movement during the opening timers, while the wrong direction is held
	/// in steps 1–2, and when a turn in step 3 would widen the heading error.
	/// </summary>
	public bool canMove()
	{
		if(step == -1)
		{
			timer += Time.deltaTime;
			if(timer > 2.0f)
			{
				timer = 0.0f;
				step++;
				SetGuideText("Tutorial.step2");
			}
			return false;
		}
		else if (step == 0)
		{
			timer += Time.deltaTime;
			if(timer > 2.0f)
			{
				timer = 0.0f;
				step++;
				SetGuideText("Tutorial.step3");
				// Set after SetGuideText, yet still paired with step3's label, because the sprite
				// is swapped only when the fade-out finishes.
				nextSprite = dirSprite[0];
			}
			return false;
		}
		else if(step == 1)
		{
			imgMoveL.gameObject.SetActive(true);
			imgMoveR.gameObject.SetActive(false);
			// Left alone must be held for over a second without a break; releasing it or pressing
			// both resets the timer and blocks movement.
			if(controller.moveL && !controller.moveR)
			{
				timer += Time.deltaTime;
				if(timer > 1)
				{
					timer = 0.0f;
					step++;
					nextSprite = dirSprite[2];
					SetGuideText("Tutorial.step4");
					MasterAudio.FireCustomEvent("Good",this.transform.position);
				}
			}
			else
			{
				timer = 0.0f;
				return false;
			}
		}
		else if(step == 2)
		{
			imgMoveL.gameObject.SetActive(false);
			imgMoveR.gameObject.SetActive(true);
			if(controller.moveR && !controller.moveL)
			{
				timer += Time.deltaTime;
				if(timer > 1)
				{
					timer = 0.0f;
					step++;
					nextSprite = dirSprite[1];
					SetGuideText("Tutorial.step5");
					MasterAudio.FireCustomEvent("Good",this.transform.position);
				}
			}
			else
			{
				timer = 0.0f;
				return false;
			}
		}
		else if(step == 3)
		{
			// Example: with goal1 3 units away step 4 begins; farther out, the hint points to the
			// turn that reduces the heading error.
			Vector2 targetVec = (goal1.position - controller.transform.position);
			if(targetVec.magnitude < 5.0f)
			{
				step++;
				nextSprite = null;
				SetGuideText("Tutorial.step6");
				MasterAudio.FireCustomEvent("Good",this.transform.position);
			}
			Vector2 directional = new Vector2(Mathf.Cos ((controller.transform.eulerAngles.z + 90) * Mathf.Deg2Rad), Mathf.Sin ((controller.transform.eulerAngles.z +90) * Mathf.Deg2Rad));
			float curRot = Mathf.Atan2(targetVec.y, targetVec.x) * Mathf.Rad2Deg;
			float nextRot = Mathf.Atan2(directional.y, directional.x) * Mathf.Rad2Deg;
			float angle = nextRot - curRot;
			if(angle > 180.0f) angle -= 360.0f;
			if(angle < -180.0f) angle += 360.0f;
			// Within ±30° the hints only show the turning side; beyond 30° the turn that widens
			// the gap is refused.
			if(angle <= 30.0f && angle > -30.0f)
			{
				if(angle > 0)
				{
					imgMoveL.gameObject.SetActive(false);
					imgMoveR.gameObject.SetActive(true);
				}
				else
				{
					imgMoveR.gameObject.SetActive(false);
					imgMoveL.gameObject.SetActive(true);
				}
			}
			if(angle > 30)
			{
				imgMoveL.gameObject.SetActive(false);
				imgMoveR.gameObject.SetActive(true);
				if(controller.moveL && !controller.moveR)
				{
					return false;
				}
			}
			else if(angle < -30)
			{
				imgMoveR.gameObject.SetActive(false);
				imgMoveL.gameObject.SetActive(true);
				if(controller.moveR && !controller.moveL)
				{
					return false;
				}
			}
		}
		else if(step == 4)
		{
			// Step 4 ends when the turtle guide reports its laps done; step 5 then runs its
			// five-second timer in Update.
			if(turtle.isFinish())
			{
				step++;
				SetGuideText("Tutorial.step8");
				MasterAudio.FireCustomEvent("Good",this.transform.position);
			}
		}
		return true;
	}
	
	public void SetGuideText(string msg)
	{
		string label = ScriptLocalization.Get(msg);
		// The text already shown or on its way in keeps its fade.
		if(label == nextLabel)
		{
			return;
		}
		// Clearing isFadeIn fades out the current label; Update shows nextLabel once alpha reaches
		// zero.
		isFadeIn = false;
		nextLabel = label;
	}
}
