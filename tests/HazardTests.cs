/*
 * Drives the game's hazard and scenery scripts through the test engine. Each test builds objects
 * with Make, delivers trigger or collision messages by hand through Tell, and advances time with
 * Run or with single Engine.Frame calls. It then checks transforms, bodies, animator flags and the
 * recorded sound and vibration counts. With adds the Animator and any extra parts before the
 * script, so they already exist when Make activates the object and the script wakes. Joints and
 * Swings build and measure the hinge chains that the plant scripts drive.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class HazardTests : GameTest {
	// An object with an Animator, any other parts, then the script.
	static T With<T>(Action<GameObject> parts = null, float x = 0, float y = 0) where T : Component, new() {
		return Make(typeof(T).Name, g => {
			g.AddComponent<Animator>();
			parts?.Invoke(g);
			g.AddComponent<T>();
		}, x, y).GetComponent<T>();
	}

	// Something that enters a trigger or hits a body: a collider with a tag and a body.
	static Collider2D Other(string tag, float x = 0, float y = 0, float vy = 0) {
		return Make(tag, g => {
			g.tag = tag;
			g.AddComponent<Collider2D>();
			g.AddComponent<Rigidbody2D>().velocity = new Vector2(0, vy);
		}, x, y).GetComponent<Collider2D>();
	}

	static void Tell(Component target, string message, Collider2D other) {
		// Collision messages get a Collision2D wrapped around the other collider, while trigger
		// messages get the collider itself, so each message gets the argument type it expects.
		target.gameObject.SendMessage(message, message.StartsWith("OnCollision") ? new Collision2D(other) : other);
	}

	// Hinge joints, their motors on, on the children of the object's children, as the plants have them.
	static HingeJoint2D[] Joints(GameObject plant, int count) {
		HingeJoint2D[] joints = new HingeJoint2D[count];
		// The joints sit two levels down, as plant, then a Stem child, then one Part per joint.
		Transform stem = new GameObject("Stem").transform;
		stem.parent = plant.transform;
		for (int i = 0; i < count; i++) {
			joints[i] = new GameObject("Part").AddComponent<HingeJoint2D>();
			joints[i].transform.parent = stem;
			joints[i].useMotor = true;
			// The starting speed of 50 differs from the -20 the seaweed test expects, so that test
			// sees the script's own value.
			joints[i].motor = new JointMotor2D { motorSpeed = 50 };
		}
		return joints;
	}

	// Over a second, each joint swings past -3 and 3 degrees and no farther than the limit.
	static void Swings(HingeJoint2D[] joints, float limit) {
		// Both arrays start at zero, so a joint that stays on one side fails. For example, a joint
		// swinging only between 1 and 5 degrees keeps low at 0, outside -limit to -3.
		float[] low = new float[joints.Length], high = new float[joints.Length];
		// Sixty frames of 1/60 s make one second of engine time.
		for (int frame = 0; frame < 60; frame++) {
			Engine.Frame(1 / 60f);
			for (int i = 0; i < joints.Length; i++) {
				low[i] = Math.Min(low[i], joints[i].jointAngle);
				high[i] = Math.Max(high[i], joints[i].jointAngle);
			}
		}
		Assert.All(low, a => Assert.InRange(a, -limit, -3));
		Assert.All(high, a => Assert.InRange(a, 3, limit));
	}

	[Fact]
	public void TheBirdFacesThePlayerAndAttacksLater() {
		BirdScript bird = With<BirdScript>();
		Collider2D player = Other("Player", 3, 0);
		Engine.Frame(1 / 60f);
		// With the player 3 units to the right, the bird reaches a z angle of 90 by 0.5 s. Its
		// attack flag turns on only between 0.5 and 1.1 s, and it clears at once on exit.
		Tell(bird, "OnTriggerEnter2D", player);
		Run(0.5f);
		Assert.Equal(90, bird.transform.eulerAngles.z, 2);
		Assert.False(bird.GetComponent<Animator>().GetBool("isAttack"));
		Run(0.6f);
		Assert.True(bird.GetComponent<Animator>().GetBool("isAttack"));
		Tell(bird, "OnTriggerExit2D", player);
		Assert.False(bird.GetComponent<Animator>().GetBool("isAttack"));
	}

	[Fact]
	public void TheBubbleRisesPushesAndPops() {
		Cam();
		GameObject vent = Make("Vent", g => g.transform.eulerAngles = new Vector3(0, 0, 90));
		BubbleScript bubble = With<BubbleScript>(g => {
			g.AddComponent<Rigidbody2D>();
			g.AddComponent<SpriteRenderer>();
			g.transform.parent = vent.transform;
		});
		bubble.Force();
		// With time stopped, ten seconds of frames leave the bubble alive, and it has still fired
		// its "Bubble" sound.
		Time.timeScale = 0;
		Run(10);
		Assert.True(bubble.gameObject.activeSelf);
		Assert.Contains("Bubble", MasterAudio.fired);
		Time.timeScale = 1;
		Engine.Frame(1 / 60f);
		// Under a vent turned 90 degrees, the first frame gives a velocity of -200/60, about
		// -3.333, along x and none along y. Half a second later the bubble is over 0.4 faster
		// leftward.
		Assert.Equal(-200 / 60f, bubble.rigidbody2D.velocity.x, 3);
		Assert.Equal(0, bubble.rigidbody2D.velocity.y, 3);
		Run(0.5f);
		Assert.True(bubble.rigidbody2D.velocity.x < -200 / 60f - 0.4f);

		// A collider named like the bubble leaves it alive. A Player pops it, and one frame later
		// the fish has been pushed left faster than 1.
		Collider2D twin = Other("Untagged", -1, 0);
		twin.name = bubble.name;
		Tell(bubble, "OnCollisionEnter2D", twin);
		Assert.True(bubble.gameObject.activeSelf);
		Collider2D fish = Other("Player", -10, 0);
		Tell(bubble, "OnCollisionEnter2D", fish);
		Assert.False(bubble.gameObject.activeSelf);
		Engine.Frame(1 / 60f);
		Assert.True(fish.rigidbody2D.velocity.x < -1);

		// A bubble outside any vent is inactive after 5.1 s.
		BubbleScript old = With<BubbleScript>(g => g.AddComponent<Rigidbody2D>());
		Run(5.1f);
		Assert.False(old.gameObject.activeSelf);
	}

	[Fact]
	public void TheClingTiesThePlayerThenGoes() {
		ClingScript cling = With<ClingScript>();
		// With a one-second life the cling is still there at 0.9 s and gone by 1.1 s. Unity's bool
		// conversion of a destroyed object gives false.
		cling.lifeDelay = 1;
		Collider2D player = Other("Player");
		// The joint connects to this child body of the player, not to the player's own body, at a
		// distance of 0.2.
		Rigidbody2D tail = new GameObject("Tail").AddComponent<Rigidbody2D>();
		tail.transform.parent = player.transform;
		Tell(cling, "OnTriggerEnter2D", player);
		Assert.True(cling.GetComponent<Animator>().GetBool("isFocusOn"));
		DistanceJoint2D joint = cling.GetComponent<DistanceJoint2D>();
		Assert.Same(tail, joint.connectedBody);
		Assert.Equal(0.2f, joint.distance);
		Run(0.9f);
		Assert.True(cling);
		Run(0.2f);
		Assert.False(cling);
	}

	[Fact]
	public void TheReflectorPushesWhatHitsIt() {
		ReflectorScript reflector = With<ReflectorScript>();
		reflector.power = 6;
		// The fish arrives moving (0, 3). With power 6, one whole-second frame leaves it at (6,
		// 9), and the hit vibrates once.
		Collider2D fish = Other("Player", 2, 0, 3);
		Tell(reflector, "OnCollisionEnter2D", fish);
		Assert.True(reflector.GetComponent<Animator>().GetBool("isForce"));
		Assert.Equal(1, Handheld.vibrations);
		Engine.Frame(1);
		Assert.Equal(new Vector2(6, 9), fish.rigidbody2D.velocity);
		Tell(reflector, "OnCollisionExit2D", fish);
		Assert.False(reflector.GetComponent<Animator>().GetBool("isForce"));

		// With settingVibe stored as 0, a second hit adds no vibration.
		CryptoPlayerPrefs.SetInt("settingVibe", 0);
		Tell(reflector, "OnCollisionEnter2D", fish);
		Assert.Equal(1, Handheld.vibrations);
	}

	[Theory]
	[InlineData(true, -0.5f, -0.866f)]
	[InlineData(false, -0.5f, 0.866f)]
	public void WhirlpoolsPushTaggedBodiesAroundAndSpin(bool right, float x, float y) {
		Cam();
		WaterFlowCircularScript pool = Make("Pool", g => {
			g.AddComponent<SpriteRenderer>();
			g.AddComponent<WaterFlowCircularScript>().rotateRight = right;
		}, 20).GetComponent<WaterFlowCircularScript>();
		// rotateRight mirrors the pool, giving an x scale of -1 when true and 1 when false.
		Assert.Equal(right ? -1 : 1, pool.transform.localScale.x);
		// Both bodies sit one unit right of the pool's centre. The fish ends at twice the unit
		// vector (-0.5, ∓0.866), while the untagged weed is not pushed.
		Collider2D fish = Other("Player", 21, 0), weed = Other("Untagged", 21, 0);
		Tell(pool, "OnTriggerStay2D", fish);
		Tell(pool, "OnTriggerStay2D", weed);
		Engine.Frame(0.01f);
		Assert.Equal(x * 2, fish.rigidbody2D.velocity.x, 2);
		Assert.Equal(y * 2, fish.rigidbody2D.velocity.y, 2);
		Assert.Equal(Vector2.zero, weed.rigidbody2D.velocity);
		// At x = 20 the pool has not turned. Once it is moved to the origin, a 0.1 s frame turns
		// it 20 degrees, to 340 or 20 depending on direction.
		Assert.Equal(0, pool.transform.eulerAngles.z);
		pool.transform.position = Vector3.zero;
		Engine.Frame(0);
		Engine.Frame(0.1f);
		Assert.Equal(right ? 340 : 20, pool.transform.eulerAngles.z, 2);
	}

	[Fact]
	public void AStreamPushesAlongItsLocalDown() {
		// Turned 90 degrees, the stream's local down is world +x, so the fish moves at (1, 0).
		WaterFlowLinearScript stream = Make("Stream", g => g.AddComponent<WaterFlowLinearScript>()).GetComponent<WaterFlowLinearScript>();
		stream.transform.eulerAngles = new Vector3(0, 0, 90);
		Collider2D fish = Other("Player");
		Tell(stream, "OnTriggerStay2D", fish);
		// The rock has neither a body nor the Player tag, and the frame must still run.
		Tell(stream, "OnTriggerStay2D", Make("Rock", g => g.AddComponent<Collider2D>()).GetComponent<Collider2D>());
		Engine.Frame(0.01f);
		Assert.Equal(1, fish.rigidbody2D.velocity.x, 3);
		Assert.Equal(0, fish.rigidbody2D.velocity.y, 3);
	}

	[Fact]
	public void SpinnersTurnAndMoversSwing() {
		Cam();
		// The saw sits at x = 20 and does not turn there. After five frames the propeller at 60
		// degrees per second has turned 5, and the mover has reached x = 1.
		SawScript saw = With<SawScript>(g => g.AddComponent<SpriteRenderer>(), 20);
		saw.rotateSpeed = 60;
		PropellerScript propeller = With<PropellerScript>();
		propeller.rotateSpeed = 60;
		MoveTargetScript mover = With<MoveTargetScript>();
		mover.vector = new Vector2(0.25f, 0);
		mover.distance = 1;
		Run(5 / 60f);
		Assert.Equal(0, saw.transform.eulerAngles.z);
		Assert.Equal(5, propeller.transform.eulerAngles.z, 2);
		Assert.Equal(1, mover.transform.position.x, 3);
		// A half-second frame brings the mover back to 0.75, and it holds there while time is
		// stopped.
		Engine.Frame(0.5f);
		Assert.Equal(0.75f, mover.transform.position.x, 3);
		Time.timeScale = 0;
		Run(0.5f);
		Assert.Equal(0.75f, mover.transform.position.x, 3);
		Time.timeScale = 1;
		// Moved to the origin, the saw turns to 295. Moved back to x = 20, it stays at 295 for a
		// further second.
		saw.transform.position = Vector3.zero;
		Engine.Frame(0);
		Engine.Frame(0.5f);
		Assert.Equal(295, saw.transform.eulerAngles.z, 2);
		saw.transform.position = new Vector3(20, 0, 0);
		Engine.Frame(0);
		Run(1);
		Assert.Equal(295, saw.transform.eulerAngles.z, 2);
	}

	[Fact]
	public void AnemonesSwingAndOpenWhileSomethingStays() {
		HingeJoint2D[] joints = null;
		// The joints are captured from inside the compose callback, because With returns only the
		// script.
		SeaanemoneScript anemone = With<SeaanemoneScript>(g => joints = Joints(g, 2));
		// Left alone, the anemone swings within ±3.9 degrees, sets a torque of 100 and stays
		// closed.
		Swings(joints, 3.9f);
		Assert.Equal(100, joints[0].motor.maxMotorTorque);
		Assert.False(anemone.GetComponent<Animator>().GetBool("isOpen"));

		SeaanemoneTriggerScript trigger = Make("Trigger", g => {
			// The HidePosition child sits 4 units below. The trigger stays at the origin until a
			// Player stays in it, and a second later it has moved below -3 and the anemone is
			// open.
			new GameObject("HidePosition").transform.parent = g.transform;
			g.transform.GetChild(0).localPosition = new Vector3(0, -4, 0);
			g.AddComponent<SeaanemoneTriggerScript>().seaanemoneList = new[] { anemone.gameObject };
		}).GetComponent<SeaanemoneTriggerScript>();
		Run(0.5f);
		Assert.Equal(Vector3.zero, trigger.transform.position);
		Tell(trigger, "OnTriggerStay2D", Other("Player"));
		Run(1);
		Assert.True(anemone.GetComponent<Animator>().GetBool("isOpen"));
		Assert.True(trigger.transform.position.y < -3);
	}

	[Fact]
	public void SeaweedTurnsOneWayUntilItCloses() {
		HingeJoint2D[] joints = null;
		SeaweedScript weed = With<SeaweedScript>(g => joints = Joints(g, 2));
		weed.rotateRight = false;
		Run(0.5f);
		// Turning left, the first joint's motor is set to speed -20 with torque 50, and the second
		// joint has bent past -8 degrees. By 1.1 s the weed reports closed, and after 1.2 s more
		// it swings within ±3.4.
		Assert.Equal((-20f, 50f), (joints[0].motor.motorSpeed, joints[0].motor.maxMotorTorque));
		Assert.True(joints[1].jointAngle < -8);
		Run(0.6f);
		Assert.False(weed.isOpen);
		Run(1.2f);
		Swings(joints, 3.4f);
	}

	[Fact]
	public void OverlapsFadeSpritesAndRunAnimators() {
		AlphaBlendScript blend = With<AlphaBlendScript>(g => g.AddComponent<SpriteRenderer>());
		SpriteRenderer sprite = blend.GetComponent<SpriteRenderer>();
		// The sprite fades to 0.2 alpha and stays faded while either body remains. It returns to 1
		// only after both have left.
		Collider2D fish = Other("Player"), turtle = Other("Turtle");
		Engine.Frame(1 / 60f);
		Tell(blend, "OnTriggerEnter2D", fish);
		Tell(blend, "OnTriggerEnter2D", turtle);
		Run(2);
		Assert.Equal(0.2f, sprite.color.a, 2);
		Tell(blend, "OnTriggerExit2D", fish);
		Run(2);
		Assert.Equal(0.2f, sprite.color.a, 2);
		Tell(blend, "OnTriggerExit2D", turtle);
		Run(2);
		Assert.Equal(1, sprite.color.a, 2);

		// The animator is off until something stays, and it remains on for about one more second
		// after the last stay.
		AtlasAnimator atlas = With<AtlasAnimator>();
		Animator animator = atlas.GetComponent<Animator>();
		Engine.Frame(1 / 60f);
		Assert.False(animator.enabled);
		Tell(atlas, "OnTriggerEnter2D", fish);
		for (int i = 0; i < 60; i++) {
			Tell(atlas, "OnTriggerStay2D", fish);
			Engine.Frame(1 / 60f);
		}
		Assert.True(animator.enabled);
		Run(0.9f);
		Assert.True(animator.enabled);
		Run(0.2f);
		Assert.False(animator.enabled);
	}

	[Fact]
	public void AButtonPressPlaysItsSound() {
		ButtonEvent button = Make("Button", g => {
			g.AddComponent<Button>();
			g.AddComponent<ButtonEvent>();
		}).GetComponent<ButtonEvent>();
		// Right-button presses play nothing. A default event plays UIButton_Touch once, and
		// presses on the deactivated button add nothing.
		PointerEventData right = new PointerEventData { button = PointerEventData.InputButton.Right };
		button.OnPointerEnter(right);
		button.OnPointerDown(right);
		Assert.Empty(MasterAudio.played);
		button.OnPointerDown(new PointerEventData());
		Assert.Equal(new[] { "UIButton_Touch" }, MasterAudio.played);
		button.OnPointerExit(new PointerEventData());
		button.OnPointerUp(new PointerEventData());
		button.gameObject.SetActive(false);
		button.OnPointerEnter(new PointerEventData());
		button.OnPointerDown(new PointerEventData());
		Assert.Single(MasterAudio.played);

		// Standard output is captured while a ButtonEvent is added without a Button, then restored
		// with auto-flush so later output still appears.
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		Make("Plain", g => g.AddComponent<ButtonEvent>());
		Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
		Assert.Contains("It must require UnityEngine.UI.Button", log.ToString());
	}
}
