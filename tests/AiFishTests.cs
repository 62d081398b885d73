using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class AiFishTests : GameTest {
	// A fish with its body and tail, moved by FishMoveScript, and the given script.
	static T Swimmer<T>(Action<T> set, float x = 0, float y = 0) where T : Component, new() {
		T script = null;
		Make("Swimmer", g => {
			g.AddComponent<Rigidbody2D>().mass = 0.1f;
			g.AddComponent<Animator>();
			new GameObject("Fish_Body").AddComponent<Animator>().transform.parent = g.transform;
			new GameObject("Fish_Tail").AddComponent<Animator>().transform.parent = g.transform;
			FishMoveScript mover = g.AddComponent<FishMoveScript>();
			mover.maxVelocity = 1;
			mover.maxTorque = 100;
			script = g.GetComponent<T>() ?? g.AddComponent<T>();
			set(script);
		}, x, y);
		return script;
	}

	static Transform[] Points(params float[] xy) {
		return Enumerable.Range(0, xy.Length / 2).Select(i => new GameObject("Point").transform).Select((t, i) => { t.position = new Vector3(xy[2 * i], xy[2 * i + 1], 0); return t; }).ToArray();
	}

	static Vector2? Heading(Component fish) {
		List<Vector2> path = Field<List<Vector2>>(fish.GetComponent<FishMoveScript>(), "path");
		return path?.Last();
	}

	static GameObject Player(float x, float y) {
		return Make("Player", g => g.tag = "Player", x, y);
	}

	[Fact]
	public void TheMoverSteersAlongItsPath() {
		FishMoveScript mover = Swimmer<FishMoveScript>(m => { });
		Animator body = mover.transform.FindChild("Fish_Body").GetComponent<Animator>();
		Assert.True(mover.isFinish());
		mover.SetPath(new List<Vector2> { Vector2.zero, new Vector2(5, 0) });
		Run(0.1f);
		Assert.True(body.GetBool("moveR"));
		Assert.True(mover.rigidbody2D.angularVelocity < 0 && mover.rigidbody2D.velocity.magnitude > 0);
		mover.SetPath(new List<Vector2> { Vector2.zero, new Vector2(-5, 0) });
		Run(0.1f);
		Assert.True(body.GetBool("moveL"));
		mover.transform.position = new Vector3(-4.2f, 0, 0);
		Run(2 / 60f);
		Assert.True(mover.isFinish());
		Assert.False(body.GetBool("moveL") || body.GetBool("moveR"));
		mover.SetPath(null);
		Assert.True(mover.isFinish());
	}

	[Fact]
	public void TheChaserPatrolsChasesAndReturns() {
		Load("1");
		FishAIChaseScript chase = Object.FindObjectOfType<FishAIChaseScript>();
		Transform fish = GameObject.FindGameObjectWithTag("Player").transform;
		Assert.Equal((Vector2)chase.path[0].position, Heading(chase));
		Assert.False(chase.GetComponent<Animator>().GetBool("isChase"));
		fish.position = chase.transform.position + new Vector3(2, 0, 0);
		Run(0.25f);
		Assert.True(chase.GetComponent<Animator>().GetBool("isChase"));
		Assert.Equal((Vector2)fish.position, Heading(chase));
		Assert.Contains("isChase", MasterAudio.fired);
		fish.position = chase.transform.position + new Vector3(6, 0, 0);
		Run(1 / 60f);
		Assert.False(chase.GetComponent<Animator>().GetBool("isChase"));
		Assert.Equal((Vector2)chase.path[0].position, Heading(chase));

		// One pass: back at its first point after the last, then no further.
		fish.position = new Vector3(0, 20, 0);
		chase.loop = 1;
		foreach (int i in new[] { 0, 1, 0 }) {
			chase.transform.position = chase.path[i].position;
			Run(1 / 60f);
		}
		Assert.Equal((Vector2)chase.path[0].position, Heading(chase));
	}

	[Fact]
	public void TheGuideLeadsOnlyWhileThePlayerIsNear() {
		Transform[] path = Points(0, 5, 0, 10);
		Make("Navigation", g => g.AddComponent<PolyNav2D>());
		FishAIGuideScript guide = Swimmer<FishAIGuideScript>(g => { g.path = path; g.loop = 1; });
		GameObject player = Player(10, 0);
		Run(0.1f);
		Assert.Null(Heading(guide));
		player.transform.position = new Vector3(1, 0, 0);
		Run(1 / 60f);
		Assert.Equal(new Vector2(0, 5), Heading(guide));
		player.transform.position = new Vector3(4, 0, 0);
		Run(0.1f);
		Assert.Null(Heading(guide));
		Assert.True(guide.rigidbody2D.angularVelocity < 0);

		guide.transform.position = new Vector3(0, 5, 0);
		player.transform.position = new Vector3(0, 6, 0);
		Run(1 / 60f);
		Assert.Equal(new Vector2(0, 10), Heading(guide));
		guide.transform.position = new Vector3(0, 10, 0);
		Run(1 / 60f);
		Run(1 / 60f);
		Assert.Null(Heading(guide));
	}

	[Fact]
	public void TheWandererShufflesItsRunsAndSplashesTheWater() {
		RippleScript water = Water();
		Transform[] path = Points(2, 2, -2, 1);
		FishAIRandomScript wanderer = Swimmer<FishAIRandomScript>(w => { w.path = path; w.loop = 2; }, 1, -1);
		FishMoveScript mover = wanderer.GetComponent<FishMoveScript>();
		Run(1 / 60f);
		List<Vector2> run = Field<List<Vector2>>(mover, "path");
		Assert.Equal(new[] { new Vector2(-2, 1), new Vector2(1, -1), new Vector2(2, 2) }, run.OrderBy(p => p.x));
		Assert.Contains(Field<Mesh>(water, "mesh").vertices, v => v.y != 0);
		mover.SetPath(null);
		Run(1 / 60f);
		Assert.NotNull(Field<List<Vector2>>(mover, "path"));
		mover.SetPath(null);
		Run(1 / 60f);
		Assert.Null(Field<List<Vector2>>(mover, "path"));

		// A fair shuffle puts the last point first about a third of the time.
		wanderer.loop = 0;
		int lastFirst = 0;
		for (int i = 0; i < 600; i++) {
			Vector2 last = run[2];
			mover.SetPath(null);
			Run(1 / 60f);
			lastFirst += run[0].Equals(last) ? 1 : 0;
		}
		Assert.InRange(lastFirst, 150, 250);
	}

	[Fact]
	public void TheSimpleRunnerStartsLateAndResets() {
		Transform[] path = Points(0, 5);
		FishAISimpleScript runner = Swimmer<FishAISimpleScript>(s => { s.path = path; s.loop = 2; s.startDelay = 1; s.resetDelay = 2; s.rigidbody2D.isKinematic = true; });
		// Each run, the first and the next, waits startDelay.
		for (int run = 0; run < 2; run++) {
			Run(0.9f);
			Assert.Null(Heading(runner));
			Run(0.2f);
			Assert.Equal(new Vector2(0, 5), Heading(runner));
			runner.GetComponent<FishMoveScript>().SetPath(null);
		}
		runner.transform.position = new Vector3(0, 5, 0);
		Run(2.9f);
		Assert.Equal(new Vector3(0, 5, 0), runner.transform.position);
		Run(0.2f);
		Assert.Equal(Vector3.zero, runner.transform.position);
		Run(1.1f);
		Assert.Equal(new Vector2(0, 5), Heading(runner));
	}
}
