/*
 * Drives the in-stage HUD and its pause, game-over and clear popups, and records progress and
 * analytics events. Awake sets the stage label, finds the player and prepares a bottom banner and
 * an interstitial. Update fades the label while the player moves, and opens the game-over popup
 * two seconds after the fish stops living. Pause and Resume set Time.timeScale and the banner
 * visibility together, and Retry, Exit and Next all call Resume before loading another scene. The
 * pearl count given to SetPearl feeds the slot icons, the clear popup and the saved best result.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGameScript : MonoBehaviour
{
	// externals
	public Button pauseButton;
	public Transform pearlPanel;
	public Text stageNumber;
	public Image pausePopup;
	public Image clearPopup;
	public Image overPopup;
	public Image[] pearlSlot;
	public Image[] pearl;

	// internals
	int pearlCount;
	Animator animator;
	FishControllerScript player;
	/// <summary>
	/// Id returned by the ad manager in Awake; Pause, Resume and OnDestroy all address the banner
	/// through it.
	/// </summary>
	int bannerId;
	/// <summary>
	/// Seconds since the player last pressed a move input; drives both the label fade and the
	/// game-over delay.
	/// </summary>
	float timer;
	
	private readonly int INTERSTITIAL_COUNT = 3; // 3회에 1개씩 인터스티셜 표출

	//------------------------------------------------------------------//
	// unity
	//------------------------------------------------------------------//

	void Awake()
	{
		GoogleAnalytics.StartTracking();

		animator = GetComponent<Animator>();

		FiveRocksUnity.FiveRocks.RequestPlacementContent("result");
		
		if (Application.loadedLevelName != "tutorial")
		{
			// Appends the scene name to the label's existing text, e.g. "Stage" in scene "12"
			// becomes "Stage 12".
			stageNumber.text = string.Format("{0} {1}", stageNumber.text, Application.loadedLevelName);
		}
		else
		{
			stageNumber.gameObject.SetActive(false);
		}
		
		// May still be null if the fish is not spawned yet; Update keeps searching each frame
		// until it is found.
		player = FindObjectOfType<FishControllerScript>();
		
		SA_Singleton<UM_AdManager>.instance.Init();		
		if (GoogleMobileAd.IsInited)
		{
			// bannerID, interstitialID 설정
			GoogleMobileAd.SetBannersUnitID("ADMOB_GAME_UNIT_ID_1", "ADMOB_GAME_UNIT_ID_2", "ADMOB_GAME_UNIT_ID_3");
			// 배너 생성
			bannerId = SA_Singleton<UM_AdManager>.instance.CreateAdBanner(TextAnchor.LowerCenter);
			// 배너 Load와 바로 표시는 off
			GoogleMobileAd.GetBanner(bannerId).ShowOnLoad = false;
			// 미리 인터스티셜을 Load해둔다
			GoogleMobileAd.LoadInterstitialAd();
		}
	}
	
	void OnDestroy()
	{
		if (GoogleMobileAd.IsInited)
		{
			SA_Singleton<UM_AdManager>.instance.DestroyBanner(bannerId);
		}
	}

	void Update()
	{
		if(player != null)
		{
			timer += Time.deltaTime;
			
			if (player.moveL || player.moveR)
			{
				timer = 0.0f;
				// Each frame moves the label a tenth of the way to transparent, so it fades out
				// gradually while the player steers.
				stageNumber.color = Color.Lerp(stageNumber.color, new Color(1.0f, 1.0f, 1.0f, 0.0f), 0.1f);
			}
			else if (timer > 0.5f)
			{
				stageNumber.color = Color.Lerp(stageNumber.color, Color.white, 0.1f);
			}
			
			// The IsActive check lets this run only once, and after Pause the time scale is 0, so
			// timer stops growing.
			if (!player.isLive && !overPopup.IsActive() && timer > 2.0f)
			{
				string enemy = PlayerPrefs.GetString("Enemy", "Unknown");
				// Play time is bucketed down to tens of seconds by integer division: 37.8 s
				// becomes 37, then 3, then 30.
				FiveRocksUnity.FiveRocks.TrackEvent("ingame", "ingame_fail_info", enemy, string.Format("{0}", pearlCount), "stage play time", (long)((int)Time.timeSinceLevelLoad / 10 * 10));
				Pause();
				pauseButton.gameObject.SetActive(false);
				pearlPanel.gameObject.SetActive(false);
				overPopup.gameObject.SetActive(true);
				animator.Play("IngameOverIntro");
				if (GoogleMobileAd.IsInited)
				{
					GoogleMobileAd.ShowInterstitialAd();
				}
			}
		}
		else
		{
			player = FindObjectOfType<FishControllerScript>();
		}
		
		// Like viewPause, Escape pauses only a live fish, and not over the clear popup.
		if(Input.GetKeyDown(KeyCode.Escape) && player != null && player.isLive && !clearPopup.IsActive())
		{
			pausePopup.gameObject.SetActive(true);
			Pause();
		}
	}
	
	//------------------------------------------------------------------//
	// controller
	//------------------------------------------------------------------//

	public void Retry()
	{
		// Counts attempts at the current stage; Next resets it to 0 when moving on to a following
		// stage.
		int retryCount = CryptoPlayerPrefs.GetInt("retryCount", 0) + 1;
		CryptoPlayerPrefs.SetInt("retryCount", retryCount);
		CryptoPlayerPrefs.Save();

		// Resume restores timeScale to 1 and hides the banner before the scene change, undoing
		// Pause.
		Resume();
		FadeInOut.GetInstance().LoadLevel(Application.loadedLevel);
	}

	public void Pause()
	{
		Time.timeScale = 0;
		// 메뉴에서 배너 표출하도록
		SA_Singleton<UM_AdManager>.instance.ShowBanner(bannerId);
	}

	public void viewPause()
	{
		if(player.isLive)
		{
			pausePopup.gameObject.SetActive(true);
			Pause();
		}
	}

	public void Resume()
	{
		Time.timeScale = 1;
		// 배너 비표시
		SA_Singleton<UM_AdManager>.instance.HideBanner(bannerId);
	}

	// type(page name)
	// 0 : 일시정지에서 종료
	// 1 : 실패에서 종료
	// 2 : 클리어에서 종료
	public void Exit(string type)
	{
		int retryCount = CryptoPlayerPrefs.GetInt("retryCount", 0);
		FiveRocksUnity.FiveRocks.TrackEvent("ingame", "ingame_retire_info", Application.loadedLevelName, type, "stage play time", (long)((int)Time.timeSinceLevelLoad / 10 * 10), "total retry", (long)retryCount);

		Resume();
		FadeInOut.GetInstance().LoadLevel("world");
	}

	public void Next()
	{
		Resume();

		// The tutorial and scene indices 15 and 30 return to the world map instead of loading the
		// next index, and the retry counter is left unchanged in that case.
		if (Application.loadedLevelName == "tutorial" || Application.loadedLevel == 15 || Application.loadedLevel == 30)
		{
			FadeInOut.GetInstance().LoadLevel("world");
		}
		else
		{
			CryptoPlayerPrefs.SetInt("retryCount", 0);
			CryptoPlayerPrefs.Save();
			FadeInOut.GetInstance().LoadLevel(Application.loadedLevel + 1);
		}
	}

	public void Clear()
	{
		animator.Play("IngameClearIntro");
		pauseButton.gameObject.SetActive(false);
		pearlPanel.gameObject.SetActive(false);

		for (int ii = 0; ii < 3; ++ii)
		{
			if (ii < pearlCount)
			{
				pearl[ii].gameObject.SetActive(true);
			}
			else
			{
				pearl[ii].gameObject.SetActive(false);
			}
		}

		if (Application.loadedLevelName != "tutorial")
		{
			int openStage = CryptoPlayerPrefs.GetInt("openStage");
			// The unlocked stage only ever grows, so replaying an earlier stage does not lower it.
			if (openStage < Application.loadedLevel)
			{
				CryptoPlayerPrefs.SetInt("openStage", Application.loadedLevel);
			}

			int retryCount = CryptoPlayerPrefs.GetInt("retryCount", 0);
			FiveRocksUnity.FiveRocks.TrackEvent("ingame", "ingame_clear_info", Application.loadedLevelName, string.Format("{0}", pearlCount), "stage play time", (long)((int)Time.timeSinceLevelLoad / 10 * 10), "total retry", (long)retryCount);

			int pearl = CryptoPlayerPrefs.GetInt("pearl" + Application.loadedLevelName);
			// The stored pearls per stage keep the best result: a stored 3 is not overwritten by a
			// later 1.
			if (pearl < pearlCount)
			{
				CryptoPlayerPrefs.SetInt("pearl" + Application.loadedLevelName, pearlCount);
			}
			CryptoPlayerPrefs.Save();
		}
		
		Pause();
		pausePopup.gameObject.SetActive(false);
		clearPopup.gameObject.SetActive(true);
		
		ShowInterstitial();

		if (FiveRocksUnity.FiveRocks.HasPlacementContent("result"))
		{
			FiveRocksUnity.FiveRocks.ShowPlacementContent("result");
		}
	}
	
	private void ShowInterstitial()
	{
		if (!GoogleMobileAd.IsInited)
			return;
			
		int showInterstitial = PlayerPrefs.GetInt("ShowInterstitial", 0);
		// The counter persists across sessions; the ad shows when the value read is 2, 5, 8 and so
		// on, i.e. on every third clear, and the counter is incremented either way.
		if (showInterstitial % INTERSTITIAL_COUNT == (INTERSTITIAL_COUNT - 1))
		{
			GoogleMobileAd.ShowInterstitialAd();
		}
		
		PlayerPrefs.SetInt("ShowInterstitial", ++showInterstitial);
		PlayerPrefs.Save();
	}

	public void SetPearl(int _count)
	{
		pearlCount = _count;

		// Shows the first _count of three slots: 2 turns on slots 0 and 1 and hides slot 2, and
		// values above 3 show all three. Both pearl arrays need at least three entries.
		for (int ii = 0; ii < 3; ++ii)
		{
			if (ii < pearlCount)
			{
				pearlSlot[ii].gameObject.SetActive(true);
			}
			else
			{
				pearlSlot[ii].gameObject.SetActive(false);
			}
		}
	}

	public int GetPearlCount()
	{
		return pearlCount;
	}

	/// <summary>
	/// Tracks a retire when the app goes to the background, not when it returns.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		if (!pauseStatus)
			return;
		int retryCount = CryptoPlayerPrefs.GetInt("retryCount", 0);
		// Same retire event as Exit, with "Home" as the page type.
		FiveRocksUnity.FiveRocks.TrackEvent("ingame", "ingame_retire_info", Application.loadedLevelName, "Home", "stage play time", (long)((int)Time.timeSinceLevelLoad / 10 * 10), "total retry", (long)retryCount);
	}
}
