// Stand-in for the mobile ads plug-in (GoogleMobileAd, GoogleMobileAdBanner, GADBannerSize,
// SA_Singleton, UM_AdManager): no ad service is reached; a banner loads by itself on a following
// frame, or when shown.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GADBannerSize { BANNER, MEDIUM_RECTANGLE }

public static class GoogleMobileAd {
	static readonly Dictionary<int, GoogleMobileAdBanner> banners = new Dictionary<int, GoogleMobileAdBanner>();
	static int lastId;

	public static int interstitialsShown;

	public static bool IsInited { get; internal set; }

	/// <summary>
	/// Unit IDs are ignored here, whereas the plug-in uses them to request ads.
	/// </summary>
	public static void SetBannersUnitID(string androidId, string iosId, string wp8Id) {
	}

	public static GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size) {
		GoogleMobileAdBanner banner = new GoogleMobileAdBanner(++lastId, size);
		banners[banner.id] = banner;
		// It loads by itself on a following frame, unless destroyed by then.
		Engine.nextFrame += () => {
			if (banners.ContainsKey(banner.id)) {
				banner.Load();
			}
		};
		return banner;
	}

	public static GoogleMobileAdBanner GetBanner(int id) {
		banners.TryGetValue(id, out GoogleMobileAdBanner banner);
		return banner;
	}

	public static void DestroyBanner(int id) {
		banners.Remove(id);
	}

	public static void LoadInterstitialAd() {
	}

	/// <summary>
	/// Counts a showing though nothing was loaded, whereas the plug-in shows only an interstitial
	/// it has loaded.
	/// </summary>
	public static void ShowInterstitialAd() {
		interstitialsShown++;
	}
}

public class GoogleMobileAdBanner {
	readonly GADBannerSize size;
	readonly List<Action> loadedListeners = new List<Action>();

	public readonly int id;
	public bool ShowOnLoad = true;
	public bool visible;

	public GoogleMobileAdBanner(int id, GADBannerSize size) {
		this.id = id;
		this.size = size;
	}

	public bool IsLoaded { get; private set; }

	public int width {
		get { return !IsLoaded ? 0 : size == GADBannerSize.BANNER ? 320 : 300; }
	}

	public int height {
		get { return !IsLoaded ? 0 : size == GADBannerSize.BANNER ? 50 : 250; }
	}

	public void Show() {
		visible = true;
		Load();
	}

	// A loaded banner shows unless ShowOnLoad was turned off, and tells its listeners.
	internal void Load() {
		if (!IsLoaded) {
			IsLoaded = true;
			visible |= ShowOnLoad;
			loadedListeners.ForEach(listener => listener());
		}
	}

	public void Hide() {
		visible = false;
	}

	public void addEventListener(string eventName, Action handler) {
		if (eventName == "on_banner_ad_loaded") {
			loadedListeners.Add(handler);
		}
	}
}

public class SA_Singleton<T> where T : class, new() {
	static T _instance;

	public static T instance {
		get { return _instance ??= new T(); }
	}
}

public class UM_AdManager {
	public void Init() {
		GoogleMobileAd.IsInited = true;
	}

	public int CreateAdBanner(TextAnchor anchor) {
		return GoogleMobileAd.CreateAdBanner(anchor, GADBannerSize.BANNER).id;
	}

	public void ShowBanner(int id) {
		GoogleMobileAd.GetBanner(id)?.Show();
	}

	public void HideBanner(int id) {
		GoogleMobileAd.GetBanner(id)?.Hide();
	}

	public void DestroyBanner(int id) {
		GoogleMobileAd.DestroyBanner(id);
	}
}
