/*
 * Runs the title screen: applies saved sound settings, picks the interface language, shows
 * placement content once it is ready, and handles the quit popup. On a Chinese system the language
 * chooser is shown with time frozen until SetLanguage is called, which saves the choice and
 * reloads the scene. Escape toggles the quit popup and its medium-rectangle banner, whose load
 * event resizes the popup. Play goes to the tutorial until a stage has been unlocked.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Diagnostics;

public class UITitleScript : MonoBehaviour
{
	// externals
	public Text startText;
	public Text localNameText;
	public CanvasGroup chinese;
	
	public Image closePopup;
	GoogleMobileAdBanner closeAd;
	
	//------------------------------------------------------------------//
	// unity event
	//------------------------------------------------------------------//

	// Use this for initialization
	void Start()
	{
		GoogleAnalytics.StartTracking();

		Application.targetFrameRate = 60;
		
		// This is a static event, so OnDestroy must unsubscribe or the handler would stay
		// registered after this object is gone.
		FiveRocksUnity.FiveRocks.OnPlacementContentReady += OnPlacementContentReady;
		FiveRocksUnity.FiveRocks.RequestPlacementContent("title");
		
		bool bgm = CryptoPlayerPrefs.GetInt("settingBgm", 1) > 0;
		bool fx = CryptoPlayerPrefs.GetInt("settingFx", 1) > 0;
		
		if (!bgm)
			MasterAudio.MutePlaylist();
		
		if (!fx)
			MasterAudio.MuteBus("FX");
		
		if (Application.systemLanguage.ToString() == "Chinese")
		{
			// The chooser appears only until SetLanguage saves PickChinese as 1.
			if (PlayerPrefs.GetInt("PickChinese", 0) == 0)
			{
				chinese.gameObject.SetActive(true);
				Time.timeScale = 0;
			}
		}
		else if (Application.systemLanguage.ToString() != I2.Loc.LocalizationManager.CurrentLanguage)
		{
			I2.Loc.LocalizationManager.CurrentLanguage = Application.systemLanguage.ToString();
			// Clearing the flag means a later switch back to a Chinese system language shows the
			// chooser again.
			PlayerPrefs.DeleteKey("PickChinese");
			PlayerPrefs.Save();
		}
		
		
		SA_Singleton<UM_AdManager>.instance.Init();		
		if (GoogleMobileAd.IsInited)
		{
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
		FiveRocksUnity.FiveRocks.OnPlacementContentReady -= OnPlacementContentReady;
        	
		if (GoogleMobileAd.IsInited && closeAd != null)
		{
			GoogleMobileAd.DestroyBanner(closeAd.id);
			closeAd = null;
		}
	}
	
	private void OnPlacementContentReady(string placement)
	{
        	FiveRocksUnity.FiveRocks.ShowPlacementContent(placement);
	}
	
	// Update is called once per frame
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (!closePopup.gameObject.activeSelf)
			{
				FiveRocksUnity.FiveRocks.TrackEvent("popup", "popup_show_close", 1);
				closePopup.gameObject.SetActive(true);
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
			// Scales the banner size by 1280 / Screen.width and adds padding: on a 720-wide screen
			// a 300×250 banner gives about 549×644.
			float ratio = 1280.0f / Screen.width;
			closePopup.rectTransform.sizeDelta = new Vector2(closeAd.width * ratio + 16.0f, closeAd.height * ratio + 200.0f);
		}
	}

	public void ClosePopupCancel()
	{
		closePopup.gameObject.SetActive(false);
		if (closeAd != null)
		{
			closeAd.ShowOnLoad = false;
			closeAd.Hide();
		}
	}

	public void ClosePopupOkay()
	{
		Application.Quit();
		
		// android에서 종료 안될 때
		Process.GetCurrentProcess().Kill();
	}

	//------------------------------------------------------------------//
	// controller
	//------------------------------------------------------------------//

	public void Play()
	{
		int openStage = CryptoPlayerPrefs.GetInt("openStage", 0);
		// openStage is raised only by clearing a non-tutorial stage, so 0 means none has been
		// cleared yet.
		if (openStage > 0)
		{
			FadeInOut.GetInstance().LoadLevel("world");
		}
		else
		{
			FadeInOut.GetInstance().LoadLevel("tutorial");
		}
	}

	public void SetLanguage(string language)
	{
		if (I2.Loc.LocalizationManager.HasLanguage(language, true))
		{
			I2.Loc.LocalizationManager.CurrentLanguage = language;
		}
		
		// Undoes the time freeze from Start; the reload then reruns Start with the flag already
		// set.
		Time.timeScale = 1;
		chinese.gameObject.SetActive(false);
		PlayerPrefs.SetInt("PickChinese", 1);
		PlayerPrefs.Save();
		Application.LoadLevel(Application.loadedLevel);
	}
}
