/*
 * Checks the scenery scripts: the ripple water grid, a fishnet of spring-joined anchors drawn by a
 * LineRenderer, scrolling waves that wrap, the cameras that follow the player, and a world-space
 * canvas. Each test builds objects with the GameTest helpers, steps frames, and reads back mesh
 * vertices, positions or private fields through Field.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class SceneryTests : GameTest {
	/// <summary>
	/// Index of the first vertex with the greatest height, so ties go to the lowest index.
	/// </summary>
	static int Highest(Mesh mesh) {
		float[] heights = mesh.vertices.Select(v => v.y).ToArray();
		return System.Array.IndexOf(heights, heights.Max());
	}

	static SpringJoint2D[] Joints(Transform anchor) {
		// Joints are picked by type out of the object's private "components" list.
		return Field<System.Collections.Generic.List<Component>>(anchor.gameObject, "components").OfType<SpringJoint2D>().ToArray();
	}

	[Fact]
	public void ClicksAndForcedPointsSplashTheWater() {
		RippleScript water = Water();
		Mesh mesh = Field<Mesh>(water, "mesh");
		// 81 vertices form a 9 by 9 grid; 384 indices are 8 × 8 cells × 2 triangles × 3.
		Assert.Equal(81, mesh.vertices.Length);
		Assert.Equal(384, mesh.triangles.Length);
		// World (2.7, 2.3) lies over grid point (6, 5); its mirror would be (1, 2).
		water.forceInput(new Vector2(2.7f, 2.3f));
		Engine.Frame(1 / 60f);
		// Grid point (6, 5) is vertex 5 × 9 + 6 = 51.
		Assert.Equal(51, Highest(mesh));
		Assert.Equal(3.996f, mesh.vertices[51].y, 3);
		Run(3 / 60f);
		// Vertices 63 to 71 are row 7; three frames later the splash must have reached it.
		Assert.Contains(mesh.vertices.Skip(9 * 7).Take(9), v => v.y != 0);
		water.dampner = 0.5f;
		Run(30 / 60f);
		// With dampner 0.5, every height is back to exactly 0 after 30 more frames.
		Assert.All(mesh.vertices, v => Assert.Equal(0, v.y));
		Input.SetMouse(Camera.main.WorldToScreenPoint(new Vector3(-2.7f, -1.2f, 0)), true);
		Engine.Frame(1 / 60f);
		// Vertex 28 is 3 × 9 + 1, grid point (1, 3).
		Assert.Equal(28, Highest(mesh));
		// A press on the border splashes grid point (7, 1) inside it, whose block holds row 0's 6 to 8.
		Input.SetMouse(Camera.main.WorldToScreenPoint(new Vector3(4.9f, -4.9f, 0)), true);
		Engine.Frame(1 / 60f);
		Assert.All(mesh.vertices.Skip(6).Take(3), v => Assert.Equal(2, v.y));
	}

	[Fact]
	public void TheFishnetLaysJoinsAndDrawsItsAnchors() {
		GameObject anchor = new GameObject("Anchor");
		anchor.AddComponent<Rigidbody2D>();
		Engine.Prefab(anchor);
		FishnetScript net = null;
		Make("Net", g => {
			g.transform.eulerAngles = new Vector3(0, 0, 90);
			g.AddComponent<LineRenderer>();
			net = g.AddComponent<FishnetScript>();
			net.anchor = anchor;
			net.width = 3;
			net.height = 2;
		}, 1, 1);
		Transform[] anchors = Enumerable.Range(0, 6).Select(net.transform.GetChild).ToArray();
		// Anchors 0, 2 and 5, rounded to four places, show the net laid out from (1, 1) under its
		// 90° turn.
		Assert.Equal(new[] { 1.25f, 0.5f, 1.25f, 1.5f, 0.75f, 1.5f }, new[] { anchors[0], anchors[2], anchors[5] }.SelectMany(a => new[] { a.position.x, a.position.y }).Select(f => (float)System.Math.Round(f, 4)));
		SpringJoint2D[] joints = Joints(anchors[4]);
		// Anchor 4 is joined to anchor 3 and then anchor 1; anchor 0 has no joints.
		Assert.Equal(new[] { anchors[3].rigidbody2D, anchors[1].rigidbody2D }, joints.Select(j => j.connectedBody));
		Assert.All(joints, j => Assert.Equal((0.3f, 0.5f, 2f), (j.distance, j.dampingRatio, j.frequency)));
		Assert.Empty(Joints(anchors[0]));
		// Only anchors 1 and 4 are dynamic; 0, 2, 3 and 5 are kinematic.
		Assert.Equal(new[] { true, false, true, true, false, true }, anchors.Select(a => a.rigidbody2D.isKinematic));
		LineRenderer line = net.GetComponent<LineRenderer>();
		// The line runs along row 0, back along row 1, then through the column pairs 3–0, 1–4 and
		// 5–2.
		Assert.Equal(new[] { 0, 1, 2, 5, 4, 3, 3, 0, 1, 4, 5, 2 }.Select(i => anchors[i].position), line.positions);

		anchors[0].position = Vector3.zero;
		Engine.Frame(1 / 60f);
		// One frame after anchor 0 moves, the line still holds the old point; it catches up only
		// after Cam and two more frames.
		Assert.NotEqual(anchors[0].position, line.positions[0]);
		Cam();
		Run(2 / 60f);
		Assert.Equal(anchors[0].position, line.positions[0]);
	}

	[Theory]
	[InlineData(1, -12, 7.5f)]
	[InlineData(-1, 12, -7.5f)]
	public void WavesScrollAndWrapPastTheView(float speed, float x, float wrapped) {
		Cam();
		Transform first = null, second = null;
		Make("Waves", g => {
			g.AddComponent<WaveScript>().speed = speed;
			for (int i = 0; i < 5; i++) {
				Transform child = new GameObject("Wave").transform;
				child.parent = g.transform;
				// Waves sit 4 units apart, laid out in the direction of speed.
				child.localPosition = new Vector3(x + 4 * i * System.Math.Sign(speed), 0, 0);
			}
			first = g.transform.GetChild(0);
			second = g.transform.GetChild(1);
		});
		Run(0.5f);
		// The row moves against speed: at speed 1 the first wave goes from -12 to -12.5 in half a
		// second and wraps forward by 5 × 4 = 20 to 7.5.
		Assert.Equal(wrapped, first.position.x, 1);
		Assert.Equal(x + 4 * System.Math.Sign(speed) - speed / 2, second.position.x, 1);
	}

	[Fact]
	public void CamerasFollowThePlayer() {
		Load("1");
		Camera camera = Camera.main;
		Assert.Equal(TransparencySortMode.Orthographic, camera.transparencySortMode);
		GameObject.FindGameObjectWithTag("Player").transform.position = new Vector3(3, 4, 0);
		Engine.Frame(1 / 60f);
		// ForwardCameraScript puts the camera on the player, at z -10.
		Assert.Equal(new Vector3(3, 4, -10), camera.transform.position);

		Object.Destroy(camera.GetComponent<ForwardCameraScript>());
		ChaseCameraScript chase = null;
		Make("Chase", g => { chase = g.AddComponent<ChaseCameraScript>(); chase.distance = 1; chase.speed = 0.1f; });
		Engine.Frame(1 / 60f);
		Engine.Frame(1 / 60f);
		// Starting at the origin, the chase camera moves 0.1 in two frames; after 2 s it settles
		// between 0.9 and 1 from the player, which is its distance.
		Assert.Equal(0.1f, chase.transform.position.magnitude, 3);
		Run(2);
		Assert.InRange((chase.transform.position - new Vector3(3, 4, 0)).magnitude, 0.9f, 1);
	}

	[Fact]
	public void TheCanvasTakesTheCameraAspect() {
		Cam();
		RectTransform canvas = Make("Canvas", g => {
			g.AddComponent<RectTransform>();
			g.AddComponent<CanvasSetWorldSpace>();
		}).GetComponent<RectTransform>();
		Assert.Equal(new Vector2(1280, 720), canvas.sizeDelta);
		// The 720 pixel height is scaled to 10 world units.
		Assert.Equal(10f / 720, canvas.localScale.x, 6);
		Assert.Equal(10f / 720, canvas.localScale.y, 6);
	}
}
