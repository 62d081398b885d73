/*
 * Fades the sprite toward a fifth of its starting alpha while any trigger collider overlaps it,
 * and eases it back to the starting colour once none do.
 */
using UnityEngine;

public class AlphaBlendScript : MonoBehaviour {
	private SpriteRenderer spriteRenderer;
	private Color defaultColor;
	private int triggerCount;

	private void Start() {
		this.spriteRenderer = GetComponent<SpriteRenderer>();
		this.defaultColor = spriteRenderer.color;
		this.triggerCount = 0;
	}
	
	// Update is called once per frame
	private void Update() {
		if (this.triggerCount > 0) {
			// With a Lerp factor of deltaTime*3, at 60 fps each frame closes about 5% of the
			// remaining gap, so the fade is gradual rather than a jump.
			this.spriteRenderer.color = Color.Lerp(this.spriteRenderer.color, new Color(defaultColor.r, defaultColor.g, defaultColor.b, defaultColor.a * 0.2f), Time.deltaTime * 3);
		}
		else {
			this.spriteRenderer.color = Color.Lerp(this.spriteRenderer.color, defaultColor, Time.deltaTime * 3);
		}
	}

	private void OnTriggerEnter2D(Collider2D other) {
		this.triggerCount++;
	}

	private void OnTriggerExit2D(Collider2D other) {
		this.triggerCount--;
	}
}
