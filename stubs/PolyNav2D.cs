// Replacement for PolyNav2D, the 2D path finder: no caller gives it obstacles, so the path it
// finds runs straight from the start to the end.
using System;
using System.Collections.Generic;
using UnityEngine;

public class PolyNav2D : MonoBehaviour {
	public static PolyNav2D current {
		get { return FindObjectOfType<PolyNav2D>(); }
	}

	public void FindPath(Vector2 start, Vector2 end, Action<List<Vector2>> callback) {
		callback(new List<Vector2> { start, end });
	}
}
