/*
 * Checks that RenderScript turns a sibling PolygonCollider2D into a filled mesh with its colour,
 * and that Triangulator covers a polygon with triangles that neither gap nor overlap. The concave
 * arrow is sampled on a grid, and each sample is tested against every triangle by comparing areas,
 * so a missing or doubled triangle changes the count of covering triangles.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RenderTests : GameTest {
	/// <summary>
	/// Five points with the notch at (2, 1), which makes the polygon concave; the edges from the
	/// notch up to (0, 4) and (4, 4) both have slope 1.5, which gives the inside test below.
	/// </summary>
	static readonly Vector2[] arrow = { new Vector2(0, 0), new Vector2(4, 0), new Vector2(4, 4), new Vector2(2, 1), new Vector2(0, 4) };

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void RenderScriptFillsItsConcavePolygonExactly(bool reversed) {
		// Both windings must give the same cover.
		Vector2[] points = reversed ? arrow.Reverse().ToArray() : arrow;
		Color fill = new Color(0.2f, 0.4f, 0.6f);
		GameObject shape = Make("Shape", g => {
			g.AddComponent<PolygonCollider2D>().points = points;
			g.AddComponent<MeshRenderer>();
			g.AddComponent<RenderScript>().fillColor = fill;
		});

		Mesh mesh = shape.GetComponent<MeshFilter>().mesh;
		// Five vertices give three triangles, so nine indices.
		Assert.Equal(9, mesh.triangles.Length);
		Assert.Equal(fill, shape.GetComponent<MeshRenderer>().material.color);
		// Every sample point inside the polygon lies in exactly one triangle, every other in none.
		for (float x = 0.05f; x < 4; x += 0.1f) {
			for (float y = 0.05f; y < 4; y += 0.1f) {
				// Below the notch edges: at x = 0.05 the bound is 1 + 1.5 × 1.95 = 3.925. Samples
				// sit at odd multiples of 0.05, so none falls on an edge.
				bool inside = y < 1 + (x < 2 ? 1.5f * (2 - x) : 1.5f * (x - 2));
				int covering = Enumerable.Range(0, 3).Count(t => Within(mesh, t, new Vector2(x, y)));
				Assert.Equal(inside ? 1 : 0, covering);
			}
		}
	}

	[Fact]
	public void TriangulatorGivesNothingBelowThreePointsAndCoversConvexShapes() {
		Assert.Empty(new Triangulator(new[] { Vector2.zero, Vector2.one }).Triangulate());
		Vector2[] square = { new Vector2(0, 0), new Vector2(0, 2), new Vector2(2, 2), new Vector2(2, 0) };
		int[] triangles = new Triangulator(square).Triangulate();
		Assert.Equal(6, triangles.Length);
		// Two triangles of area 2 each must add up to the square's 4, to three decimals.
		Assert.Equal(4f, Enumerable.Range(0, 2).Sum(t => Area(square[triangles[3 * t]], square[triangles[3 * t + 1]], square[triangles[3 * t + 2]])), 3);
	}

	static bool Within(Mesh mesh, int t, Vector2 p) {
		Vector2 a = mesh.vertices[mesh.triangles[3 * t]], b = mesh.vertices[mesh.triangles[3 * t + 1]], c = mesh.vertices[mesh.triangles[3 * t + 2]];
		float whole = Area(a, b, c);
		// Point p lies in triangle abc when the three sub-triangle areas add up to the whole;
		// outside, their sum is larger.
		return System.Math.Abs(Area(p, b, c) + Area(a, p, c) + Area(a, b, p) - whole) < 1e-3f;
	}

	static float Area(Vector2 a, Vector2 b, Vector2 c) {
		// Half the absolute 2D cross product of two edges.
		return System.Math.Abs((b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x)) / 2;
	}
}
