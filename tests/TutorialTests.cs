/*
 * Walks the tutorial scene step by step and checks the turtle guide and TurtleMoveScript on their
 * own. Hold keeps one touch on a side while time runs, and the tests read the step, the hint text
 * and the count of "Good" sounds as the turtle's path and pearls are passed. Text and step timings
 * are read at points on either side of each change.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class TutorialTests : GameTest {
	static TutorialScript Tutorial {
		get { return Object.FindObjectOfType<TutorialScript>(); }
	}

	static void Hold(float x, float seconds) {
		// x 1000 is the right side and x 100 the left.
		Input.SetTouches(new Touch { phase = TouchPhase.Moved, position = new Vector2(x, 100) });
		Run(seconds);
	}

	[Fact]
	public void TheTutorialWalksThroughItsSteps() {
		Load("tutorial");
		Run(0.4f);
		Assert.Equal("Watch your fish for a moment.", Tutorial.text.text);
		Run(2);
		Assert.Equal("Touching the screen makes the fish swim.", Tutorial.text.text);
		Run(2);
		Assert.Equal("Hold the left side of the screen to turn left.", Tutorial.text.text);
		Assert.Same(Tutorial.dirSprite[0], Tutorial.imgDir.sprite);
		Assert.True(Tutorial.imgMoveL.IsActive());
		// A right hold of 1.5 s only moves on to step 1; the left hold then gives step 2 and a
		// single "Good".
		Hold(1000, 1.5f);
		Assert.Equal(1, Tutorial.step);
		Hold(100, 1.1f);
		Assert.Equal(2, Tutorial.step);
		Assert.Single(MasterAudio.fired, "Good");
		Hold(1000, 0.9f);
		// 0.9 s on the right is not enough; 0.2 s more, 1.1 s in all, reaches step 3.
		Assert.Equal(2, Tutorial.step);
		Assert.Equal("Hold the right side of the screen to turn right.", Tutorial.text.text);
		Hold(1000, 0.2f);
		Assert.Equal(3, Tutorial.step);
		Run(0.5f);
		Assert.Equal("Swim the way the arrow points.", Tutorial.text.text);

		// Toward goal1, up and to the right: turning left is refused, the hint points right.
		FishControllerScript fish = Object.FindObjectOfType<FishControllerScript>();
		fish.transform.position = Vector3.zero;
		fish.transform.eulerAngles = Vector3.zero;
		Hold(100, 1 / 60f);
		// The fish faces 0° at the origin with goal1 up and to its right, so a left touch is
		// refused and the right-hand hint lights.
		Assert.False(fish.moveL);
		Assert.True(Tutorial.imgMoveR.IsActive());
		Hold(1000, 1 / 60f);
		Assert.True(fish.moveR);
		// Placing the fish 3 units from goal1 on each axis finishes step 3.
		fish.transform.position = Tutorial.goal1.position - new Vector3(3, 3, 0);
		Hold(1000, 0.5f);
		Assert.Equal(4, Tutorial.step);
		Assert.Equal("Follow the turtle.", Tutorial.text.text);

		// The turtle done, step8, and the text goes once the timer passes 5 s.
		TurtleAIGuideScript turtle = Object.FindObjectOfType<TurtleAIGuideScript>();
		// Setting the turtle's private count to 1 ends its guided part.
		typeof(TurtleAIGuideScript).GetField("count", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(turtle, 1);
		Run(0.5f);
		Assert.Equal("Well done! Now swim to the finish.", Tutorial.text.text);
		Run(4.3f);
		Assert.Equal("Well done! Now swim to the finish.", Tutorial.text.text);
		Run(0.6f);
		// The text is still shown 4.8 s in and is empty by 5.4 s; four "Good" sounds have played
		// in all.
		Assert.Equal("", Tutorial.text.text);
		Assert.Equal(4, MasterAudio.fired.FindAll(e => e == "Good").Count);
	}

	[Fact]
	public void TheTurtleLeadsFromPearlToPearl() {
		Load("tutorial");
		Tutorial.step = 4;
		TurtleAIGuideScript turtle = Object.FindObjectOfType<TurtleAIGuideScript>();
		Vector3 start = turtle.transform.position;
		Run(1);
		// The turtle stays put until the fish comes within 1 unit of it.
		Assert.Equal(start, turtle.transform.position);
		Object.FindObjectOfType<FishControllerScript>().transform.position = start + new Vector3(1, 0, 0);
		Run(5);
		// After 5 s it waits within 1 unit of the first pearl and shows the pearl hint at full
		// alpha.
		Assert.True((turtle.pearl[0].position - turtle.transform.position).magnitude < 1);
		Assert.Equal("Eat the pearl to go on.", Tutorial.text.text);
		Assert.True(Tutorial.text.color.a >= 1);
		Assert.False(turtle.isFinish());
		foreach (Transform pearl in turtle.pearl) {
			pearl.gameObject.SetActive(false);
		}
		// Once every pearl is hidden, the turtle goes on.
		Run(1);
		Assert.Equal("Follow the turtle.", Tutorial.text.text);
		Run(20);
		Assert.Equal(4, MasterAudio.fired.FindAll(e => e == "Good").Count);
		Assert.True((turtle.path[3].position - turtle.transform.position).magnitude < 1);
		Assert.True(turtle.isFinish());
		// After 20 s it is within 1 unit of path[3], finished, and the tutorial is at step 6.
		Assert.Equal(6, Tutorial.step);
	}

	[Fact]
	public void TheTurtleTurnsTowardItsPointAndFinishesThePath() {
		TurtleMoveScript mover = null;
		GameObject turtle = Make("Turtle", g => {
			g.AddComponent<Rigidbody2D>();
			g.AddComponent<Animator>();
			mover = g.AddComponent<TurtleMoveScript>();
			mover.maxVelocity = 1;
			mover.maxTorque = 90;
		});
		// With no path set, the mover counts as finished.
		Assert.True(mover.isFinish());
		mover.SetPath(new List<Vector2> { Vector2.zero, new Vector2(0.3f, 5) });
		Run(0.5f);
		// A target almost straight up needs no turn: the angle stays 0 and the turtle moves up.
		Assert.Equal(0, turtle.transform.eulerAngles.z);
		Assert.True(turtle.GetComponent<Rigidbody2D>().velocity.y > 0);
		mover.SetPath(new List<Vector2> { Vector2.zero, new Vector2(20, turtle.transform.position.y) });
		Run(0.5f);
		// A target far to the right turns it to 315°, 45° clockwise, in half a second, with speed
		// kept under maxVelocity 1.
		Assert.Equal(315, turtle.transform.eulerAngles.z, 0);
		Assert.InRange(turtle.GetComponent<Rigidbody2D>().velocity.magnitude, 0.1f, 1);
		Assert.False(mover.isFinish());
		turtle.transform.position = new Vector3(19, turtle.transform.position.y, 0);
		Run(1 / 60f);
		// At x 19, one unit short of the end, the path counts as finished.
		Assert.True(mover.isFinish());
	}
}
