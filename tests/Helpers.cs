using System;
using System.Reflection;
using FiveRocksUnity;
using UnityEngine;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a fresh engine with the example's build scenes and no saved data.
public abstract class GameTest {
	protected GameTest() {
		Engine.Clear();
		Engine.scenes = Scenes.list;
		Engine.compose = Scenes.Compose;
		PlayerPrefs.DeleteAll();
		Time.timeScale = 1;
		Input.SetTouches();
		Input.SetMouse(Vector3.zero, false);
		Screen.width = 1280;
		Screen.height = 720;
		Application.systemLanguage = SystemLanguage.English;
		I2.Loc.LocalizationManager.CurrentLanguage = "English";
		Handheld.vibrations = 0;
		GoogleMobileAd.interstitialsShown = 0;
		MasterAudio.playlistMuted = false;
		MasterAudio.mutedBuses.Clear();
		MasterAudio.fired.Clear();
		MasterAudio.played.Clear();
		FiveRocks.tracked.Clear();
		FiveRocks.shown.Clear();
	}

	// Loads a build scene as the game does, and runs its first frame.
	protected static void Load(string scene) {
		Application.LoadLevelAsync(scene);
		Engine.Frame(0);
		Engine.Frame(1 / 60f);
	}

	// A script's private field, which the engine's inspector would show.
	protected static T Field<T>(object target, string name) {
		return (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
	}

	protected static void Run(float seconds) {
		for (int frame = (int)System.Math.Round(seconds * 60); frame > 0; frame--) {
			Engine.Frame(1 / 60f);
		}
	}

	protected static Camera Cam() {
		GameObject g = Make("Main Camera", c => c.AddComponent<Camera>().tag = "MainCamera");
		g.transform.position = new Vector3(0, 0, -10);
		return g.GetComponent<Camera>();
	}

	// A camera and a 10 by 10 water grid of 8 by 8 cells facing it, its grid's z along the world's y.
	protected static RippleScript Water() {
		Cam();
		RippleScript ripple = null;
		Make("Water", g => {
			g.transform.eulerAngles = new Vector3(270, 0, 0);
			g.AddComponent<MeshFilter>();
			ripple = g.AddComponent<RippleScript>();
			ripple.cols = ripple.rows = 8;
			typeof(RippleScript).GetMethod("GenerateMesh", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ripple, null);
		});
		return ripple;
	}

	// An object built inactive, given its parts and fields, then woken, as the engine loads one.
	protected static GameObject Make(string name, Action<GameObject> compose, float x = 0, float y = 0) {
		GameObject g = new GameObject(name);
		g.SetActive(false);
		g.transform.position = new Vector3(x, y, 0);
		compose(g);
		g.SetActive(true);
		return g;
	}
}
