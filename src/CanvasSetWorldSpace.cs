/*
 * Sizes the RectTransform to 1280 by 1280/aspect and scales it so that it spans 10*aspect by 10
 * world units.
 */
using UnityEngine;

public class CanvasSetWorldSpace : MonoBehaviour {

	private void Awake() {
		RectTransform rect = this.GetComponent<RectTransform>();
		rect.sizeDelta = new Vector2(1280, 1280 / Camera.main.aspect);
		rect.localScale = new Vector3(10 * (Camera.main.aspect / rect.sizeDelta.x), 10 / rect.sizeDelta.y, 1);
	}
}
