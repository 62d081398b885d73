// Stand-ins for the analytics start (GoogleAnalytics) and the store's rating page (AN_PoupsProxy):
// nothing is sent or opened; they keep what was asked.
public static class GoogleAnalytics {
	public static bool tracking;

	public static void StartTracking() {
		tracking = true;
	}
}

public static class AN_PoupsProxy {
	public static string openedUrl;

	public static void OpenAppRatePage(string url) {
		openedUrl = url;
	}
}
