/*
 * Keeps a static handle to the most recently awakened instance for GetInstance. LoadLevel plays
 * panelFadein and starts an asynchronous scene load one second later; calls made while a load is
 * pending are ignored.
 */
using UnityEngine;
using System.Collections;

public class FadeInOut : MonoBehaviour {
	private Animator animator;
	private CanvasGroup canvasGroup;
	private bool isLoading;

	private static FadeInOut _instance = null;

	private void Awake() {
		_instance = GetComponent<FadeInOut>();

		animator = GetComponent<Animator>();
		// The added CanvasGroup keeps the fade panel from taking input or blocking raycasts.
		canvasGroup = gameObject.AddComponent<CanvasGroup>();
		canvasGroup.interactable = false;
		canvasGroup.blocksRaycasts = false;
		
		isLoading = false;
	}

	public static FadeInOut GetInstance() {
		return _instance;
	}

	public void LoadLevel(string name) {
		if (isLoading) {
			return;
		}
		// isLoading is never cleared in this class, so each instance starts at most one load.
		isLoading = true;

		if(animator != null) {
			//Fade in
			animator.Play("panelFadein");
		}
		
		StartCoroutine(LevelLoad(name));
	}

	public void LoadLevel(int level) {
		if (isLoading) {
			return;
		}
		isLoading = true;

		if(animator != null) {
			//Fade in
			animator.Play("panelFadein");
		}
		
		StartCoroutine(LevelLoad(level));
	}
	IEnumerator LevelLoad (string name) {
		yield return new WaitForSeconds(1);

		Application.LoadLevelAsync(name);
	}
	IEnumerator LevelLoad (int level) {
		yield return new WaitForSeconds(1);
		
		Application.LoadLevelAsync(level);
	}
}
