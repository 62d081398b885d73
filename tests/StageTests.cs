/*
 * Plays stages through their scenes: steering the fish by touch, dying, eating pearls, finishing,
 * the pause menu, retries, the stage label and the FadeInOut level loader. Tests load a scene by
 * name, drive input with Input.SetTouches and PressKey, and advance time with Run. Results are
 * read from scene objects, saved prefs, sound names in MasterAudio.fired and event strings in
 * FiveRocks.tracked. Fish and Hud search the scene again on every call, so they still find the
 * right objects after a reload.
 */
using System.Linq;
using FiveRocksUnity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class StageTests : GameTest {
	static FishControllerScript Fish {
		get { return Object.FindObjectOfType<FishControllerScript>(); }
	}

	static UIGameScript Hud {
		get { return Object.FindObjectOfType<UIGameScript>(); }
	}

	static void Touch(float x) {
		// A touch at height 100; x 1000 counts as the right side and x 100 as the left, as the
		// TouchR and TouchL sounds below show.
		Input.SetTouches(new Touch { phase = TouchPhase.Moved, position = new Vector2(x, 100) });
	}

	static void Tell(Component target, string message, Component other) {
		// OnCollision messages get a Collision2D that wraps the other object's collider, and
		// trigger messages get the collider itself, the same argument types Unity passes to those
		// handlers.
		target.gameObject.SendMessage(message, message.StartsWith("OnCollision") ? new Collision2D(other.GetComponent<Collider2D>()) : other.GetComponent<Collider2D>());
	}

	static bool Banner {
		// bannerId is a private HUD field, read through Field.
		get { return GoogleMobileAd.GetBanner(Field<int>(Hud, "bannerId")).visible; }
	}

	[Fact]
	public void FishSpawnsAtTheStartAndSteersByTheTouchedSide() {
		Load("1");
		FishControllerScript fish = Fish;
		Assert.Single(Object.FindObjectsOfType<FishControllerScript>());
		Assert.Equal(Vector2.zero, (Vector2)fish.transform.position);
		Touch(1000);
		Run(1 / 60f);
		Run(1 / 60f);
		// After two frames of a right touch the fish climbs, with almost no sideways speed.
		Assert.True(fish.rigidbody2D.velocity.y > 0 && fish.rigidbody2D.velocity.x < 0.01f);
		Run(0.5f);
		// Half a second later it has turned into the 180 to 359 range, moves at 1 to 2 units a
		// second and spins at -300.
		Assert.InRange(fish.transform.eulerAngles.z, 180, 359);
		Assert.InRange(fish.rigidbody2D.velocity.magnitude, 1, 2.0001f);
		Assert.Equal(-300, fish.rigidbody2D.angularVelocity, 2);
		Assert.True(fish.particle.isPlaying);
		Assert.Contains("TouchR", MasterAudio.fired);
		Input.SetTouches();
		// Particles keep playing for between 0.4 and 0.6 s after the touch ends.
		Run(0.4f);
		Assert.True(fish.particle.isPlaying);
		Run(0.2f);
		Assert.False(fish.particle.isPlaying);
		float z = fish.transform.eulerAngles.z;
		Touch(100);
		Run(0.3f);
		Assert.True(fish.transform.eulerAngles.z > z);
		Assert.Contains("TouchL", MasterAudio.fired);

		// A later start point reuses the Player and only turns it.
		Make("Start2", g => g.AddComponent<StartPointScript>().dirAngle = 90, 5, 5);
		Assert.Single(Object.FindObjectsOfType<FishControllerScript>());
		// dirAngle 90 shows as eulerAngles z 270 on the same fish.
		Assert.Equal(270, fish.transform.eulerAngles.z, 3);
	}

	[Fact]
	public void NoForceWhilePausedNorWhileTheTutorialRefuses() {
		Load("1");
		Time.timeScale = 0;
		Touch(1000);
		Run(0.5f);
		// With timeScale 0 the touch still sets moveR, but it starts no particles and no spin.
		Assert.True(Fish.moveR);
		Assert.False(Fish.particle.isPlaying);
		Assert.Equal(0, Fish.rigidbody2D.angularVelocity);

		Load("tutorial");
		Time.timeScale = 1;
		Touch(1000);
		Run(0.5f);
		// At the start of the tutorial a right touch is refused and the fish stays still.
		Assert.False(Fish.moveR);
		Assert.Equal(Vector2.zero, Fish.rigidbody2D.velocity);
	}

	[Fact]
	public void AnEnemyEndsTheFishOnceAndTheFailPopupFollows() {
		Load("1");
		CryptoPlayerPrefs.SetInt("settingVibe", 1);
		GameObject shark = GameObject.FindGameObjectWithTag("Enemy");
		Tell(Fish, "OnCollisionEnter2D", shark.transform);
		// The second hit must not count again: it gives one vibration only.
		Tell(Fish, "OnCollisionEnter2D", shark.transform);
		Assert.False(Fish.isLive);
		Assert.Equal("Shark", PlayerPrefs.GetString("Enemy"));
		Assert.Equal(1, Handheld.vibrations);
		Assert.All(new[] { Fish.transform, Fish.transform.FindChild("Fish_Body"), Fish.transform.FindChild("Fish_Tail") }, t => Assert.False(t.GetComponent<Animator>().GetBool("isLive")));
		Touch(1000);
		// A touch after death sets no moveR; the fail popup appears between 1.9 and 2.1 s after
		// the hit.
		Run(1.9f);
		Assert.False(Fish.moveR);
		Assert.False(Hud.overPopup.IsActive());
		Run(0.2f);
		Assert.True(Hud.overPopup.IsActive());
		Assert.Equal(0, Time.timeScale);
		Assert.False(Hud.pauseButton.IsActive());
		Assert.False(Hud.pearlPanel.gameObject.activeSelf);
		Assert.Equal("IngameOverIntro", Hud.GetComponent<Animator>().playing);
		// The fail event names the enemy that was saved under the Enemy pref.
		Assert.Contains("ingame,ingame_fail_info,Shark,0,stage play time,0", FiveRocks.tracked);
		Assert.Equal(1, GoogleMobileAd.interstitialsShown);
	}

	[Fact]
	public void WithoutTheVibeSettingNothingVibrates() {
		Load("1");
		Tell(Fish, "OnCollisionEnter2D", GameObject.FindGameObjectWithTag("Enemy").transform);
		Assert.False(Fish.isLive);
		Assert.Equal(0, Handheld.vibrations);
	}

	[Fact]
	public void APearlEatenShowsInTheHud() {
		Load("1");
		ItemScript pearl = Object.FindObjectOfType<ItemScript>();
		// A trigger from an enemy leaves the pearl in place; only the fish eats it.
		Tell(pearl, "OnTriggerEnter2D", GameObject.FindGameObjectWithTag("Enemy").transform);
		Assert.True(pearl.gameObject.activeSelf);
		Tell(pearl, "OnTriggerEnter2D", Fish);
		Assert.False(pearl.gameObject.activeSelf);
		Assert.Equal(1, Hud.GetPearlCount());
		// One pearl lights the first of the three slots.
		Assert.Equal(new[] { true, false, false }, Hud.pearlSlot.Select(s => s.gameObject.activeSelf));
		Assert.Equal("pc_eat_head", Fish.GetComponent<Animator>().playing);
	}

	[Fact]
	public void ReachingTheFinishClearsTheStage() {
		// Starting from 2, this clear shows one interstitial; in the next test a fresh start shows
		// none and leaves the counter at 1.
		PlayerPrefs.SetInt("ShowInterstitial", 2);
		Load("3");
		Hud.SetPearl(2);
		Tell(Object.FindObjectOfType<FinishScript>(), "OnTriggerEnter2D", Fish);
		Assert.True(Hud.clearPopup.IsActive());
		// Escape while the clear popup is up opens no pause popup.
		Input.PressKey(KeyCode.Escape);
		Run(1 / 60f);
		Assert.False(Hud.pausePopup.IsActive());
		Assert.Equal(new[] { true, true, false }, Hud.pearl.Select(p => p.gameObject.activeSelf));
		Assert.Equal(0, Time.timeScale);
		Assert.True(Banner);
		// Clearing stage 3 with 2 pearls saves openStage 3 and pearl3 2.
		Assert.Equal(3, CryptoPlayerPrefs.GetInt("openStage"));
		Assert.Equal(2, CryptoPlayerPrefs.GetInt("pearl3"));
		Assert.Contains("ingame,ingame_clear_info,3,2,stage play time,0,total retry,0", FiveRocks.tracked);
		Assert.Equal(1, GoogleMobileAd.interstitialsShown);
		Assert.Contains("result", FiveRocks.shown);
	}

	[Fact]
	public void AClearKeepsTheBestProgressAndTheTutorialSavesNone() {
		CryptoPlayerPrefs.SetInt("openStage", 5);
		CryptoPlayerPrefs.SetInt("pearl3", 3);
		Load("3");
		Hud.SetPearl(1);
		Hud.Clear();
		// A clear with fewer pearls, on a stage below the saved one, keeps the saved 5 and 3.
		Assert.Equal(5, CryptoPlayerPrefs.GetInt("openStage"));
		Assert.Equal(3, CryptoPlayerPrefs.GetInt("pearl3"));
		Assert.Equal(0, GoogleMobileAd.interstitialsShown);
		Assert.Equal(1, PlayerPrefs.GetInt("ShowInterstitial"));

		Load("tutorial");
		// A tutorial clear shows the popup but saves no progress and tracks no clear event.
		Hud.Clear();
		Assert.True(Hud.clearPopup.IsActive());
		Assert.Equal(5, CryptoPlayerPrefs.GetInt("openStage"));
		Assert.DoesNotContain(FiveRocks.tracked, t => t.StartsWith("ingame,ingame_clear_info,tutorial"));
	}

	[Fact]
	public void TheMenuPausesResumesRetriesAndLeaves() {
		Load("1");
		Input.PressKey(KeyCode.Escape);
		Run(1 / 60f);
		Assert.True(Hud.pausePopup.IsActive());
		Assert.Equal(0, Time.timeScale);
		// Pausing stops time and shows the banner; Resume restores time and hides it.
		Assert.True(Banner);
		Hud.Resume();
		Assert.Equal(1, Time.timeScale);
		Assert.False(Banner);

		Hud.viewPause();
		Assert.Equal(0, Time.timeScale);
		// Retry restarts time, counts one retry and starts the fade; the scene reloads between 0.9
		// and 1.1 s later with 0 pearls.
		Hud.Retry();
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(1, CryptoPlayerPrefs.GetInt("retryCount"));
		Assert.Equal("panelFadein", FadeInOut.GetInstance().GetComponent<Animator>().playing);
		Run(0.9f);
		Assert.NotNull(Hud);
		Run(0.2f);
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(0, Hud.GetPearlCount());

		Hud.Exit("0");
		// The retire event carries the retry count of 1, and the world scene follows after the
		// fade.
		Assert.Contains("ingame,ingame_retire_info,1,0,stage play time,0,total retry,1", FiveRocks.tracked);
		Run(1.1f);
		Assert.Equal("world", Application.loadedLevelName);
	}

	[Fact]
	public void ADeadFishCannotPauseAndHomeIsTracked() {
		Load("1");
		Tell(Fish, "OnCollisionEnter2D", GameObject.FindGameObjectWithTag("Enemy").transform);
		// With the fish dead, neither viewPause nor Escape pauses the game.
		Hud.viewPause();
		Input.PressKey(KeyCode.Escape);
		Run(1 / 60f);
		Assert.False(Hud.pausePopup.IsActive());
		Assert.Equal(1, Time.timeScale);
		// Sending the app to the background while in play is tracked as Home.
		Hud.gameObject.SendMessage("OnApplicationPause", true);
		Assert.Contains("ingame,ingame_retire_info,1,Home,stage play time,0,total retry,0", FiveRocks.tracked);
	}

	[Theory]
	[InlineData("tutorial", "world")]
	[InlineData("15", "world")]
	[InlineData("30", "world")]
	[InlineData("7", "8")]
	public void NextGoesOnToTheNextStageOrTheWorld(string stage, string next) {
		CryptoPlayerPrefs.SetInt("retryCount", 4);
		Load(stage);
		Hud.Next();
		Run(1.1f);
		Assert.Equal(next, Application.loadedLevelName);
		// retryCount is reset to 0 only when Next goes on to a stage; going to the world keeps 4.
		Assert.Equal(next == "world" ? 4 : 0, CryptoPlayerPrefs.GetInt("retryCount"));
	}

	[Fact]
	public void TheStageLabelFadesWhileSteering() {
		Load("12");
		Text label = Hud.stageNumber;
		Assert.Equal("Stage 12", label.text);
		Touch(1000);
		Run(0.3f);
		// Steering fades the label below 0.2 alpha; it stays faded 0.45 s after release and is
		// back above 0.9 by 0.95 s.
		Assert.True(label.color.a < 0.2f);
		Input.SetTouches();
		Run(0.45f);
		Assert.True(label.color.a < 0.2f);
		Run(0.5f);
		Assert.True(label.color.a > 0.9f);

		Load("tutorial");
		// The tutorial hides the stage label.
		Assert.False(Hud.stageNumber.gameObject.activeSelf);
	}

	[Fact]
	public void FadeLoadsOneSecondLaterAndOnlyOnce() {
		Load("title");
		FadeInOut fade = FadeInOut.GetInstance();
		// The second call is ignored while the first fade is running; stage index 5 loads the
		// scene named "5".
		fade.LoadLevel(5);
		fade.LoadLevel("world");
		Assert.Equal("panelFadein", fade.GetComponent<Animator>().playing);
		// The load happens between 0.95 and 1.05 s after the call.
		Run(0.95f);
		Assert.Equal("title", Application.loadedLevelName);
		Run(0.1f);
		Assert.Equal("5", Application.loadedLevelName);
		FadeInOut.GetInstance().LoadLevel("world");
		Run(1.05f);
		Assert.Equal("world", Application.loadedLevelName);
	}
}
