/*
 * Runs the world map: restores the setting toggles and handles the settings panel, sound and
 * vibration preferences, the review and tutorial buttons, and the quit popup. It keeps two
 * banners, one at the bottom while browsing and a medium rectangle inside the quit popup, and
 * Escape swaps between them. Each setting is saved as soon as it changes; the title screen reads
 * the sound flags on its next Start.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Diagnostics;

public class UIWorldScript : MonoBehaviour
{
	// externals
	const float width = 800.0f;
	public Button[] settingBtn;
	public Text pearl;

	public Image closePopup;

	// internals
	Animator animator;
	/// <summary>
	/// Whether the settings panel is open; mirrored into the animator and the buttons' interactable
	/// state.
	/// </summary>
	bool bSettingOn;

	GoogleMobileAdBanner bannerAd;
	GoogleMobileAdBanner closeAd;

	// Use this for initialization
	void Awake()
	{
		GoogleAnalytics.StartTracking();
		
		Application.targetFrameRate = 60;

		animator = GetComponent<Animator>();
		
		FiveRocksUnity.FiveRocks.OnPlacementContentReady += OnPlacementContentReady;
		FiveRocksUnity.FiveRocks.RequestPlacementContent("worldmap");

		bool bgm = CryptoPlayerPrefs.GetInt("settingBgm", 1) > 0;
		bool fx = CryptoPlayerPrefs.GetInt("settingFx", 1) > 0;
		bool vibe = CryptoPlayerPrefs.GetInt("settingVibe", 1) > 0;

		// Buttons come in pairs per setting, music at 0 and 1, effects at 2 and 3, vibration at 4
		// and 5: the even one shows when the setting is off, the odd one when it is on.
		settingBtn[0].gameObject.SetActive(!bgm);
		settingBtn[1].gameObject.SetActive(bgm);

		settingBtn[2].gameObject.SetActive(!fx);
		settingBtn[3].gameObject.SetActive(fx);

		settingBtn[4].gameObject.SetActive(!vibe);
		settingBtn[5].gameObject.SetActive(vibe);
		
		SA_Singleton<UM_AdManager>.instance.Init();		
		if (GoogleMobileAd.IsInited)
		{
			// bannerID, interstitialID 설정
			GoogleMobileAd.SetBannersUnitID("ADMOB_WORLD_UNIT_ID_1", "ADMOB_WORLD_UNIT_ID_2", "ADMOB_WORLD_UNIT_ID_3");
			// 배너 생성
			bannerAd = GoogleMobileAd.CreateAdBanner(TextAnchor.LowerCenter, GADBannerSize.BANNER);
			
			// 팝업 배너 크기 설정
			closePopup.rectTransform.sizeDelta = new Vector2(628.0f, 200.0f);
			// bannerID, interstitialID 설정 : closeAd만 쓴다.
			GoogleMobileAd.SetBannersUnitID("ADMOB_CLOSE_UNIT_ID_1", null, "ADMOB_CLOSE_UNIT_ID_3");
			// 배너 생성
			closeAd = GoogleMobileAd.CreateAdBanner(TextAnchor.MiddleCenter, GADBannerSize.MEDIUM_RECTANGLE);
			// 배너 Load와 바로 표시는 off
			closeAd.ShowOnLoad = false;
			// Load 완료 리스너 추가
			closeAd.addEventListener("on_banner_ad_loaded", OnCloseBannerLoaded);
		}
	}
	
	void OnDestroy()
	{
		if (GoogleMobileAd.IsInited)
		{
			if (bannerAd != null)
				GoogleMobileAd.DestroyBanner(bannerAd.id);
			if (closeAd != null)
			{
				GoogleMobileAd.DestroyBanner(closeAd.id);
				closeAd = null;
			}
		}
		
		FiveRocksUnity.FiveRocks.OnPlacementContentReady -= OnPlacementContentReady;
	}
	
	// Update is called once per frame
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (!closePopup.gameObject.activeSelf)
			{
				FiveRocksUnity.FiveRocks.TrackEvent("popup", "popup_show_close", 1);
				// The popup's parent is switched on and off together with it, unlike on the title
				// screen.
				closePopup.transform.parent.gameObject.SetActive(true);
				closePopup.gameObject.SetActive(true);
				// 팝업 오픈할 때 배너 숨김
				if (bannerAd != null)
				{
					bannerAd.ShowOnLoad = false;
					// The bottom banner stays hidden while the popup is open; ClosePopupCancel
					// shows it again.
					bannerAd.Hide();
				}
				// 팝업 오픈할 때 배너 로드/표시
				if (closeAd != null)
				{
					closeAd.ShowOnLoad = true;
					closeAd.Show();
					// Resizes right away when the banner already reports IsLoaded; otherwise the
					// load listener does it later.
					OnCloseBannerLoaded();	// 호출 Timing issue
				}
			}
			else
			{
				ClosePopupCancel();
			}
		}
	}
	
	private void OnCloseBannerLoaded()
	{
		// 배너 로드가 완료되면 팝업 배경 크기 변경
		if (closeAd.IsLoaded)
		{
			// Same sizing as on the title screen: banner size scaled by 1280 / Screen.width, plus
			// 16 and 200 of padding.
			float ratio = 1280.0f / Screen.width;
			closePopup.rectTransform.sizeDelta = new Vector2(closeAd.width * ratio + 16.0f, closeAd.height * ratio + 200.0f);
		}
	}

	public void ClosePopupCancel()
	{
		closePopup.transform.parent.gameObject.SetActive(false);
		closePopup.gameObject.SetActive(false);
		if (closeAd != null)
		{
			closeAd.ShowOnLoad = false;
			closeAd.Hide();
		}
		if (bannerAd != null)
		{
			// 팝업 닫을 때 배너 표시
			bannerAd.ShowOnLoad = true;
			bannerAd.Show();
		}
	}

	public void ClosePopupOkay()
	{
		Application.Quit();

		// android에서 종료 안될 때
		Process.GetCurrentProcess().Kill();
	}

	//------------------------------------------------------------------//
	// BUTTON
	//------------------------------------------------------------------//
	
	public void SettingToggle()
	{
		bSettingOn = !bSettingOn;
		animator.SetBool("Setting", bSettingOn);
		foreach (Button btn in settingBtn)
		{
			// The setting buttons are clickable only while the panel is open.
			btn.interactable = bSettingOn;
		}
	}
	
	private void OnPlacementContentReady(string placement)
	{
        	FiveRocksUnity.FiveRocks.ShowPlacementContent(placement);
	}

	public void Review(string type)
	{
		FiveRocksUnity.FiveRocks.TrackEvent("popup", string.Format("popup_button_{0}",type), 1);

		AN_PoupsProxy.OpenAppRatePage("market://details?id=com.SolnoTo.FloatingFish");
	}

	public void SettingBgm(bool isOn)
	{
		FiveRocksUnity.FiveRocks.TrackEvent("setting", "setting_bgm", isOn ?"On" : "Off", null, 0);
		
		// Applies at once; the saved flag is what the title screen reads to mute the playlist
		// again on its next Start.
		if (isOn)
			MasterAudio.UnmutePlaylist();
		else
			MasterAudio.MutePlaylist();

		CryptoPlayerPrefs.SetInt("settingBgm", isOn ? 1 : 0);
		CryptoPlayerPrefs.Save();
	}

	public void SettingFx(bool isOn)
	{
		FiveRocksUnity.FiveRocks.TrackEvent("setting", "setting_fx", isOn ?"On" : "Off", null, 0);
		
		if (isOn)
			MasterAudio.UnmuteBus("FX");
		else
			MasterAudio.MuteBus("FX");

		CryptoPlayerPrefs.SetInt("settingFx", isOn ? 1 : 0);
		CryptoPlayerPrefs.Save();
	}

	public void SettingVibe(bool isOn)
	{
		FiveRocksUnity.FiveRocks.TrackEvent("setting", "setting_vibe", isOn ?"On" : "Off", null, 0);
		
		// Only the preference is saved here; nothing in this class triggers vibration.
		CryptoPlayerPrefs.SetInt("settingVibe", isOn ? 1 : 0);
		CryptoPlayerPrefs.Save();
	}

	public void Tutorial()
	{
		FiveRocksUnity.FiveRocks.TrackEvent("popup", "popup_button_tutorial", 1);

		FadeInOut.GetInstance().LoadLevel("tutorial");
	}
}
