/*
 * Checks the title and world-map scenes: audio settings, the one-time Chinese language picker, the
 * escape exit popups and their ads, the map's saved progress, node entry, drag scrolling, the
 * theme-two unlock and the settings panel. Tests load scenes, set saved values in
 * CryptoPlayerPrefs or PlayerPrefs beforehand, and check scene objects or the tracked event list.
 * One test runs the program in a child process, because accepting the exit popup ends it.
 */
using System.Diagnostics;
using System.Linq;
using FiveRocksUnity;
using I2.Loc;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class TitleWorldTests : GameTest {
	static UITitleScript Title {
		get { return Object.FindObjectOfType<UITitleScript>(); }
	}

	static StageController Map {
		get { return Object.FindObjectOfType<StageController>(); }
	}

	static UIWorldScript World {
		get { return Object.FindObjectOfType<UIWorldScript>(); }
	}

	static NodeScript Node(int index) {
		// Map nodes are the children of nodeList, in stage order.
		return Map.nodeList.GetChild(index).GetComponent<NodeScript>();
	}

	static void Escape() {
		Input.PressKey(KeyCode.Escape);
		// One frame lets the scene react to the key press.
		Engine.Frame(1 / 60f);
	}

	[Theory]
	[InlineData(0, "tutorial")]
	[InlineData(2, "world")]
	public void TitleAppliesTheSettingsAndPlayStarts(int openStage, string scene) {
		CryptoPlayerPrefs.SetInt("openStage", openStage);
		Load("title");
		Assert.False(MasterAudio.playlistMuted);
		Assert.Empty(MasterAudio.mutedBuses);
		Title.Play();
		Run(1.05f);
		Assert.Equal(scene, Application.loadedLevelName);

		CryptoPlayerPrefs.SetInt("settingBgm", 0);
		CryptoPlayerPrefs.SetInt("settingFx", 0);
		Load("title");
		Assert.True(MasterAudio.playlistMuted);
		Assert.Contains("FX", MasterAudio.mutedBuses);
	}

	[Fact]
	public void AChineseSystemPicksItsLanguageOnce() {
		Application.systemLanguage = SystemLanguage.Chinese;
		Load("title");
		Assert.True(Title.chinese.gameObject.activeSelf);
		// Time is stopped while the picker is shown.
		Assert.Equal(0, Time.timeScale);
		Title.SetLanguage("Chinese (Traditional)");
		Assert.Equal("Chinese (Traditional)", LocalizationManager.CurrentLanguage);
		Assert.False(Title.chinese.gameObject.activeSelf);
		Assert.Equal(1, Time.timeScale);
		// SetLanguage saves PickChinese = 1, so the picker does not come back.
		Assert.Equal(1, PlayerPrefs.GetInt("PickChinese"));
		UITitleScript before = Title;
		Engine.Frame(1 / 60f);
		// After a frame the old title object is destroyed and a new one has been loaded, this time
		// without the picker.
		Assert.False(before);
		Assert.False(Title.chinese.gameObject.activeSelf);

		Title.SetLanguage("Klingon");
		// An unknown language name leaves the current language as it is.
		Assert.Equal("Chinese (Traditional)", LocalizationManager.CurrentLanguage);

		Load("tutorial");
		Run(0.4f);
		// The tutorial's first line appears in the chosen Chinese text.
		Assert.Equal("請先看看你的小魚。", Object.FindObjectOfType<TutorialScript>().text.text);
	}

	[Fact]
	public void OtherSystemsFollowTheirLanguage() {
		PlayerPrefs.SetInt("PickChinese", 1);
		LocalizationManager.CurrentLanguage = "Chinese (Simplified)";
		Load("title");
		Assert.False(Title.chinese.gameObject.activeSelf);
		// On a non-Chinese system a saved Chinese choice is replaced by English, and PickChinese
		// is cleared to 0.
		Assert.Equal("English", LocalizationManager.CurrentLanguage);
		Assert.Equal(0, PlayerPrefs.GetInt("PickChinese"));
		Load("tutorial");
		Run(0.4f);
		Assert.Equal("Watch your fish for a moment.", Object.FindObjectOfType<TutorialScript>().text.text);
	}

	[Fact]
	public void EscapeOnTheTitleOpensAndClosesTheExitPopup() {
		Screen.width = 640;
		Load("title");
		Escape();
		Assert.True(Title.closePopup.IsActive());
		Assert.Contains("popup,popup_show_close,1", FiveRocks.tracked);
		// At a screen width of 640 the popup is sized 616 by 700.
		Assert.Equal(new Vector2(616, 700), Title.closePopup.rectTransform.sizeDelta);
		GoogleMobileAdBanner ad = Field<GoogleMobileAdBanner>(Title, "closeAd");
		Assert.True(ad.visible);
		Escape();
		Assert.False(Title.closePopup.IsActive());
		// A second Escape closes the popup and hides its ad.
		Assert.False(ad.visible);
	}

	[Fact]
	public void EscapeOnTheMapSwapsTheBannerForTheExitPopup() {
		Load("world");
		// bannerAd and closeAd are private fields of UIWorldScript.
		GoogleMobileAdBanner banner = Field<GoogleMobileAdBanner>(World, "bannerAd"), ad = Field<GoogleMobileAdBanner>(World, "closeAd");
		Assert.True(banner.visible);
		Assert.False(ad.visible);
		Escape();
		Assert.True(World.closePopup.IsActive());
		Assert.Equal(new Vector2(316, 450), World.closePopup.rectTransform.sizeDelta);
		Assert.True(ad.visible);
		Assert.False(banner.visible);
		World.ClosePopupCancel();
		// Cancelling deactivates the popup's parent and swaps the ads back.
		Assert.False(World.closePopup.transform.parent.gameObject.activeSelf);
		Assert.False(ad.visible);
		Assert.True(banner.visible);
	}

	[Theory]
	[InlineData("title")]
	[InlineData("world")]
	public void OkayOnTheExitPopupEndsTheProgram(string scene) {
		// Runs the test assembly with "close" and the scene name; the child must print "shown" and
		// exit with code 0.
		ProcessStartInfo start = new ProcessStartInfo("dotnet", new[] { typeof(Program).Assembly.Location, "close", scene }) { RedirectStandardOutput = true };
		using (Process child = Process.Start(start)) {
			string output = child.StandardOutput.ReadToEnd();
			child.WaitForExit();
			Assert.Equal("shown", output.Trim());
			Assert.Equal(0, child.ExitCode);
		}
	}

	[Fact]
	public void TheMapShowsTheSavedProgress() {
		CryptoPlayerPrefs.SetFloat("worldX", 6.5f);
		CryptoPlayerPrefs.SetInt("openStage", 20);
		CryptoPlayerPrefs.SetInt("pearl1", 3);
		CryptoPlayerPrefs.SetInt("pearl4", 2);
		Load("world");
		Assert.Equal(6.5f, Map.transform.position.x);
		// With openStage 20 but theme two still shut, every node from 15 on is locked.
		Assert.All(Enumerable.Range(0, 30), i => Assert.Equal(i >= 15, Node(i).isLock()));
		Assert.Equal(2, Node(3).GetPearl());
		Assert.True(Node(3).pearl[1].gameObject.activeSelf);
		Assert.False(Node(3).pearl[2].gameObject.activeSelf);
		Assert.False(Node(20).label.gameObject.activeSelf);
		// The pearl label shows the saved total: 3 + 2 = 5.
		Assert.Equal("x5", World.pearl.text);
		// The focus sits on node 14, the last open one.
		Assert.Equal(Node(14).transform.position, Map.focus.position);
		Assert.True(Map.reviewPopup.gameObject.activeSelf);

		Node(3).SetPearl(4);
		// A value of 4 leaves the stored 2 unchanged.
		Assert.Equal(2, Node(3).GetPearl());

		CryptoPlayerPrefs.SetInt("theme.open.2", 1);
		Load("world");
		// Once theme two is open, nodes up to 20 unlock, and focus moves to node 20.
		Assert.All(Enumerable.Range(0, 30), i => Assert.Equal(i > 20, Node(i).isLock()));
		Assert.Equal(Node(20).transform.position, Map.focus.position);
		Assert.False(Map.popup.activeSelf);
	}

	[Fact]
	public void TouchingANodeEntersOnlyAnOpenStage() {
		CryptoPlayerPrefs.SetInt("openStage", 1);
		CryptoPlayerPrefs.SetInt("retryCount", 3);
		Load("world");
		Map.transform.position = new Vector3(4, 0, -10);
		// Node 2 is above openStage 1, so touching it loads nothing.
		Node(2).Touch();
		Run(1.1f);
		Assert.Equal("world", Application.loadedLevelName);
		Node(1).Touch();
		Assert.Equal(4, CryptoPlayerPrefs.GetFloat("worldX", 0));
		// Entering a stage saves the map's x as worldX and resets retryCount.
		Assert.Equal(0, CryptoPlayerPrefs.GetInt("retryCount"));
		Run(1.1f);
		// Node 1 opens the scene named "2".
		Assert.Equal("2", Application.loadedLevelName);
	}

	[Fact]
	public void DraggingScrollsTheMapWhichCoastsAndBounces() {
		Load("world");
		Input.SetMouse(new Vector3(800, 300, 0), true);
		Engine.Frame(1 / 60f);
		Input.SetMouse(new Vector3(600, 300, 0), true);
		Run(0.2f);
		float x = Map.transform.position.x;
		// Dragging the mouse 200 pixels left moves the map to positive x.
		Assert.True(x > 0);
		Input.SetMouse(new Vector3(600, 300, 0), false);
		Run(0.2f);
		// After release the map keeps coasting in the same direction.
		Assert.True(Map.transform.position.x > x);

		Map.popup.SetActive(true);
		x = Map.transform.position.x;
		Input.SetMouse(new Vector3(800, 300, 0), true);
		Run(0.2f);
		// While the popup is open, dragging does not move the map.
		Assert.Equal(x, Map.transform.position.x);

		CryptoPlayerPrefs.SetFloat("worldX", 55);
		Input.SetMouse(Vector3.zero, false);
		Load("world");
		Input.SetMouse(new Vector3(800, 300, 0), true);
		Engine.Frame(1 / 60f);
		Input.SetMouse(new Vector3(600, 300, 0), true);
		Run(0.5f);
		// From x 55, a drag in the same direction ends below 55.
		Assert.True(Map.transform.position.x < 55);
	}

	[Fact]
	public void ThemeTwoUnlocksAtFortyPearls() {
		Load("world");
		Map.ShowPopup();
		Assert.True(Map.morePopup.gameObject.activeSelf);
		// Below 40 pearls the "more" popup shows the count against 40.
		Assert.Equal("0/40", Map.pearlLabel.text);
		Map.morePopup.gameObject.SetActive(false);
		Map.totalPearl = 40;
		Map.ShowPopup();
		Assert.False(Map.morePopup.gameObject.activeSelf);
		Assert.True(Map.unlockPopup.gameObject.activeSelf);
		Map.UnlockOK();
		Assert.False(Node(15).isLock());
		// UnlockOK opens node 15, saves theme.open.2 = 1, closes the popup and switches Theme2 to
		// its unlocked sprite; a reload keeps that sprite.
		Assert.Equal(1, CryptoPlayerPrefs.GetInt("theme.open.2"));
		Assert.False(Map.popup.activeSelf);
		Theme2 theme = Object.FindObjectOfType<Theme2>();
		Assert.Same(theme.unlockImg, theme.GetComponent<UnityEngine.UI.Image>().sprite);
		Map.ShowPopup();
		// Once the theme is open, ShowPopup shows nothing.
		Assert.False(Map.popup.activeSelf);

		Load("world");
		theme = Object.FindObjectOfType<Theme2>();
		Assert.Same(theme.unlockImg, theme.GetComponent<UnityEngine.UI.Image>().sprite);
	}

	[Fact]
	public void TheSettingsPanelAppliesAndSavesEachSetting() {
		CryptoPlayerPrefs.SetInt("settingFx", 0);
		Load("world");
		// Buttons come in on/off pairs for bgm, fx and vibe; with fx saved as 0, only the fx pair
		// shows its other button.
		Assert.Equal(new[] { false, true, true, false, false, true }, World.settingBtn.Select(b => b.gameObject.activeSelf));
		Assert.All(World.settingBtn, b => Assert.False(b.IsInteractable()));
		World.SettingToggle();
		Assert.True(World.GetComponent<Animator>().GetBool("Setting"));
		Assert.All(World.settingBtn, b => Assert.True(b.IsInteractable()));
		World.SettingToggle();
		// The buttons take input only while the panel is open.
		Assert.All(World.settingBtn, b => Assert.False(b.IsInteractable()));

		World.SettingBgm(false);
		World.SettingFx(true);
		World.SettingVibe(false);
		Assert.True(MasterAudio.playlistMuted);
		Assert.Empty(MasterAudio.mutedBuses);
		// Default 9 proves that each value was actually saved.
		Assert.Equal(new[] { 0, 1, 0 }, new[] { "settingBgm", "settingFx", "settingVibe" }.Select(k => CryptoPlayerPrefs.GetInt(k, 9)));
		Assert.Equal(new[] { "setting,setting_bgm,Off,,0", "setting,setting_fx,On,,0", "setting,setting_vibe,Off,,0" }, FiveRocks.tracked.Where(t => t.StartsWith("setting")));
		World.SettingBgm(true);
		Assert.False(MasterAudio.playlistMuted);

		World.Review("review");
		Assert.Contains("popup,popup_button_review,1", FiveRocks.tracked);
		// Review opens a store URL for the app.
		Assert.StartsWith("market://details?id=", AN_PoupsProxy.openedUrl);
		World.Tutorial();
		Run(1.05f);
		Assert.Equal("tutorial", Application.loadedLevelName);
	}
}
